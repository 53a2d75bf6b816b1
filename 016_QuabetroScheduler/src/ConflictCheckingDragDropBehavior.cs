/*
 * Restricts ScheduleView drag and drop so that appointments cannot be dropped onto time taken by
 * other appointments that share resources, or outside their content's license dates. A drop is
 * refused when any appointment not being dragged overlaps a destination slot in time and holds
 * every resource of the type named by ImportantResourceTypeName that the slot holds. A drop is
 * also refused when a dragged schedule's content has license dates that do not cover a slot's
 * start. A local content list is loaded at construction and kept current through ContentEdited
 * events, and CanDrop checks each dragged appointment's schedule against it. Dragging allows
 * exactly one appointment, and resizing never starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
    public class ConflictCheckingDragDropBehavior : ScheduleViewDragDropBehavior
    {
        /// <summary>
        /// The constructor assigns both controllers from the service locator, so CanDrop can use
        /// them as soon as the behavior exists.
        /// </summary>
        [Import] private IScheduleController _scheduleController;
        [Import] private IContentController _contentController;
        /// <summary>
        /// Content cache that CanDrop searches by ContentId; edits find their entries by that ID.
        /// </summary>
        private readonly List<IContent> _contents = new List<IContent>();
        /// <summary>
        /// The setter trims, so " Room " matches resources typed "Room"; setting null fails in
        /// Trim.
        /// </summary>
        private string _importantResourceTypeName; 

        public ConflictCheckingDragDropBehavior()
        {
            _scheduleController = ServiceLocator.Current.GetInstance<IScheduleController>();
            _contentController = ServiceLocator.Current.GetInstance<IContentController>();
            _contentController.ContentEdited += HandleContentEdited;
            _contentController.GetAllContent().ForEach(c => _contents.Add(c));
        }

        /// <summary>
        /// Remove drops every cached entry with the edited ContentId, and Modify does the same and
        /// then adds the new copy, so duplicates collapse to one; any other edit type throws.
        /// </summary>
        private void HandleContentEdited(object sender, ContentEditedEventArgs e)
        {
            switch (e.EditType)
            {
                case EditType.Add:
                    _contents.Add(e.Content);
                    break;
                case EditType.Remove:
                    _contents.RemoveAll(c => e.Content.ContentId == c.ContentId);
                    break;
                case EditType.Modify:
                    _contents.RemoveAll(c => e.Content.ContentId == c.ContentId);
                    _contents.Add(e.Content);
                    break;
                default:
                    throw new Exception("Unable to handle content edited event within ConflictCheckingDragDropBehavior.");
            }
        }

        public string ImportantResourceTypeName
        {
            get { return _importantResourceTypeName; }
            set { _importantResourceTypeName = value.Trim(); }
        }

        public override bool CanDrop(DragDropState state)
        {
            // True when some appointment that is not being dragged overlaps any destination slot;
            // for example, a 10:00–11:00 booking in Room 1 blocks a Room 1 slot from 10:30 to
            // 11:30.
            var areAppointmentsConflicting =
                !state.DestinationAppointmentsSource.OfType<IAppointment>()
                     .Where(a => !state.DraggedAppointments.Contains(a))
                     .All(
                         a => state.DestinationSlots.All(s => !AreOverlapping(a, s))
                     );

            if (areAppointmentsConflicting)
            {
                return false;
            }
            var isWithinLicenseRange = true;
            // Throws whenever the cache is empty, before any dragged appointment is looked at.
            if (!_contents.Any()) throw new Exception("How do we have a scheduled item, but no content??");

            state.DraggedAppointments.OfType<IAppointment>().ForEach(a =>
            {
                int scheduleId;
                // Appointments whose UniqueId is not an integer are skipped and get no license
                // check.
                if (!int.TryParse((a as Appointment).UniqueId, out scheduleId)) return;
                var schedule = _scheduleController.GetSchedule(scheduleId);
                var matchingContents = _contents.Where(c => c.ContentId == schedule.ContentId);
                // A schedule whose content ID is not in the cache aborts the drop with an
                // exception rather than returning false.
                if (!matchingContents.Any()) throw new Exception(string.Format("Cannot find matching content ID in pool (ID = {0})",schedule.ContentId));
                matchingContents.ForEach(m => state.DestinationSlots.ForEach(slot =>
                {
                    // Content missing either license date sets no limit for this slot.
                    if (!m.GaltetecLicenseStart.HasValue || !m.GaltetecLicenseEnd.HasValue) return;
                    var x = slot.Start;
                    // The end date counts as a whole day: with an end at midnight on 5 March, a
                    // slot starting 5 March 23:30 passes and one starting 6 March 00:00 fails.
                    if (x < m.GaltetecLicenseStart.Value || x >= m.GaltetecLicenseEnd.Value.AddDays(1)) isWithinLicenseRange = false;
                }));
            });

            // A single failing slot refuses the whole drop.
            return isWithinLicenseRange;
        }

        public override bool CanResize(DragDropState state)
        {
            // Leaves out the appointment being resized, so it does not conflict with its own old
            // position.
            return state.DestinationAppointmentsSource.OfType<IAppointment>().Where(a => a != state.Appointment)
                .All(
                    a => state.DestinationSlots.All(s => !AreOverlapping(a, s))
                );
        }

        public override bool CanStartDrag(DragDropState state)
        {
            return state.DraggedAppointments.Count() == 1;
        }

        public override bool CanStartResize(DragDropState state)
        {
            // Resizing is disabled, so this returns false for every state.
            return false;
        }

        public override void Drop(DragDropState state)
        {
            // Drops of several appointments, or onto several slots, are ignored without calling
            // the base drop.
            if (state.DraggedAppointments.Count() > 1) return;
            if (state.DestinationSlots.Count() > 1) return;
            base.Drop(state);
        }

        /// <summary>
        /// True when every distinct resource of the given type in first also appears in other; if
        /// first has none of that type, 0 equals 0 and the result is true.
        /// </summary>
        private static bool AreIntersected(IEnumerable<IResource> first, IEnumerable<IResource> other, string importantResourceTypeName)
        {
            var distinctLocalResources =
                first.Where(r => r.ResourceType == importantResourceTypeName).Distinct();
            var distinctOtherResources =
                other.Where(r => r.ResourceType == importantResourceTypeName).Distinct();
            return
                distinctLocalResources.Where(r => distinctOtherResources.Contains(r)).Count() ==
                distinctLocalResources.Count();
        }

        private bool AreOverlapping(IAppointment appointment, Slot slot)
        {
            // Because of AreIntersected, an appointment with no resource of the important type
            // conflicts with any slot it overlaps in time.
            return appointment.IntersectsWith(slot) &&
                   AreIntersected(appointment.Resources.OfType<IResource>(),
                       slot.Resources.OfType<IResource>(),
                       ImportantResourceTypeName);
        }

        public override IEnumerable<IOccurrence> ConvertDraggedData(object data)
        {
            // Expects a DataObject holding an "Appointments" entry; if that entry is not an
            // IList<IOccurrence>, the result is null.
            return ((DataObject) data).GetData("Appointments") as IList<IOccurrence>;
        }
    }
}
