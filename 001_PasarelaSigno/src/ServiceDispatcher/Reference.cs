namespace PasarelaSigno.ServiceDispatcher {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/XML")]
    public class ServiceDispatcherException : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string infoField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string info {
            get {
                return this.infoField;
            }
            set {
                this.infoField = value;
                this.RaisePropertyChanged("info");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class processRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://services.example/XML")]
        public PasarelaSigno.ServiceDispatcher.SERVICE_DISPATCHER SERVICE_DISPATCHER;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://services.example/XML", Order=0)]
        public System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SERVICE_DISPATCHER", Namespace="http://services.example/XML", Order=1)]
        public PasarelaSigno.ServiceDispatcher.SERVICE_DISPATCHER SERVICE_DISPATCHER1;
        
        public processRequest() {
        }
        
        public processRequest(PasarelaSigno.ServiceDispatcher.SERVICE_DISPATCHER SERVICE_DISPATCHER, System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST, PasarelaSigno.ServiceDispatcher.SERVICE_DISPATCHER SERVICE_DISPATCHER1) {
            this.SERVICE_DISPATCHER = SERVICE_DISPATCHER;
            this.SERVICE_DISPATCHER_REQUEST = SERVICE_DISPATCHER_REQUEST;
            this.SERVICE_DISPATCHER1 = SERVICE_DISPATCHER1;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class processResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://services.example/XML", Order=0)]
        public System.Xml.XmlElement SERVICE_DISPATCHER_RESPONSE;
        
        public processResponse() {
        }
        
        public processResponse(System.Xml.XmlElement SERVICE_DISPATCHER_RESPONSE) {
            this.SERVICE_DISPATCHER_RESPONSE = SERVICE_DISPATCHER_RESPONSE;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiceDispatcherClient : System.ServiceModel.ClientBase<ServiceDispatcher>, ServiceDispatcher {
        
        public ServiceDispatcherClient() {
        }
        
        public ServiceDispatcherClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServiceDispatcherClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceDispatcherClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceDispatcherClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PasarelaSigno.ServiceDispatcher.processResponse PasarelaSigno.ServiceDispatcher.ServiceDispatcher.process(PasarelaSigno.ServiceDispatcher.processRequest request) {
            return base.Channel.process(request);
        }
        
        public System.Xml.XmlElement process(PasarelaSigno.ServiceDispatcher.SERVICE_DISPATCHER SERVICE_DISPATCHER, System.Xml.XmlElement SERVICE_DISPATCHER_REQUEST, PasarelaSigno.ServiceDispatcher.SERVICE_DISPATCHER SERVICE_DISPATCHER1) {
            PasarelaSigno.ServiceDispatcher.processRequest inValue = new PasarelaSigno.ServiceDispatcher.processRequest();
            inValue.SERVICE_DISPATCHER = SERVICE_DISPATCHER;
            inValue.SERVICE_DISPATCHER_REQUEST = SERVICE_DISPATCHER_REQUEST;
            inValue.SERVICE_DISPATCHER1 = SERVICE_DISPATCHER1;
            PasarelaSigno.ServiceDispatcher.processResponse retVal = ((PasarelaSigno.ServiceDispatcher.ServiceDispatcher)(this)).process(inValue);
            return retVal.SERVICE_DISPATCHER_RESPONSE;
        }
    }
}
