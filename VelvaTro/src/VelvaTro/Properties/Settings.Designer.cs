namespace VelvaTro.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        public Settings() {
        }
        
        #region Atributos

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        #endregion Atributos

        #region Metodos

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }

        #endregion Metodos

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://prueba.sicom.gov.co/sicomws/services/ws")]
        public string Vendedores_ServicioWebOrdenPedido_wsService {
            get {
                return ((string)(this["Vendedores_ServicioWebOrdenPedido_wsService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://trafico.example/WebServiceControlTrafico/WSControlTrafico.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string MeldeDor_ServicioWebSatrack_WSControlTrafico {
            get {
                return ((string)(this["MeldeDor_ServicioWebSatrack_WSControlTrafico"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://rndcws.mintransporte.gov.co:8080/ws/svr008w.dll/soap/IBPMServices")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string MeldeDor_ServicioWebMinTrans_IBPMServicesservice {
            get {
                return ((string)(this["MeldeDor_ServicioWebMinTrans_IBPMServicesservice"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://gradual.example/ServicioGradual/Service.asmx")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string MeldeDor_ServicioWebPrevisora_Service {
            get {
                return ((string)(this["MeldeDor_ServicioWebPrevisora_Service"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=localhost;Initial Catalog=DB_Mail_Alert;Persist Security Info=True;Us" +
            "er ID=calvidor;Password=CHANGE_ME")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        public string DB_Mail_AlertConnectionString {
            get {
                return ((string)(this["DB_Mail_AlertConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("calvidor")]
        public string passwordInicial {
            get {
                return ((string)(this["passwordInicial"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.sicom.gov.co/sicomws/services/ws")]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        public string MeldeDor_ServicioWebOrdenPedido_wsService {
            get {
                return ((string)(this["MeldeDor_ServicioWebOrdenPedido_wsService"]));
            }
        }
    }
}
