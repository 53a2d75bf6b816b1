namespace MLGRABBERLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The grabber coclass's interface: its default interface IMLGrabber (same Guid) and the
    /// source events, created as CoMLGrabberClass.
    /// </summary>
    [ComImport, Guid("02E7B205-5E8B-492D-BF23-E9877F8CF6F2"), CoClass(typeof(CoMLGrabberClass))]
    public interface CoMLGrabber : IMLGrabber, IMLGrabberEvents_Event
    {
    }

    /// <summary>
    /// The managed event view of IMLGrabberEvents.
    /// </summary>
    [ComVisible(false)]
    public interface IMLGrabberEvents_Event
    {
        event IMLGrabberEvents_OnSampleDataEventHandler OnSampleData;
    }
}
