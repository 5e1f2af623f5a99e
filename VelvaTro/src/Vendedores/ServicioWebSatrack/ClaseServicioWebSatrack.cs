namespace Vendedores.ServicioWebSatrack {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void AgregarItinerarioCompletedEventHandler(object sender, AgregarItinerarioCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ConsultarPlacasFechaDataTableCompletedEventHandler(object sender, ConsultarPlacasFechaDataTableCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ConsultarPlacasFechaXmlCompletedEventHandler(object sender, ConsultarPlacasFechaXmlCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ConsultarPlacasIdentificadorDataTableCompletedEventHandler(object sender, ConsultarPlacasIdentificadorDataTableCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ConsultarPlacasIdentificadorXmlCompletedEventHandler(object sender, ConsultarPlacasIdentificadorXmlCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ConsultarPuestosModificadosCompletedEventHandler(object sender, ConsultarPuestosModificadosCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void EnviarRutasModificadasCompletedEventHandler(object sender, EnviarRutasModificadasCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ProgramarItinerarioDataTableCompletedEventHandler(object sender, ProgramarItinerarioDataTableCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ProgramarItinerarioDataTableEnvioCorreoCompletedEventHandler(object sender, ProgramarItinerarioDataTableEnvioCorreoCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ProgramarItinerarioXMLCompletedEventHandler(object sender, ProgramarItinerarioXMLCompletedEventArgs e);
}
