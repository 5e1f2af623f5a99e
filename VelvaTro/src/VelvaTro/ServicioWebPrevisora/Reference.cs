namespace VelvaTro.ServicioWebPrevisora {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
    public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback Manifiesto_InsercionOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public Service() {
            this.Url = global::VelvaTro.Properties.Settings.Default.MeldeDor_ServicioWebPrevisora_Service;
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
        public event Manifiesto_InsercionCompletedEventHandler Manifiesto_InsercionCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Manifiesto_Insercion", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Manifiesto_Insercion(string Transaccion, string Manifiesto, string Tipo_seguro, string Placa, string Usuario, string Clave) {
            object[] results = this.Invoke("Manifiesto_Insercion", new object[] {
                        Transaccion,
                        Manifiesto,
                        Tipo_seguro,
                        Placa,
                        Usuario,
                        Clave});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void Manifiesto_InsercionAsync(string Transaccion, string Manifiesto, string Tipo_seguro, string Placa, string Usuario, string Clave) {
            this.Manifiesto_InsercionAsync(Transaccion, Manifiesto, Tipo_seguro, Placa, Usuario, Clave, null);
        }
        
        /// <remarks/>
        public void Manifiesto_InsercionAsync(string Transaccion, string Manifiesto, string Tipo_seguro, string Placa, string Usuario, string Clave, object userState) {
            if ((this.Manifiesto_InsercionOperationCompleted == null)) {
                this.Manifiesto_InsercionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnManifiesto_InsercionOperationCompleted);
            }
            this.InvokeAsync("Manifiesto_Insercion", new object[] {
                        Transaccion,
                        Manifiesto,
                        Tipo_seguro,
                        Placa,
                        Usuario,
                        Clave}, this.Manifiesto_InsercionOperationCompleted, userState);
        }
        
        private void OnManifiesto_InsercionOperationCompleted(object arg) {
            if ((this.Manifiesto_InsercionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Manifiesto_InsercionCompleted(this, new Manifiesto_InsercionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    public partial class Manifiesto_InsercionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal Manifiesto_InsercionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
