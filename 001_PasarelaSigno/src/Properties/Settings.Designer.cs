namespace PasarelaSigno.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSetting(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8001/servicedispatcher/services/ServiceDispatcher")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SignoGate_ServiceDispatcher_ServiceDispatcherService {
            get {
                return ((string)(this["SignoGate_ServiceDispatcher_ServiceDispatcherService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSetting(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://192.168.4.24/dispatcher/servicedispatcher.asmx")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SignoGate_PlaTON_ServiceDispatcher {
            get {
                return ((string)(this["SignoGate_PlaTON_ServiceDispatcher"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSetting(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:3387/Quavifen.Platon.ServiceDispatcher/ServiceDispatcher.asmx")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string PasarelaSigno_PlaTON_ServiceDispatcher {
            get {
                return ((string)(this["PasarelaSigno_PlaTON_ServiceDispatcher"]));
            }
        }
    }
}
