/*
 * The shell's client of the player process, exported both as IPlayerServiceClient (the media
 * governors) and as IPlayerService (the MediaLooks settings). Each call opens a new proxy to the
 * endpoint the player reported, closes it, and on failure aborts it and rethrows. SetEndpoint is
 * the player's arrival: it points the proxies at the player, raises EndpointInitialized and
 * publishes PlayerReadyEvent with Ready set.
 */
using System;
using System.ComponentModel.Composition;
using System.ServiceModel;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Player.Contracts;
using Quabetro.Shared.Ipc;

namespace Quabetro.Core.Ipc
{
    /// <summary>
    /// A client channel to the player's IPlayerService.
    /// </summary>
    public interface IPlayerServiceChannel : IPlayerService, IClientChannel
    {
    }

    [Export(typeof(IPlayerServiceClient))]
    [Export(typeof(IPlayerService))]
    internal class PlayerServiceClient : IPlayerServiceClient
    {
        [Import] private ILogger _logger = null;
        [Import] private PlayerReadyEvent _playerReadyEvent = null;

        public event EventHandler EndpointInitialized;

        public void SetEndpoint(Uri uri)
        {
            _logger.TraceInformation("PlayerServiceClient setting endpoint {0}", uri);
            ProxyFactory<IPlayerServiceChannel>.Initialize(uri);
            if (EndpointInitialized != null)
            {
                EndpointInitialized(this, EventArgs.Empty);
            }
            _playerReadyEvent.Ready = true;
            _playerReadyEvent.Publish(uri);
        }

        public Status Play(PlayMetaData playMetaData) { return Call(x => x.Play(playMetaData)); }

        public Status Pause() { return Call(x => x.Pause()); }

        public Status Stop() { return Call(x => x.Stop()); }

        public Status ResumePlay() { return Call(x => x.ResumePlay()); }

        public Status Seek(TimeSpan position) { return Call(x => x.Seek(position)); }

        public Status ReportStatus() { return Call(x => x.ReportStatus()); }

        public DateTime ReportStatusLite() { return Call(x => x.ReportStatusLite()); }

        public void Kill() { Call(x => x.Kill()); }

        public void SetResolution(CResInfo cResInfo) { Call(x => x.SetResolution(cResInfo)); }

        public void SaveLogoOverlay(string imagePath) { Call(x => x.SaveLogoOverlay(imagePath)); }

        public void LogoOverlay(bool show) { Call(x => x.LogoOverlay(show)); }

        public void ApplyLogoOverlayOnImage(bool show) { Call(x => x.ApplyLogoOverlayOnImage(show)); }

        public void Publish(int bitRate, Uri url, bool publish) { Call(x => x.Publish(bitRate, url, publish)); }

        public void SetAudioLevel(int leftChannel, int rightChannel) { Call(x => x.SetAudioLevel(leftChannel, rightChannel)); }

        public bool IsAuxInputSupported() { return Call(x => x.IsAuxInputSupported()); }

        private void Call(Action<IPlayerServiceChannel> call)
        {
            Call(x => { call(x); return true; });
        }

        private T Call<T>(Func<IPlayerServiceChannel, T> call)
        {
            var proxy = ProxyFactory<IPlayerServiceChannel>.GetNewProxy();
            try
            {
                var result = call(proxy);
                proxy.Close();
                return result;
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error calling the player {0}", ex);
                proxy.Abort();
                throw;
            }
        }
    }
}
