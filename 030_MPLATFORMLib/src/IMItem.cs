/*
 * Extends the file interface with item features: item type, start times with a start type, play
 * time, a stored command with its parameter and target object, access to an inner object, and
 * running the command against a source object. COM interop builds a derived interface's vtable
 * only from its own declarations. For that reason every IMFile method is redeclared first in the
 * same order, and the item methods follow them. These redeclarations hide the IMFile members, so
 * calls made through an IMItem reference use these slots.
 */
namespace MPLATFORMLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Its GUID differs from IMFile's, so a cast to IMItem makes its own QueryInterface call on the
    /// underlying object.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4F366172-473F-4AD5-A5C2-428FE0C8E03E"), ComImport]
    public interface IMItem : IMFile
    {
        /// <summary>
        /// Each redeclared method must keep the signature and order of its IMFile counterpart.
        /// Dropping or reordering one shifts every later item method into the wrong vtable slot.
        /// </summary>
        void FileNameSet([In, MarshalAs(UnmanagedType.BStr)] string _bsFile, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
        void FileNameGet([MarshalAs(UnmanagedType.BStr)] out string _pbsFile);
        void FileInOutSet([In] double _dblIn, [In] double _dblOut);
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
        void FileInOutSetTC([In] ref M_TIMECODE _pTCIn, [In] ref M_TIMECODE _pTCOut);
        void FileInOutGetTC(out M_TIMECODE _pTCIn, out M_TIMECODE _pTCOut, out int _pbOutSpecified);
        void FilePosSetTC([In] ref M_TIMECODE _pTC);
        void FilePosGetTC(out M_TIMECODE _pTC);
        void FileFrameGetByTC([In] ref M_TIMECODE _pTC, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame);
        /// <summary>
        /// The item-specific methods begin here, after the redeclared file methods.
        /// </summary>
        void ItemTypeGet(out eMItemType _peType);
        void ItemStartTimeSet([In] ref M_DATETIME _pStartTime, [In] eMStartType _eStartType);
        void ItemTimesGet(out M_DATETIME _pStartTime, out M_DATETIME _pStopTime, out eMStartType _peStartType);
        void ItemPlayTimeGet(out double _pdblPlayTime);
        /// <summary>
        /// The target is any COM object passed as IUnknown, and the command and parameter are BSTR
        /// strings.
        /// </summary>
        void ItemCommandSet([In, MarshalAs(UnmanagedType.BStr)] string _bsCommand, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam, [In, MarshalAs(UnmanagedType.IUnknown)] object _pTargetObject);
        /// <summary>
        /// Returns the three values that ItemCommandSet takes, as out parameters.
        /// </summary>
        void ItemCommandGet([MarshalAs(UnmanagedType.BStr)] out string _pbsCommand, [MarshalAs(UnmanagedType.BStr)] out string _pbsParam, [MarshalAs(UnmanagedType.IUnknown)] out object _ppTargetObject);
        /// <summary>
        /// The inner object comes back untyped as IUnknown, so callers cast it to the interface
        /// they expect.
        /// </summary>
        void ItemInnerGet([MarshalAs(UnmanagedType.IUnknown)] out object _ppInnerObject);
        /// <summary>
        /// The source object is passed as a plain IUnknown as well.
        /// </summary>
        void ItemCommandExecute([In, MarshalAs(UnmanagedType.IUnknown)] object _pSourceObject);
    }
}
