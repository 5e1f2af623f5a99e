namespace VelvaTro.ServicioWebPrevisora {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void Manifiesto_InsercionCompletedEventHandler(object sender, Manifiesto_InsercionCompletedEventArgs e);
}
