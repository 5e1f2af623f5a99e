namespace Vendedores.ServicioWebSatrack {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Data;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSControlTraficoSoap", Namespace="http://tempuri.org/")]
    public partial class WSControlTrafico : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback AgregarItinerarioOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public WSControlTrafico() {
            this.Url = global::VelvaTro.Properties.Settings.Default.MeldeDor_ServicioWebSatrack_WSControlTrafico;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event AgregarItinerarioCompletedEventHandler AgregarItinerarioCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AgregarItinerario", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet AgregarItinerario(string placa, string codInt, string tipoItinerario, string estado, int cantEventos, int cantRmk, string tmlJson) {
            object[] results = this.Invoke("AgregarItinerario", new object[] {
                        placa,
                        codInt,
                        tipoItinerario,
                        estado,
                        cantEventos,
                        cantRmk,
                        tmlJson});
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public void AgregarItinerarioAsync(string placa, string codInt, string tipoItinerario, string estado, int cantEventos, int cantRmk, string tmlJson) {
            this.AgregarItinerarioAsync(placa, codInt, tipoItinerario, estado, cantEventos, cantRmk, tmlJson, null);
        }
        
        /// <remarks/>
        public void AgregarItinerarioAsync(string placa, string codInt, string tipoItinerario, string estado, int cantEventos, int cantRmk, string tmlJson, object userState) {
            if ((this.AgregarItinerarioOperationCompleted == null)) {
                this.AgregarItinerarioOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAgregarItinerarioOperationCompleted);
            }
            this.InvokeAsync("AgregarItinerario", new object[] {
                        placa,
                        codInt,
                        tipoItinerario,
                        estado,
                        cantEventos,
                        cantRmk,
                        tmlJson}, this.AgregarItinerarioOperationCompleted, userState);
        }
        
        private void OnAgregarItinerarioOperationCompleted(object arg) {
            if ((this.AgregarItinerarioCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AgregarItinerarioCompleted(this, new AgregarItinerarioCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AgregarItinerarioCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal AgregarItinerarioCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.Data.DataSet Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Data.DataSet)(this.results[0]));
            }
        }
    }
}
namespace Vendedores.ServicioWebSatrack {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void AgregarItinerarioCompletedEventHandler(object sender, AgregarItinerarioCompletedEventArgs e);
}
