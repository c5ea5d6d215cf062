namespace PasarelaSigno.ServiceDispatcher {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://inti.notariado.org/XML", ConfigurationName="ServiceDispatcher.ServiceDispatcher")]
    public interface ServiceDispatcher {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.FaultContractAttribute(typeof(PasarelaSigno.ServiceDispatcher.ServiceDispatcherException), Action="", Name="fault")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PasarelaSigno.ServiceDispatcher.processResponse process(PasarelaSigno.ServiceDispatcher.processRequest request);
    }
}
