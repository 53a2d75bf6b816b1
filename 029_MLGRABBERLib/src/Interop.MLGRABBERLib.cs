/*
 * Declares the COM interop surface for a grabber component: a creatable coclass, its
 * IUnknown-based interface, a dispatch event interface, a matching delegate, a picture-properties
 * struct and a sink that turns event calls into delegate calls. Managed callers create
 * CoMLGrabberClass and call its extern methods, which the runtime forwards to the native object.
 * Subscribing to OnSampleData goes through the runtime's COM event support, and incoming
 * OnSampleData dispatch calls reach handlers through IMLGrabberEvents_SinkHelper.
 */
namespace MLGRABBERLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComSourceInterfaces names IMLGrabberEvents as the outgoing interface, which lets the runtime
    /// connect the OnSampleData event below to the native object's events.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("MLGRABBERLib.IMLGrabberEvents\0\0"), Guid("498275FC-4B15-4D07-9BF5-B9B464CEA339"), ClassInterface(ClassInterfaceType.None)]
    public class CoMLGrabberClass : IMLGrabber, CoMLGrabber, IMLGrabberEvents_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void SetCallback([In, MarshalAs(UnmanagedType.IUnknown)] object _pCallback);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ResetCallback();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetVideoProps(out tagPicProps _pPicProps);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void CaptureVideoFrame(out int _phBitmap, [In] int _nFields);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetAudioProps(out int _pnChannels, out int _pnSampleRate, out int _pnBits);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void GetLastFrameTime(out long _prtTime, out int _pnMediaTime);
        /// <summary>
        /// The add and remove accessors have no managed body; the runtime supplies them from the
        /// source interface declared on the class.
        /// </summary>
        public virtual extern event IMLGrabberEvents_OnSampleDataEventHandler OnSampleData;
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("02E7B215-5E8B-492D-BF23-E9877F8CF6F2"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IMLGrabberEvents
    {
        /// <summary>
        /// DispId 1 is how the native side invokes this method through IDispatch, so it must match
        /// the event interface's dispatch ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void OnSampleData([In] double dblTime, [In] int lMediaTime, [In] int nFlags, [In] int cbSampleData, [In] int pbSampleData);
    }

    [ComVisible(false)]
    public delegate void IMLGrabberEvents_OnSampleDataEventHandler([In] double dblTime, [In] int lMediaTime, [In] int nFlags, [In] int cbSampleData, [In] int pbSampleData);

    /// <summary>
    /// The native object is called through this interface's vtable, so the methods must stay in
    /// this order with these signatures.
    /// </summary>
    [ComImport, Guid("02E7B205-5E8B-492D-BF23-E9877F8CF6F2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMLGrabber
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.IUnknown)] object _pCallback);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetCallback();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetVideoProps(out tagPicProps _pPicProps);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CaptureVideoFrame(out int _phBitmap, [In] int _nFields);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetAudioProps(out int _pnChannels, out int _pnSampleRate, out int _pnBits);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLastFrameTime(out long _prtTime, out int _pnMediaTime);
    }

    /// <summary>
    /// Sequential layout with Pack 4 and this field order must match the native struct that
    /// GetVideoProps fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagPicProps
    {
        public uint fccType;
        public uint nWidth;
        public int nHeight;
        public uint nRowWidth;
    }

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class IMLGrabberEvents_SinkHelper : IMLGrabberEvents
    {
        // Fields
        public IMLGrabberEvents_OnSampleDataEventHandler m_OnSampleDataDelegate;
        /// <summary>
        /// Starts at zero here; nothing in this class reads it or sets it again.
        /// </summary>
        public int m_dwCookie;

        // Methods
        public void OnSampleData(double dblTime, int lMediaTime, int nFlags, int cbSampleData, int pbSampleData)
        {
            // An event arriving with no handler attached is dropped instead of raising a
            // NullReferenceException.
            if (this.m_OnSampleDataDelegate != null)
            {
                this.m_OnSampleDataDelegate(dblTime, lMediaTime, nFlags, cbSampleData, pbSampleData);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create sinks.
        /// </summary>
        internal IMLGrabberEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnSampleDataDelegate = null;
        }
    }
}
