using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published when a drive (e.g. a USB stick) is inserted or removed
    /// </summary>
    [Export]
    public class DriveNotificationEvent : CompositePresentationEvent<DriveNotificationEventArgs>
    {
    }

    public enum DeviceEvent
    {
        Inserted,
        Removed
    }

    public class DriveNotificationEventArgs
    {
        public DriveNotificationEventArgs(string drive, DeviceEvent deviceEvent)
        {
            Drive = drive;
            DeviceEvent = deviceEvent;
        }

        public string Drive { get; private set; }

        public DeviceEvent DeviceEvent { get; private set; }
    }
}
