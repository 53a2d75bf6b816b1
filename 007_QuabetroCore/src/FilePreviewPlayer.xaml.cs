/*
 * The preview surface that plays the file the player is playing, from the player's position, in a
 * WPF MediaElement; PreviewLoaded tells PreviewPlayer when the file has opened so it can align it.
 * The MediaLooks settings module brings its own live-stream preview, which PreviewPlayer prefers.
 */
namespace Quabetro.Core
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using Core.Contracts;

    [Export(typeof(IPreviewPlayer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FilePreviewPlayer : UserControl, IPreviewPlayer
    {
        public FilePreviewPlayer()
        {
            InitializeComponent();
        }

        public event EventHandler PreviewLoaded;

        public void Close()
        {
            mePlayer.Close();
        }

        public void Start(string file, TimeSpan position)
        {
            mePlayer.Source = new Uri(file);
            mePlayer.Position = position;
            mePlayer.Play();
        }

        public void Play()
        {
            mePlayer.Play();
        }

        public void Pause()
        {
            mePlayer.Pause();
        }

        public void Stop()
        {
            mePlayer.Stop();
        }

        public void Seek(TimeSpan postion)
        {
            mePlayer.Position = postion;
        }

        private void MePlayerMediaOpened(object sender, RoutedEventArgs e)
        {
            if (PreviewLoaded != null)
            {
                PreviewLoaded(this, EventArgs.Empty);
            }
        }
    }
}
