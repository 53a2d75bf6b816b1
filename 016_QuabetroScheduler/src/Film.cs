/*
 * Appointment subclass that adds an IContent and a duration in seconds. Both are read and written
 * through the object returned by Storage<Film>(), and each raises change notification. Its end
 * time is derived from Start plus the content's duration. Copy and CopyFrom carry both extra
 * fields along with the base appointment data.
 */
using System;
using Quabetro.Model.Contracts;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
    public class Film : Appointment
    {
        private IContent _content;
        private int _durationInSeconds;
        public DateTime _start;

        public IContent Content
        {
            get { return Storage<Film>()._content; }
            set
            {
                var storage = Storage<Film>();
                if (storage._content == value) return;
                storage._content = value;
                OnPropertyChanged(() => Content);
            }
        }

        public int ContentId {
            // Requires Content to be set; otherwise the read fails.
            get { return Storage<Film>().Content.ContentId; }
        }

        public override DateTime End
        {
            // For example, a start of 20:00 with content lasting 5400 seconds ends at 21:30; the
            // setter stores into the base, but this getter does not read it back.
            get { return Start.AddSeconds(Content.DurationInSeconds); }
            set { base.End = value; }
        }

        public int DurationInSeconds
        {
            get { return Storage<Film>()._durationInSeconds; }
            set
            {
                var storage = Storage<Film>();
                if (storage._durationInSeconds == value) return;
                storage._durationInSeconds = value;
                OnPropertyChanged(() => DurationInSeconds);
            }
        }

        public override IAppointment Copy()
        {
            var appointment = new Film();
            appointment.CopyFrom(this);
            return appointment;
        }

        public override void CopyFrom(IAppointment other)
        {
            var film = other as Film;
            // A source that is not a Film copies only the base appointment fields.
            if (film != null)
            {
                Content = film.Content;
                DurationInSeconds = film.DurationInSeconds;
            }
            base.CopyFrom(other);
        }
    }
}
