namespace Quabetro.Downloader.CinemaPlayer {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CinemaPlayer.ICinemaPlayerAugmentService")]
    public interface ICinemaPlayerAugmentService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICinemaPlayerAugmentService/GetGaltetecFilmId", ReplyAction="http://tempuri.org/ICinemaPlayerAugmentService/GetGaltetecFilmIdResponse")]
        int GetGaltetecFilmId(int orderNumber, string version, string filmNumber);
    }
}
