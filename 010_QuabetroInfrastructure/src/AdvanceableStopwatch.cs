using System;
using System.Diagnostics;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// A stopwatch whose elapsed time can be moved, e.g. when playback seeks
    /// </summary>
    public class AdvanceableStopwatch
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private TimeSpan _offset;

        public TimeSpan Elapsed
        {
            get { return _stopwatch.Elapsed + _offset; }
        }

        public void Start()
        {
            _stopwatch.Start();
        }

        public void Stop()
        {
            _stopwatch.Stop();
        }

        public void Reset()
        {
            _stopwatch.Reset();
            _offset = TimeSpan.Zero;
        }

        public void Restart()
        {
            Reset();
            Start();
        }

        /// <summary>
        /// Moves the elapsed time forward by the time span
        /// </summary>
        public void Advance(TimeSpan timeSpan)
        {
            _offset += timeSpan;
        }

        /// <summary>
        /// Sets the elapsed time to the time span
        /// </summary>
        public void SetCurrent(TimeSpan timeSpan)
        {
            _offset = timeSpan - _stopwatch.Elapsed;
        }
    }
}
