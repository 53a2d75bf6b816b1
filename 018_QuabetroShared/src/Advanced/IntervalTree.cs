using System.Collections.Generic;
using System.Linq;

namespace Quabetro.Shared.Advanced
{
    /// <summary>
    /// A span of time in ticks, from Low up to (not including) High, so that one showing may start
    /// the moment the one before it ends. Tag carries what the span belongs to.
    /// </summary>
    public class Interval
    {
        public Interval(long low, long high) : this(low, high, null)
        {
        }

        public Interval(long low, long high, object tag)
        {
            Low = low;
            High = high;
            Tag = tag;
        }

        public long Low { get; private set; }
        public long High { get; private set; }
        public object Tag { get; private set; }

        public bool Overlaps(Interval other)
        {
            return Low < other.High && other.Low < High;
        }
    }

    /// <summary>
    /// The intervals added so far, asked which of them a given interval overlaps.
    /// </summary>
    public class IntervalTree
    {
        private readonly List<Interval> _intervals = new List<Interval>();

        public void Add(Interval interval)
        {
            _intervals.Add(interval);
        }

        public bool HasOverlap(Interval interval)
        {
            return _intervals.Any(interval.Overlaps);
        }

        /// <summary>
        /// The overlapped intervals, earliest first.
        /// </summary>
        public IEnumerable<Interval> GetOverlaps(Interval interval)
        {
            return _intervals.Where(interval.Overlaps).OrderBy(x => x.Low).ToArray();
        }
    }
}
