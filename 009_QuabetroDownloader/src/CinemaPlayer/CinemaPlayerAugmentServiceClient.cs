namespace Quabetro.Downloader.CinemaPlayer {
    
    
    /// <summary>
    /// Client of the film-id service; its endpoint comes from Quabetro.Downloader.exe.config.
    /// </summary>
    public partial class CinemaPlayerAugmentServiceClient : System.ServiceModel.ClientBase<ICinemaPlayerAugmentService>, ICinemaPlayerAugmentService {
        
        public CinemaPlayerAugmentServiceClient() {
        }
        
        public int GetGaltetecFilmId(int orderNumber, string version, string filmNumber) {
            return base.Channel.GetGaltetecFilmId(orderNumber, version, filmNumber);
        }
    }
}
