/*
 * Shows a live stream preview in a WPF MediaElement, exported through MEF as a non-shared
 * IPreviewPlayer so that every import gets its own instance. Start points the element at a fixed
 * bridge URI and plays it, Close stops it, and any media load failure is reported to the imported
 * logger.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;

namespace Quabetro.Video.MediaLooks.Configure
{
    [Export(typeof(IPreviewPlayer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MediaElementPreviewPlayer : UserControl, IPreviewPlayer
    {
        /// <summary>
        /// MEF sets this after construction, so it is null inside the constructor.
        /// </summary>
        [Import]
        private ILogger _logger;

        public MediaElementPreviewPlayer()
        {
            InitializeComponent();
        }

        #region IPreviewPlayer Members

        public void Close()
        {
            mePlayer.Stop();
        }

        public void Start(string file, TimeSpan position)
        {
            mePlayer.Source = new Uri("mlbridge://QuabetroDotPlayer");
            // LoadedBehavior is Manual, so assigning Source alone does not start anything and this
            // call is required.
            mePlayer.Play();
        }

        private void MePlayerMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            _logger.TraceError("We could not load the stream {0}", e.ErrorException);
        }

        void IPreviewPlayer.Play()
        {
            
        }

        void IPreviewPlayer.Pause()
        {

        }

        void IPreviewPlayer.Stop()
        {

        }

        void IPreviewPlayer.Seek(System.TimeSpan postion)
        {

        }

        event EventHandler IPreviewPlayer.PreviewLoaded
        {
            add {  }
            remove {  }
        }
        #endregion
    }
}
