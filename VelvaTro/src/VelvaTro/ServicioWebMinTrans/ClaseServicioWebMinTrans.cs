namespace VelvaTro.ServicioWebMinTrans {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void AtenderMensajeBPMCompletedEventHandler(object sender, AtenderMensajeBPMCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void AtenderMensajeRNDCCompletedEventHandler(object sender, AtenderMensajeRNDCCompletedEventArgs e);
}
