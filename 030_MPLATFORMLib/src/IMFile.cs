/*
 * Declares the native COM interface for a file source: opening by name with a parameter string, in
 * and out points, position, play, pause and stop, state, rate and frame grabs. Seconds-based
 * methods are paired with M_TIMECODE variants. Calls go through IUnknown vtable slots in
 * declaration order, and a failing HRESULT surfaces as an exception because no method preserves
 * its signature.
 */
namespace MPLATFORMLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The runtime queries for this GUID when a COM object is cast to this interface, so the GUID
    /// and the IUnknown layout must match the native definition exactly.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4F366170-473F-4AD5-A5C2-428FE0C8E03E")]
    public interface IMFile
    {
        void FileNameSet([In, MarshalAs(UnmanagedType.BStr)] string _bsFile, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
        void FileNameGet([MarshalAs(UnmanagedType.BStr)] out string _pbsFile);
        void FileInOutSet([In] double _dblIn, [In] double _dblOut);
        /// <summary>
        /// The duration comes back in the same call as the in and out points.
        /// </summary>
        void FileInOutGet(out double _pdblIn, out double _pdblOut, out double _pdblDuration);
        void FilePosSet([In] double _dblPos, [In] double _dblPreroll);
        void FilePosGet(out double _pdblFilePos);
        void FilePlayStart();
        void FilePlayPause([In] double _dblSeconds);
        void FilePlayStop([In] double _dblSeconds);
        void FileStateGet(out eMState _peState, out double _pdblTimeRemain);
        void FileRateSet([In] double _dblRate);
        void FileRateGet(out double _pdblRate);
        void FileFrameGet([In] double _dblPos, [In] double _dblPreroll, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame);
        /// <summary>
        /// Both timecodes are passed by reference and marked [In], so they go to native code
        /// without being copied back.
        /// </summary>
        void FileInOutSetTC([In] ref M_TIMECODE _pTCIn, [In] ref M_TIMECODE _pTCOut);
        /// <summary>
        /// The third out value is an int, not a bool, so callers compare it with zero.
        /// </summary>
        void FileInOutGetTC(out M_TIMECODE _pTCIn, out M_TIMECODE _pTCOut, out int _pbOutSpecified);
        void FilePosSetTC([In] ref M_TIMECODE _pTC);
        void FilePosGetTC(out M_TIMECODE _pTC);
        void FileFrameGetByTC([In] ref M_TIMECODE _pTC, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame);
    }
}
