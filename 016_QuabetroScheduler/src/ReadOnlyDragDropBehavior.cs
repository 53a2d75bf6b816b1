/*
 * ScheduleView drag-drop behaviour that refuses every drag, drop, resize and resize start, so
 * appointments in a view using it cannot be moved or resized with the mouse.
 */
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace Quabetro.Scheduler
{
    internal class ReadOnlyDragDropBehavior : ScheduleViewDragDropBehavior
    {
        public override bool CanDrop(DragDropState state)
        {
            return false;
        }

        public override bool CanResize(DragDropState state)
        {
            return false;
        }

        public override bool CanStartDrag(DragDropState state)
        {
            return false;
        }

        public override bool CanStartResize(DragDropState state)
        {
            return false;
        }
    }
}
