namespace PasarelaSigno.PlaTON {
    
    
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://services.example/XML")]
    public class GENERADORType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string nOMBRE_PROVEEDORField;
        
        private string nOMBRE_APLICACIONField;
        
        private string vERSION_APLICACIONField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string NOMBRE_PROVEEDOR {
            get {
                return this.nOMBRE_PROVEEDORField;
            }
            set {
                this.nOMBRE_PROVEEDORField = value;
                this.RaisePropertyChanged("NOMBRE_PROVEEDOR");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string NOMBRE_APLICACION {
            get {
                return this.nOMBRE_APLICACIONField;
            }
            set {
                this.nOMBRE_APLICACIONField = value;
                this.RaisePropertyChanged("NOMBRE_APLICACION");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string VERSION_APLICACION {
            get {
                return this.vERSION_APLICACIONField;
            }
            set {
                this.vERSION_APLICACIONField = value;
                this.RaisePropertyChanged("VERSION_APLICACION");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://services.example/XML")]
    public class SERVICE_DISPATCHER : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.DateTime tIMESTAMPField;
        
        private sbyte tIPO_MSJField;
        
        private PasarelaSigno.PlaTON.EMISORType eMISORField;
        
        private string rECEPField;
        
        private string cUVField;
        
        private string nOTARIAField;
        
        private string sERVICIOField;
        
        private string uSUARIOField;
        
        private PasarelaSigno.PlaTON.GENERADORType gENERADORField;
        
        public SERVICE_DISPATCHER() {
            this.rECEPField = "SICGN";
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime TIMESTAMP {
            get {
                return this.tIMESTAMPField;
            }
            set {
                this.tIMESTAMPField = value;
                this.RaisePropertyChanged("TIMESTAMP");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public sbyte TIPO_MSJ {
            get {
                return this.tIPO_MSJField;
            }
            set {
                this.tIPO_MSJField = value;
                this.RaisePropertyChanged("TIPO_MSJ");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PasarelaSigno.PlaTON.EMISORType EMISOR {
            get {
                return this.eMISORField;
            }
            set {
                this.eMISORField = value;
                this.RaisePropertyChanged("EMISOR");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string RECEP {
            get {
                return this.rECEPField;
            }
            set {
                this.rECEPField = value;
                this.RaisePropertyChanged("RECEP");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string CUV {
            get {
                return this.cUVField;
            }
            set {
                this.cUVField = value;
                this.RaisePropertyChanged("CUV");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string NOTARIA {
            get {
                return this.nOTARIAField;
            }
            set {
                this.nOTARIAField = value;
                this.RaisePropertyChanged("NOTARIA");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string SERVICIO {
            get {
                return this.sERVICIOField;
            }
            set {
                this.sERVICIOField = value;
                this.RaisePropertyChanged("SERVICIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string USUARIO {
            get {
                return this.uSUARIOField;
            }
            set {
                this.uSUARIOField = value;
                this.RaisePropertyChanged("USUARIO");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public PasarelaSigno.PlaTON.GENERADORType GENERADOR {
            get {
                return this.gENERADORField;
            }
            set {
                this.gENERADORField = value;
                this.RaisePropertyChanged("GENERADOR");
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
}
