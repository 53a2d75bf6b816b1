/*
 * Stand-in for the types of the Windows Media Player type library (WMPLib) that the control's host
 * uses: its play states, settings and transport controls (implemented by AxWindowsMediaPlayer).
 */
namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsReady = 10
    }

    public interface IWMPSettings
    {
        int volume { get; set; }
        int playCount { get; set; }
    }

    public interface IWMPControls
    {
        double currentPosition { get; set; }
        void play();
        void pause();
        void stop();
    }
}
