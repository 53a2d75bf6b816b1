/*
 * Stand-in for Telerik RadControls for WPF (ScheduleView): the plain data types of a schedule, that is
 * date spans, occurrences, appointments, resources, slots and intervals, with the date arithmetic
 * the suite relies on (whether two spans intersect, a span's duration).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Telerik.Windows.Controls.ScheduleView
{
    /// <summary>A span of time from Start (included) to End (excluded).</summary>
    public interface IDateSpan
    {
        DateTime Start { get; }
        DateTime End { get; }
    }

    /// <summary>One showing on the calendar: what is dragged, dropped and listed.</summary>
    public interface IOccurrence : IDateSpan
    {
    }

    public interface IAppointment : IOccurrence
    {
        new DateTime Start { get; set; }
        new DateTime End { get; set; }
        string Subject { get; set; }
        bool IsAllDayEvent { get; set; }
        IList Resources { get; }
        IAppointment Copy();
        void CopyFrom(IAppointment other);
    }

    public interface IResource
    {
        string ResourceType { get; }
    }

    public static class DateSpanExtensions
    {
        /// <summary>True when the two spans share some time; spans that only touch do not.</summary>
        public static bool IntersectsWith(this IDateSpan span, IDateSpan other)
        {
            return span.Start < other.End && other.Start < span.End;
        }

        public static TimeSpan Duration(this IDateSpan span)
        {
            return span.End - span.Start;
        }
    }

    /// <summary>
    /// An appointment whose values live in fields reached through Storage; derived classes keep
    /// their own values the same way and raise PropertyChanged through OnPropertyChanged.
    /// </summary>
    public class Appointment : IAppointment, INotifyPropertyChanged
    {
        private string _subject;
        private DateTime _start;
        private DateTime _end;
        private bool _isAllDayEvent;
        private string _uniqueId = Guid.NewGuid().ToString();
        private readonly List<IResource> _resources = new List<IResource>();

        public event PropertyChangedEventHandler PropertyChanged;

        public string UniqueId
        {
            get { return Storage<Appointment>()._uniqueId; }
            set { SetValue(ref Storage<Appointment>()._uniqueId, value, "UniqueId"); }
        }

        public string Subject
        {
            get { return Storage<Appointment>()._subject; }
            set { SetValue(ref Storage<Appointment>()._subject, value, "Subject"); }
        }

        public virtual DateTime Start
        {
            get { return Storage<Appointment>()._start; }
            set { SetValue(ref Storage<Appointment>()._start, value, "Start"); }
        }

        public virtual DateTime End
        {
            get { return Storage<Appointment>()._end; }
            set { SetValue(ref Storage<Appointment>()._end, value, "End"); }
        }

        public bool IsAllDayEvent
        {
            get { return Storage<Appointment>()._isAllDayEvent; }
            set { SetValue(ref Storage<Appointment>()._isAllDayEvent, value, "IsAllDayEvent"); }
        }

        public IList Resources
        {
            get { return Storage<Appointment>()._resources; }
        }

        /// <summary>The object that holds this appointment's values: the appointment itself.</summary>
        protected T Storage<T>() where T : Appointment
        {
            return (T)this;
        }

        public virtual IAppointment Copy()
        {
            var copy = new Appointment();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>Takes the other appointment's subject, times, all-day flag and resources; the
        /// UniqueId stays this appointment's own.</summary>
        public virtual void CopyFrom(IAppointment other)
        {
            Subject = other.Subject;
            IsAllDayEvent = other.IsAllDayEvent;
            Start = other.Start;
            End = other.End;
            _resources.Clear();
            foreach (IResource resource in other.Resources)
            {
                _resources.Add(resource);
            }
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void SetValue<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            OnPropertyChanged(propertyName);
        }
    }

    /// <summary>A span of the calendar, optionally bound to resources.</summary>
    public class Slot : IDateSpan
    {
        private readonly List<IResource> _resources = new List<IResource>();

        public Slot(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }

        public IList Resources
        {
            get { return _resources; }
        }
    }

    /// <summary>A calendar step of hours, days, weeks and months.</summary>
    public struct DateTimeInterval
    {
        public DateTimeInterval(int hours, int days, int months, int weeks)
            : this()
        {
            Hours = hours;
            Days = days;
            Months = months;
            Weeks = weeks;
        }

        public int Hours { get; private set; }
        public int Days { get; private set; }
        public int Months { get; private set; }
        public int Weeks { get; private set; }
    }
}
