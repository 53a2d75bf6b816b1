namespace Quabetro.Downloader.ADEBSSTL {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ADEBSSTL.ServiceSoap")]
    public interface ServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetContentListForDownload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string GetContentListForDownload(int customerNumber, int quabetroId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateContentStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateContentStatus(int fileId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateLineForBeginDownload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateLineForBeginDownload(int orderNumber, int shipmentNumber, int lineNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateLineForEndDownload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateLineForEndDownload(int orderNumber, int shipmentNumber, int lineNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateOrderForBeginDownload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateOrderForBeginDownload(int customerNumber, int quabetroId, int orderNumber, int shipmentNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UpdateOrderForEndDownload", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string UpdateOrderForEndDownload(int customerNumber, int quabetroId, int orderNumber, int shipmentNumber);
    }
}
