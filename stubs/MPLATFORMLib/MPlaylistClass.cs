/*
 * Stand-in for the MediaLooks MPlatform playlist (MPlaylistClass), its items (MItem) and its audio
 * tracks (IMAudioTrack). It keeps the list of items, the item being played and the state that
 * starting, pausing and stopping give it; the position runs with a clock while it runs and follows
 * seeks; the background and track gains are taken, not kept. It decodes and renders nothing, so no
 * item reaches its end by itself and OnEvent is never raised here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MPLATFORMLib
{
    public delegate void IMEvents_OnEventEventHandler(string bsChannelID, string bsEventName, string bsEventParam, object pEventObject);

    public class MPlaylistClass : MObject
    {
        private readonly List<MItem> _items = new List<MItem>();
        private readonly List<IMAudioTrack> _tracks = new List<IMAudioTrack> { new AudioTrack() };
        private readonly Stopwatch _clock = new Stopwatch();
        private double _offset;

        public event IMEvents_OnEventEventHandler OnEvent;

        private MItem Current { get; set; }

        public void PreviewEnable(string _bsDevice, int _bAudio, int _bVideo)
        {
        }

        public void PlaylistBackgroundSet(object _pSource, string _bsPath, string _bsParam, out MItem _ppItem)
        {
            _ppItem = new MItem(this, _bsPath);
        }

        /// <summary>
        /// An index of -1 appends; the index the item took comes back.
        /// </summary>
        public void PlaylistAdd(object _pSource, string _bsPath, string _bsParam, ref int _pnIndex, ref MItem _ppItem)
        {
            _ppItem = new MItem(this, _bsPath);
            if (_pnIndex < 0 || _pnIndex > _items.Count)
                _pnIndex = _items.Count;
            _items.Insert(_pnIndex, _ppItem);
        }

        public void PlaylistGetCount(out int _pnCount, out double _pdblLength)
        {
            _pnCount = _items.Count;
            _pdblLength = 0;
        }

        public void PlaylistRemoveByIndex(int _nIndex, int _nParam)
        {
            _items.RemoveAt(_nIndex);
        }

        public void FilePlayStart()
        {
            if (Current == null && _items.Count > 0)
                Current = _items[0];
            if (Current == null) return;
            _clock.Start();
            State = eMState.eMS_Running;
        }

        public void FilePlayPause(double _dblSeconds)
        {
            _offset += _clock.Elapsed.TotalSeconds;
            _clock.Reset();
            State = eMState.eMS_Paused;
        }

        public void FilePlayStop(double _dblSeconds)
        {
            _offset = 0;
            _clock.Reset();
            State = eMState.eMS_Stopped;
        }

        public void FilePosSet(double _dblPos, double _dblPreroll)
        {
            _offset = _dblPos;
            if (_clock.IsRunning) _clock.Restart();
        }

        public void FilePosGet(out double _pdblFilePos)
        {
            _pdblFilePos = _offset + _clock.Elapsed.TotalSeconds;
        }

        public void AudioTracksGetCount(out int _pnCount)
        {
            _pnCount = _tracks.Count;
        }

        public void AudioTrackGetByIndex(int _nIndex, out string _pbsName, out IMAudioTrack _ppTrack)
        {
            _ppTrack = _tracks[_nIndex];
            _pbsName = "Track " + _nIndex;
        }

        public override void ObjectClose()
        {
            FilePlayStop(0);
            _items.Clear();
            Current = null;
            base.ObjectClose();
        }

        internal void Start(MItem item)
        {
            Current = item;
            _offset = 0;
            _clock.Reset();
            FilePlayStart();
        }
    }

    public class MItem
    {
        private readonly MPlaylistClass _playlist;

        internal MItem(MPlaylistClass playlist, string path)
        {
            _playlist = playlist;
        }

        /// <summary>
        /// Plays this item on its playlist from the start.
        /// </summary>
        public void FilePlayStart()
        {
            _playlist.Start(this);
        }
    }

    public interface IMAudioTrack
    {
        /// <summary>
        /// A channel of -1 sets every channel.
        /// </summary>
        void TrackGainSet(int _nChannel, double _dblGain, double _dblParam);
    }

    internal class AudioTrack : IMAudioTrack
    {
        public void TrackGainSet(int _nChannel, double _dblGain, double _dblParam)
        {
        }
    }
}
