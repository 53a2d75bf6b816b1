using System;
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

        public Interval(DateTime low, DateTime high) : this(low.Ticks, high.Ticks)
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

        /// <summary>
        /// A copy without the intervals that start where the given one starts: a showing is known
        /// by its start, as no two showings of a day start together.
        /// </summary>
        public IntervalTree Delete(Interval interval)
        {
            var copy = new IntervalTree();
            copy._intervals.AddRange(_intervals.Where(x => x.Low != interval.Low));
            return copy;
        }

        /// <summary>
        /// A copy with the showing that started at old's start moved to newInterval.
        /// </summary>
        public IntervalTree Update(Interval old, Interval newInterval)
        {
            IntervalTree copy = Delete(old);
            copy.Add(newInterval);
            return copy;
        }
    }
}
