using System;

namespace Quabetro.Video.MediaLooks.Mplatform
{
    /// <summary>
    /// The local-file half of the engine, the counterpart of InitForExternalInputPlayback: the
    /// playlist the files are played on, with its end-of-list event and its formats, and the
    /// renderer that takes its output to the hardware.
    /// </summary>
    public partial class MediaPlayer
    {
        private void InitForLocalContentPlayback()
        {
            // Switching from the live input (or starting afresh) releases what is held.
            if (CurrentSource != ContentSource.LocalFile)
                CleanupComplexObjects();

            try
            {
                _mObjPlaylist = MplatformHelper.MakePlayout();
                _mObjPlaylist.OnEvent += m_objPlaylist_OnEvent;
                FillVideoFormats();
                FillAudioFormats();
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    _logger.TraceError("Can't create MPlaylist object -- Reason: " + ex);
                ConsiderException(ex, true);
                return;
            }

            var rendererDeviceName = string.Empty;

            try
            {
                _mObjRenderer = MplatformHelper.MakeRenderer(out rendererDeviceName);
                _mObjRenderer.PropsSet("rate-control", "true");
                _mObjRenderer.DeviceSet("renderer", rendererDeviceName, string.Empty);
            }
            catch (Exception ex)
            {
                if (_logger != null)
                    _logger.TraceError("Can't create MRenderer object -- Reason: " + ex);
                ConsiderException(ex, true);
                return;
            }

            CurrentSource = ContentSource.LocalFile;
        }
    }
}
