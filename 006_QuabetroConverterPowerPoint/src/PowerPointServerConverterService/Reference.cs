namespace Quabetro.Converter.PowerPoint.PowerPointServerConverterService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConversionStatus", Namespace="http://schemas.datacontract.org/2004/07/Quabetro.Web")]
    public enum ConversionStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pending = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processing = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Done = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1", ConfigurationName="PowerPointServerConverterService.IPowerPointToWmvService")]
    public interface IPowerPointToWmvService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/EnlistConversion", ReplyAction="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/EnlistConversionResponse")]
        Manifest EnlistConversion(string machineKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/GetConversionStatus", ReplyAction="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/GetConversionStatusResponse")]
        ConversionStatus GetConversionStatus(System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/GetDownloadUri", ReplyAction="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/GetDownloadUriResponse")]
        System.Uri GetDownloadUri(System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/Downloaded", ReplyAction="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/DownloadedResponse")]
        void Downloaded(System.Guid token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/QueryOutstandingManifest", ReplyAction="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/QueryOutstandingManifestResponse")]
        System.Nullable<System.Guid> QueryOutstandingManifest(string machineKey);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1/IPowerPointToWm" +
            "vService/AbortConversion")]
        void AbortConversion(System.Guid token);
    }
}
