namespace Quabetro.Downloader.ADEBSSTL {
    
    
    /// <summary>
    /// Client of the orders service; its endpoint "ServiceSoap" comes from Quabetro.Downloader.exe.config.
    /// </summary>
    public partial class ServiceSoapClient : System.ServiceModel.ClientBase<ServiceSoap>, ServiceSoap {
        
        public ServiceSoapClient() {
        }
        
        public static ServiceSoapClient CreateNew() {
            return new ServiceSoapClient();
        }
        
        public string GetContentListForDownload(int customerNumber, int quabetroId) {
            return base.Channel.GetContentListForDownload(customerNumber, quabetroId);
        }
        
        public string UpdateContentStatus(int fileId) {
            return base.Channel.UpdateContentStatus(fileId);
        }
        
        public string UpdateLineForBeginDownload(int orderNumber, int shipmentNumber, int lineNumber) {
            return base.Channel.UpdateLineForBeginDownload(orderNumber, shipmentNumber, lineNumber);
        }
        
        public string UpdateLineForEndDownload(int orderNumber, int shipmentNumber, int lineNumber) {
            return base.Channel.UpdateLineForEndDownload(orderNumber, shipmentNumber, lineNumber);
        }
        
        public string UpdateOrderForBeginDownload(int customerNumber, int quabetroId, int orderNumber, int shipmentNumber) {
            return base.Channel.UpdateOrderForBeginDownload(customerNumber, quabetroId, orderNumber, shipmentNumber);
        }
        
        public string UpdateOrderForEndDownload(int customerNumber, int quabetroId, int orderNumber, int shipmentNumber) {
            return base.Channel.UpdateOrderForEndDownload(customerNumber, quabetroId, orderNumber, shipmentNumber);
        }
    }
}
