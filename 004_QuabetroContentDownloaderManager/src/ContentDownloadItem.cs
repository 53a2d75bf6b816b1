/*
 * Holds one download's film title, local path and percent complete, and raises PropertyChanged
 * when the title or percent is set so WPF bindings refresh.
 */
using System.ComponentModel;

namespace Quabetro.Content.Downloader.Manager
{
    class ContentDownloadItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 0, so a new item reads as not begun until the percent is set.
        /// </summary>
        int _percentDownloaded = 0;
        public event PropertyChangedEventHandler PropertyChanged;
        string _filmTitle = null;
        public string FilmTitle
        {
            get { return _filmTitle; }
            set 
            {
                _filmTitle = value;
                // Skips the raise when nothing subscribes, since invoking a null event would
                // throw.
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FilmTitle"));
            }
        }
        public string LocalFilePath { get; set; }
        public int PercentDownloaded
        {
            get { return _percentDownloaded; }
            set
            {
                _percentDownloaded = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PercentDownloaded"));
            }
        }
    }
}
