namespace VelvaTro.ServicioWebOrdenPedido {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void aceptarOPCompletedEventHandler(object sender, aceptarOPCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void aceptarOPXCodigoAutorizacionCompletedEventHandler(object sender, aceptarOPXCodigoAutorizacionCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void aceptarOP_1CompletedEventHandler(object sender, aceptarOP_1CompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void anularOPCompletedEventHandler(object sender, anularOPCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void cambioPlantaDespachoOPCompletedEventHandler(object sender, cambioPlantaDespachoOPCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void cerrarOPCompletedEventHandler(object sender, cerrarOPCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void despacharOPCompletedEventHandler(object sender, despacharOPCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void despacharOP_1CompletedEventHandler(object sender, despacharOP_1CompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void rechazarOPCompletedEventHandler(object sender, rechazarOPCompletedEventArgs e);
}
