/*
 * Stand-in for the Windows Media Player ActiveX control (AxWMPLib over WMPLib, wmp.dll). The player
 * is not rebuilt: the control renders nothing and decodes nothing. It keeps what its host sets and
 * moves through the player's states as its host drives it: a new URL plays, play, pause, stop and
 * close change the state, each change raises PlayStateChange on the calling thread, and the position
 * runs with a clock while playing.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private readonly Controls _controls;
        private string _url;

        public AxWindowsMediaPlayer()
        {
            _controls = new Controls(this);
            settings = new Settings { playCount = 1 };
        }

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

        public bool stretchToFit { get; set; }

        public string uiMode { get; set; }

        public IWMPSettings settings { get; private set; }

        public IWMPControls Ctlcontrols
        {
            get { return _controls; }
        }

        public AxHost.State OcxState { get; set; }

        public WMPPlayState playState { get; private set; }

        /// <summary>
        /// Setting a URL loads it from the start and plays it.
        /// </summary>
        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                _controls.currentPosition = 0;
                _controls.play();
            }
        }

        public void close()
        {
            _controls.stop();
            _url = null;
            SetState(WMPPlayState.wmppsUndefined);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        private void SetState(WMPPlayState state)
        {
            playState = state;
            var handler = PlayStateChange;
            if (handler != null)
                handler(this, new _WMPOCXEvents_PlayStateChangeEvent((int)state));
        }

        private class Settings : IWMPSettings
        {
            public int volume { get; set; }
            public int playCount { get; set; }
        }

        private class Controls : IWMPControls
        {
            private readonly AxWindowsMediaPlayer _player;
            private readonly Stopwatch _clock = new Stopwatch();
            private double _offset;

            public Controls(AxWindowsMediaPlayer player)
            {
                _player = player;
            }

            public double currentPosition
            {
                get { return _offset + _clock.Elapsed.TotalSeconds; }
                set
                {
                    _offset = value;
                    if (_clock.IsRunning) _clock.Restart();
                    else _clock.Reset();
                }
            }

            public void play()
            {
                if (_player._url == null) return;
                _clock.Start();
                _player.SetState(WMPPlayState.wmppsPlaying);
            }

            public void pause()
            {
                if (_player._url == null) return;
                _offset = currentPosition;
                _clock.Reset();
                _player.SetState(WMPPlayState.wmppsPaused);
            }

            public void stop()
            {
                if (_player._url == null) return;
                _offset = 0;
                _clock.Reset();
                _player.SetState(WMPPlayState.wmppsStopped);
            }
        }
    }
}
