namespace PasarelaSigno.PlaTON {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://inti.notariado.org/XML")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.SerializableAttribute()]
    public enum EMISORType {
        
        /// <remarks/>
        CGN,
        
        /// <remarks/>
        NOTARIA,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://inti.notariado.org/XML", ConfigurationName="PlaTON.ServiceDispatcher")]
    public interface ServiceDispatcher {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(PasarelaSigno.PlaTON.ServiceDispatcherException), Action="", Name="fault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PasarelaSigno.PlaTON.processResponse process(PasarelaSigno.PlaTON.processRequest request);
    }
}
