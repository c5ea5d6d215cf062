namespace PasarelaSigno.PlaTON {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceDispatcherSoapBinding", Namespace="http://inti.notariado.org/XML")]
    public class ServiceDispatcher : Microsoft.Web.Services2.WebServicesClientProtocol {
        
        private SERVICE_DISPATCHER sERVICE_DISPATCHERValueField;
        
        private System.Threading.SendOrPostCallback processwaOperationCompleted;
        
        private System.Threading.SendOrPostCallback processOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public ServiceDispatcher() {
            this.Url = global::PasarelaSigno.Properties.Settings.Default.PasarelaSigno_PlaTON_ServiceDispatcher;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public SERVICE_DISPATCHER SERVICE_DISPATCHERValue {
            get {
                return this.sERVICE_DISPATCHERValueField;
            }
            set {
                this.sERVICE_DISPATCHERValueField = value;
            }
        }

        /// <remarks/>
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
        public event processwaCompletedEventHandler processwaCompleted;
        
        /// <remarks/>
        public event processCompletedEventHandler processCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SERVICE_DISPATCHERValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://inti.notariado.org/XML/process", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("SERVICE_DISPATCHER_RESPONSE", Namespace="http://inti.notariado.org/XML")]
        public System.Xml.XmlElement processwa([System.Xml.Serialization.XmlElementAttribute(Namespace="http://inti.notariado.org/XML")] System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST) {
            object[] results = this.Invoke("processwa", new object[] {
                        SERVICE_DISPATCHER_REQUEST});
            return ((System.Xml.XmlElement)(results[0]));
        }
        
        /// <remarks/>
        public void processwaAsync(System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST) {
            this.processwaAsync(SERVICE_DISPATCHER_REQUEST, null);
        }
        
        /// <remarks/>
        public void processwaAsync(System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST, object userState) {
            if ((this.processwaOperationCompleted == null)) {
                this.processwaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnprocesswaOperationCompleted);
            }
            this.InvokeAsync("processwa", new object[] {
                        SERVICE_DISPATCHER_REQUEST}, this.processwaOperationCompleted, userState);
        }
        
        private void OnprocesswaOperationCompleted(object arg) {
            if ((this.processwaCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.processwaCompleted(this, new processwaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("SERVICE_DISPATCHERValue")]
        [return: System.Xml.Serialization.XmlElementAttribute("SERVICE_DISPATCHER_RESPONSE", Namespace="http://inti.notariado.org/XML")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public System.Xml.XmlElement process([System.Xml.Serialization.XmlElementAttribute(Namespace="http://inti.notariado.org/XML")] System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST) {
            object[] results = this.Invoke("process", new object[] {
                        SERVICE_DISPATCHER_REQUEST});
            return ((System.Xml.XmlElement)(results[0]));
        }
        
        /// <remarks/>
        public void processAsync(System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST) {
            this.processAsync(SERVICE_DISPATCHER_REQUEST, null);
        }
        
        /// <remarks/>
        public void processAsync(System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST, object userState) {
            if ((this.processOperationCompleted == null)) {
                this.processOperationCompleted = new System.Threading.SendOrPostCallback(this.OnprocessOperationCompleted);
            }
            this.InvokeAsync("process", new object[] {
                        SERVICE_DISPATCHER_REQUEST}, this.processOperationCompleted, userState);
        }
        
        private void OnprocessOperationCompleted(object arg) {
            if ((this.processCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.processCompleted(this, new processCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://inti.notariado.org/XML", IsNullable=false)]
    public class SERVICE_DISPATCHER : System.Web.Services.Protocols.SoapHeader {
        
        private System.DateTime tIMESTAMPField;
        
        private sbyte tIPO_MSJField;
        
        private EMISORType eMISORField;
        
        private string rECEPField;
        
        private string cUVField;
        
        private string nOTARIAField;
        
        private string sERVICIOField;
        
        private string uSUARIOField;
        
        private GENERADORType gENERADORField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        public System.DateTime TIMESTAMP {
            get {
                return this.tIMESTAMPField;
            }
            set {
                this.tIMESTAMPField = value;
            }
        }
        
        /// <remarks/>
        public sbyte TIPO_MSJ {
            get {
                return this.tIPO_MSJField;
            }
            set {
                this.tIPO_MSJField = value;
            }
        }
        
        /// <remarks/>
        public EMISORType EMISOR {
            get {
                return this.eMISORField;
            }
            set {
                this.eMISORField = value;
            }
        }
        
        /// <remarks/>
        public string RECEP {
            get {
                return this.rECEPField;
            }
            set {
                this.rECEPField = value;
            }
        }
        
        /// <remarks/>
        public string CUV {
            get {
                return this.cUVField;
            }
            set {
                this.cUVField = value;
            }
        }
        
        /// <remarks/>
        public string NOTARIA {
            get {
                return this.nOTARIAField;
            }
            set {
                this.nOTARIAField = value;
            }
        }
        
        /// <remarks/>
        public string SERVICIO {
            get {
                return this.sERVICIOField;
            }
            set {
                this.sERVICIOField = value;
            }
        }
        
        /// <remarks/>
        public string USUARIO {
            get {
                return this.uSUARIOField;
            }
            set {
                this.uSUARIOField = value;
            }
        }
        
        /// <remarks/>
        public GENERADORType GENERADOR {
            get {
                return this.gENERADORField;
            }
            set {
                this.gENERADORField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://inti.notariado.org/XML")]
    public class GENERADORType {
        
        private string nOMBRE_PROVEEDORField;
        
        private string nOMBRE_APLICACIONField;
        
        private string vERSION_APLICACIONField;
        
        /// <remarks/>
        public string NOMBRE_PROVEEDOR {
            get {
                return this.nOMBRE_PROVEEDORField;
            }
            set {
                this.nOMBRE_PROVEEDORField = value;
            }
        }
        
        /// <remarks/>
        public string NOMBRE_APLICACION {
            get {
                return this.nOMBRE_APLICACIONField;
            }
            set {
                this.nOMBRE_APLICACIONField = value;
            }
        }
        
        /// <remarks/>
        public string VERSION_APLICACION {
            get {
                return this.vERSION_APLICACIONField;
            }
            set {
                this.vERSION_APLICACIONField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    public delegate void processwaCompletedEventHandler(object sender, processwaCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class processwaCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal processwaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.Xml.XmlElement Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlElement)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    public delegate void processCompletedEventHandler(object sender, processCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class processCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal processCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public System.Xml.XmlElement Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Xml.XmlElement)(this.results[0]));
            }
        }
    }
}
