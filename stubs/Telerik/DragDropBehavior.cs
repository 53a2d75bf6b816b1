/*
 * Stand-in for Telerik RadControls for WPF (ScheduleView): the drag-drop and snap behaviours that a
 * schedule view consults while appointments are dragged, the state handed to them, and the payload a
 * schedule view puts on the clipboard-style data object when its appointments are dragged out.
 * The default behaviour allows every drag, and Drop moves each dragged appointment into its
 * destination slot (and into the destination's appointments source); the default snap rounds a time
 * to the nearest slot boundary of the day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls.ScheduleView;

namespace Telerik.Windows.Controls
{
    public class DragDropState
    {
        /// <summary>The appointment under the mouse.</summary>
        public IOccurrence Appointment { get; set; }
        /// <summary>Everything being dragged, the appointment under the mouse included.</summary>
        public IEnumerable<IOccurrence> DraggedAppointments { get; set; }
        /// <summary>The new slots of the dragged appointments, in the same order.</summary>
        public IEnumerable<Slot> DestinationSlots { get; set; }
        public IEnumerable SourceAppointmentsSource { get; set; }
        public IEnumerable DestinationAppointmentsSource { get; set; }
    }

    public class ScheduleViewDragDropBehavior
    {
        public virtual bool CanStartDrag(DragDropState state)
        {
            return true;
        }

        public virtual bool CanDrop(DragDropState state)
        {
            return true;
        }

        public virtual bool CanStartResize(DragDropState state)
        {
            return true;
        }

        public virtual bool CanResize(DragDropState state)
        {
            return true;
        }

        /// <summary>Gives each dragged appointment the times of its destination slot and moves it
        /// from the source's appointments to the destination's.</summary>
        public virtual void Drop(DragDropState state)
        {
            var destination = state.DestinationAppointmentsSource as IList;
            var source = state.SourceAppointmentsSource as IList;
            var slots = state.DestinationSlots.ToList();
            var dragged = state.DraggedAppointments.OfType<IAppointment>().ToList();
            for (var i = 0; i < dragged.Count && i < slots.Count; i++)
            {
                var appointment = dragged[i];
                appointment.Start = slots[i].Start;
                appointment.End = slots[i].End;
                if (source != null && source != destination)
                {
                    source.Remove(appointment);
                }
                if (destination != null && !destination.Contains(appointment))
                {
                    destination.Add(appointment);
                }
            }
        }

        /// <summary>Turns dragged data into the occurrences it carries.</summary>
        public virtual IEnumerable<IOccurrence> ConvertDraggedData(object data)
        {
            var payload = data as ScheduleViewDragDropPayload;
            return payload != null ? payload.DraggedAppointments : data as IEnumerable<IOccurrence>;
        }
    }
}

namespace Telerik.Windows.Controls.ScheduleView
{
    public class SnapData
    {
        /// <summary>The length of one slot of the view; times snap to its multiples.</summary>
        public TimeSpan SlotDuration { get; set; }
    }

    public class DefaultSnapBehavior
    {
        /// <summary>Rounds the time to the nearest slot boundary, counted from midnight.</summary>
        public virtual DateTime SnapStart(SnapData snapData, DateTime timeToSnap)
        {
            var slot = snapData.SlotDuration.Ticks;
            if (slot <= 0)
            {
                return timeToSnap;
            }
            var sinceMidnight = timeToSnap.TimeOfDay.Ticks;
            var slots = (sinceMidnight + slot / 2) / slot;
            return timeToSnap.Date.AddTicks(slots * slot);
        }
    }

    /// <summary>What a schedule view puts on the drag data when its appointments are dragged out.</summary>
    public class ScheduleViewDragDropPayload
    {
        public static readonly string PayloadFormat = typeof(ScheduleViewDragDropPayload).FullName;

        public ScheduleViewDragDropPayload(IEnumerable sourceAppointmentsSource, IOccurrence draggedAppointment, IEnumerable<IOccurrence> draggedAppointments)
        {
            SourceAppointmentsSource = sourceAppointmentsSource;
            DraggedAppointment = draggedAppointment;
            DraggedAppointments = draggedAppointments;
        }

        public IEnumerable SourceAppointmentsSource { get; private set; }
        /// <summary>The appointment under the mouse.</summary>
        public IOccurrence DraggedAppointment { get; private set; }
        public IEnumerable<IOccurrence> DraggedAppointments { get; private set; }
    }
}
