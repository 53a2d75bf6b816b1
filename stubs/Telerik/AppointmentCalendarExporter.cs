/*
 * Stand-in for Telerik RadControls for WPF (ScheduleView iCalendar export): writes appointments as an
 * iCalendar (RFC 5545) calendar, one VEVENT per appointment with its id, subject, start and end in
 * local time, text escaped and long lines folded as the format requires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Telerik.Windows.Controls.ScheduleView.ICalendar
{
    public class AppointmentCalendarExporter
    {
        private const string TimeFormat = "yyyyMMdd'T'HHmmss";

        public void Export(IEnumerable<IAppointment> appointments, TextWriter writer)
        {
            var stamp = DateTime.UtcNow.ToString(TimeFormat) + "Z";
            WriteLine(writer, "BEGIN:VCALENDAR");
            WriteLine(writer, "VERSION:2.0");
            WriteLine(writer, "PRODID:-//Telerik stand-in//AppointmentCalendarExporter//EN");
            foreach (var appointment in appointments)
            {
                var withId = appointment as Appointment;
                WriteLine(writer, "BEGIN:VEVENT");
                WriteLine(writer, "UID:" + Escape(withId != null ? withId.UniqueId : Guid.NewGuid().ToString()));
                WriteLine(writer, "DTSTAMP:" + stamp);
                WriteLine(writer, "DTSTART:" + appointment.Start.ToString(TimeFormat));
                WriteLine(writer, "DTEND:" + appointment.End.ToString(TimeFormat));
                WriteLine(writer, "SUMMARY:" + Escape(appointment.Subject ?? string.Empty));
                WriteLine(writer, "END:VEVENT");
            }
            WriteLine(writer, "END:VCALENDAR");
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        /// <summary>Writes one content line ended by CRLF, folded so no line exceeds 75 UTF-8 octets.</summary>
        private static void WriteLine(TextWriter writer, string line)
        {
            var folded = new StringBuilder();
            var octets = 0;
            for (var i = 0; i < line.Length; i++)
            {
                var length = char.IsSurrogatePair(line, i) ? 2 : 1;
                var character = line.Substring(i, length);
                var size = Encoding.UTF8.GetByteCount(character);
                if (octets + size > 75)
                {
                    folded.Append("\r\n ");
                    octets = 1;
                }
                folded.Append(character);
                octets += size;
                i += length - 1;
            }
            writer.Write(folded.Append("\r\n").ToString());
        }
    }
}
