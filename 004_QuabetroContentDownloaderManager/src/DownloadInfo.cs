/*
 * Holds one download's film title, percent, file path and progress message, and raises
 * PropertyChanged after each one is assigned so bound views show the new value. Every setter
 * stores the value first and notifies second, so a handler that reads the property sees the new
 * value. No setter compares against the old value, so each assignment notifies even when the value
 * is unchanged.
 */
using System.ComponentModel;

namespace Quabetro.Content.Downloader.Manager
{
    class DownloadInfo : INotifyPropertyChanged
    {
        string _filmTitle;
        int _percent;
        string _filePath = null;
        string _progressMessage = null;

        public string FilmTitle
        {
            get { return _filmTitle; }
            set 
            {
                _filmTitle = value;
                // The name passed must match the property name exactly, or bindings on FilmTitle
                // will not refresh.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("FilmTitle"));
            }
        }
        public int Percent
        {
            get { return _percent; }
            set 
            {
                _percent = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Percent"));
            }
        }
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("FilePath"));
            }
        }
        public string ProgressMessage
        {
            get { return _progressMessage; }
            set
            {
                _progressMessage = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ProgressMessage"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
