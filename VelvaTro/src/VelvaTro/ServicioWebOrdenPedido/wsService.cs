#pragma warning disable 1591

namespace VelvaTro.ServicioWebOrdenPedido {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="wsSoapBinding", Namespace="http://ws.ws.com")]
    public class wsService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback aceptarOPOperationCompleted;
        
        private System.Threading.SendOrPostCallback aceptarOP_1OperationCompleted;
        
        private System.Threading.SendOrPostCallback aceptarOPXCodigoAutorizacionOperationCompleted;
        
        private System.Threading.SendOrPostCallback despacharOPOperationCompleted;
        
        private System.Threading.SendOrPostCallback despacharOP_1OperationCompleted;
        
        private System.Threading.SendOrPostCallback cerrarOPOperationCompleted;
        
        private System.Threading.SendOrPostCallback rechazarOPOperationCompleted;
        
        private System.Threading.SendOrPostCallback anularOPOperationCompleted;
        
        private System.Threading.SendOrPostCallback cambioPlantaDespachoOPOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public wsService() {
            this.Url = global::VelvaTro.Properties.Settings.Default.MeldeDor_ServicioWebOrdenPedido_wsService;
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
        public event aceptarOPCompletedEventHandler aceptarOPCompleted;
        
        /// <remarks/>
        public event aceptarOP_1CompletedEventHandler aceptarOP_1Completed;
        
        /// <remarks/>
        public event aceptarOPXCodigoAutorizacionCompletedEventHandler aceptarOPXCodigoAutorizacionCompleted;
        
        /// <remarks/>
        public event despacharOPCompletedEventHandler despacharOPCompleted;
        
        /// <remarks/>
        public event despacharOP_1CompletedEventHandler despacharOP_1Completed;
        
        /// <remarks/>
        public event cerrarOPCompletedEventHandler cerrarOPCompleted;
        
        /// <remarks/>
        public event rechazarOPCompletedEventHandler rechazarOPCompleted;
        
        /// <remarks/>
        public event anularOPCompletedEventHandler anularOPCompleted;
        
        /// <remarks/>
        public event cambioPlantaDespachoOPCompletedEventHandler cambioPlantaDespachoOPCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("aceptarOPReturn")]
        public string aceptarOP(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque, [System.Xml.Serialization.XmlElementAttribute("listProductos")] ProductoInterfaceBean[] listProductos) {
            object[] results = this.Invoke("aceptarOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlantaDespacho,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque,
                        listProductos});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void aceptarOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque, ProductoInterfaceBean[] listProductos) {
            this.aceptarOPAsync(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, tipoTransporte, placaTransporte, placaRemolque, listProductos, null);
        }
        
        /// <remarks/>
        public void aceptarOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque, ProductoInterfaceBean[] listProductos, object userState) {
            if ((this.aceptarOPOperationCompleted == null)) {
                this.aceptarOPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaceptarOPOperationCompleted);
            }
            this.InvokeAsync("aceptarOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlantaDespacho,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque,
                        listProductos}, this.aceptarOPOperationCompleted, userState);
        }
        
        private void OnaceptarOPOperationCompleted(object arg) {
            if ((this.aceptarOPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.aceptarOPCompleted(this, new aceptarOPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("aceptarOP_1Return")]
        public string aceptarOP_1(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque) {
            object[] results = this.Invoke("aceptarOP_1", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlantaDespacho,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void aceptarOP_1Async(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque) {
            this.aceptarOP_1Async(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, tipoTransporte, placaTransporte, placaRemolque, null);
        }
        
        /// <remarks/>
        public void aceptarOP_1Async(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, string tipoTransporte, string placaTransporte, string placaRemolque, object userState) {
            if ((this.aceptarOP_1OperationCompleted == null)) {
                this.aceptarOP_1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnaceptarOP_1OperationCompleted);
            }
            this.InvokeAsync("aceptarOP_1", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlantaDespacho,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque}, this.aceptarOP_1OperationCompleted, userState);
        }
        
        private void OnaceptarOP_1OperationCompleted(object arg) {
            if ((this.aceptarOP_1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.aceptarOP_1Completed(this, new aceptarOP_1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("aceptarOPXCodigoAutorizacionReturn")]
        public string aceptarOPXCodigoAutorizacion(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho) {
            object[] results = this.Invoke("aceptarOPXCodigoAutorizacion", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlantaDespacho});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void aceptarOPXCodigoAutorizacionAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho) {
            this.aceptarOPXCodigoAutorizacionAsync(loginUser, passwordWS, codigoAutorizacionOP, codigoPlantaDespacho, null);
        }
        
        /// <remarks/>
        public void aceptarOPXCodigoAutorizacionAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlantaDespacho, object userState) {
            if ((this.aceptarOPXCodigoAutorizacionOperationCompleted == null)) {
                this.aceptarOPXCodigoAutorizacionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaceptarOPXCodigoAutorizacionOperationCompleted);
            }
            this.InvokeAsync("aceptarOPXCodigoAutorizacion", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlantaDespacho}, this.aceptarOPXCodigoAutorizacionOperationCompleted, userState);
        }
        
        private void OnaceptarOPXCodigoAutorizacionOperationCompleted(object arg) {
            if ((this.aceptarOPXCodigoAutorizacionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.aceptarOPXCodigoAutorizacionCompleted(this, new aceptarOPXCodigoAutorizacionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("despacharOPReturn")]
        public string despacharOP(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, [System.Xml.Serialization.XmlElementAttribute("listProductos")] ProductoAPIInterfaceBean[] listProductos) {
            object[] results = this.Invoke("despacharOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque,
                        tipoTemperatura,
                        escalaTemperatura,
                        temperatura,
                        guiaUnicaTransporte,
                        vigenciaGuiaUnicaTransporte,
                        numeroFactura,
                        listProductos});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void despacharOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, ProductoAPIInterfaceBean[] listProductos) {
            this.despacharOPAsync(loginUser, passwordWS, codigoAutorizacionOP, tipoTransporte, placaTransporte, placaRemolque, tipoTemperatura, escalaTemperatura, temperatura, guiaUnicaTransporte, vigenciaGuiaUnicaTransporte, numeroFactura, listProductos, null);
        }
        
        /// <remarks/>
        public void despacharOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, ProductoAPIInterfaceBean[] listProductos, object userState) {
            if ((this.despacharOPOperationCompleted == null)) {
                this.despacharOPOperationCompleted = new System.Threading.SendOrPostCallback(this.OndespacharOPOperationCompleted);
            }
            this.InvokeAsync("despacharOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque,
                        tipoTemperatura,
                        escalaTemperatura,
                        temperatura,
                        guiaUnicaTransporte,
                        vigenciaGuiaUnicaTransporte,
                        numeroFactura,
                        listProductos}, this.despacharOPOperationCompleted, userState);
        }
        
        private void OndespacharOPOperationCompleted(object arg) {
            if ((this.despacharOPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.despacharOPCompleted(this, new despacharOPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("despacharOP_1Return")]
        public string despacharOP_1(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string cedulaConductor, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, [System.Xml.Serialization.XmlElementAttribute("listProductos")] ProductoAPIInterfaceBean[] listProductos) {
            object[] results = this.Invoke("despacharOP_1", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque,
                        cedulaConductor,
                        tipoTemperatura,
                        escalaTemperatura,
                        temperatura,
                        guiaUnicaTransporte,
                        vigenciaGuiaUnicaTransporte,
                        numeroFactura,
                        listProductos});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void despacharOP_1Async(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string cedulaConductor, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, ProductoAPIInterfaceBean[] listProductos) {
            this.despacharOP_1Async(loginUser, passwordWS, codigoAutorizacionOP, tipoTransporte, placaTransporte, placaRemolque, cedulaConductor, tipoTemperatura, escalaTemperatura, temperatura, guiaUnicaTransporte, vigenciaGuiaUnicaTransporte, numeroFactura, listProductos, null);
        }
        
        /// <remarks/>
        public void despacharOP_1Async(string loginUser, string passwordWS, string codigoAutorizacionOP, string tipoTransporte, string placaTransporte, string placaRemolque, string cedulaConductor, string tipoTemperatura, string escalaTemperatura, string temperatura, string guiaUnicaTransporte, string vigenciaGuiaUnicaTransporte, string numeroFactura, ProductoAPIInterfaceBean[] listProductos, object userState) {
            if ((this.despacharOP_1OperationCompleted == null)) {
                this.despacharOP_1OperationCompleted = new System.Threading.SendOrPostCallback(this.OndespacharOP_1OperationCompleted);
            }
            this.InvokeAsync("despacharOP_1", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        tipoTransporte,
                        placaTransporte,
                        placaRemolque,
                        cedulaConductor,
                        tipoTemperatura,
                        escalaTemperatura,
                        temperatura,
                        guiaUnicaTransporte,
                        vigenciaGuiaUnicaTransporte,
                        numeroFactura,
                        listProductos}, this.despacharOP_1OperationCompleted, userState);
        }
        
        private void OndespacharOP_1OperationCompleted(object arg) {
            if ((this.despacharOP_1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.despacharOP_1Completed(this, new despacharOP_1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("cerrarOPReturn")]
        public string cerrarOP(string loginUser, string passwordWS, string codigoAutorizacionOP, string guiaUnicaTransporte, [System.Xml.Serialization.XmlElementAttribute("listProductos")] ProductoCierreInterfaceBean[] listProductos) {
            object[] results = this.Invoke("cerrarOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        guiaUnicaTransporte,
                        listProductos});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void cerrarOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string guiaUnicaTransporte, ProductoCierreInterfaceBean[] listProductos) {
            this.cerrarOPAsync(loginUser, passwordWS, codigoAutorizacionOP, guiaUnicaTransporte, listProductos, null);
        }
        
        /// <remarks/>
        public void cerrarOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string guiaUnicaTransporte, ProductoCierreInterfaceBean[] listProductos, object userState) {
            if ((this.cerrarOPOperationCompleted == null)) {
                this.cerrarOPOperationCompleted = new System.Threading.SendOrPostCallback(this.OncerrarOPOperationCompleted);
            }
            this.InvokeAsync("cerrarOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        guiaUnicaTransporte,
                        listProductos}, this.cerrarOPOperationCompleted, userState);
        }
        
        private void OncerrarOPOperationCompleted(object arg) {
            if ((this.cerrarOPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.cerrarOPCompleted(this, new cerrarOPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("rechazarOPReturn")]
        public string rechazarOP(string loginUser, string passwordWS, string codigoAutorizacionOP, int codigoMotivoRechazo, string descripcionMotivo) {
            object[] results = this.Invoke("rechazarOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoMotivoRechazo,
                        descripcionMotivo});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void rechazarOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, int codigoMotivoRechazo, string descripcionMotivo) {
            this.rechazarOPAsync(loginUser, passwordWS, codigoAutorizacionOP, codigoMotivoRechazo, descripcionMotivo, null);
        }
        
        /// <remarks/>
        public void rechazarOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, int codigoMotivoRechazo, string descripcionMotivo, object userState) {
            if ((this.rechazarOPOperationCompleted == null)) {
                this.rechazarOPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnrechazarOPOperationCompleted);
            }
            this.InvokeAsync("rechazarOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoMotivoRechazo,
                        descripcionMotivo}, this.rechazarOPOperationCompleted, userState);
        }
        
        private void OnrechazarOPOperationCompleted(object arg) {
            if ((this.rechazarOPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.rechazarOPCompleted(this, new rechazarOPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("anularOPReturn")]
        public string anularOP(string loginUser, string passwordWS, string codigoAutorizacionOP) {
            object[] results = this.Invoke("anularOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void anularOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP) {
            this.anularOPAsync(loginUser, passwordWS, codigoAutorizacionOP, null);
        }
        
        /// <remarks/>
        public void anularOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, object userState) {
            if ((this.anularOPOperationCompleted == null)) {
                this.anularOPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnanularOPOperationCompleted);
            }
            this.InvokeAsync("anularOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP}, this.anularOPOperationCompleted, userState);
        }
        
        private void OnanularOPOperationCompleted(object arg) {
            if ((this.anularOPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.anularOPCompleted(this, new anularOPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://ws.ws.com", ResponseNamespace="http://ws.ws.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("cambioPlantaDespachoOPReturn")]
        public string cambioPlantaDespachoOP(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlanta) {
            object[] results = this.Invoke("cambioPlantaDespachoOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlanta});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void cambioPlantaDespachoOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlanta) {
            this.cambioPlantaDespachoOPAsync(loginUser, passwordWS, codigoAutorizacionOP, codigoPlanta, null);
        }
        
        /// <remarks/>
        public void cambioPlantaDespachoOPAsync(string loginUser, string passwordWS, string codigoAutorizacionOP, string codigoPlanta, object userState) {
            if ((this.cambioPlantaDespachoOPOperationCompleted == null)) {
                this.cambioPlantaDespachoOPOperationCompleted = new System.Threading.SendOrPostCallback(this.OncambioPlantaDespachoOPOperationCompleted);
            }
            this.InvokeAsync("cambioPlantaDespachoOP", new object[] {
                        loginUser,
                        passwordWS,
                        codigoAutorizacionOP,
                        codigoPlanta}, this.cambioPlantaDespachoOPOperationCompleted, userState);
        }
        
        private void OncambioPlantaDespachoOPOperationCompleted(object arg) {
            if ((this.cambioPlantaDespachoOPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.cambioPlantaDespachoOPCompleted(this, new cambioPlantaDespachoOPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
}

#pragma warning restore 1591
