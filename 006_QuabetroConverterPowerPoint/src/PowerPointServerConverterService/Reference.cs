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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Manifest", Namespace="http://schemas.datacontract.org/2004/07/Quabetro.Web")]
    public partial class Manifest : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Token { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Uri UploadUri { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PowerPointToWmvServiceClient : System.ServiceModel.ClientBase<IPowerPointToWmvService>, IPowerPointToWmvService {
        
        /// <summary>
        /// The service at the PowerPointToWmvService address of the program's appSettings (basicHttpBinding).
        /// </summary>
        public PowerPointToWmvServiceClient() : 
                base(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(System.Configuration.ConfigurationManager.AppSettings["PowerPointToWmvService"])) {
        }
        
        public Manifest EnlistConversion(string machineKey) {
            return base.Channel.EnlistConversion(machineKey);
        }
        
        public ConversionStatus GetConversionStatus(System.Guid token) {
            return base.Channel.GetConversionStatus(token);
        }
        
        public System.Uri GetDownloadUri(System.Guid token) {
            return base.Channel.GetDownloadUri(token);
        }
        
        public void Downloaded(System.Guid token) {
            base.Channel.Downloaded(token);
        }
        
        public System.Nullable<System.Guid> QueryOutstandingManifest(string machineKey) {
            return base.Channel.QueryOutstandingManifest(machineKey);
        }
        
        public void AbortConversion(System.Guid token) {
            base.Channel.AbortConversion(token);
        }
    }
}
