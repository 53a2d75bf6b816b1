/*
 * Exposes a single media frame: its audio and video properties and time, raw buffers given as
 * addresses with sizes, and extra data keyed by an int code. It can save itself to files and
 * produce new frames by clone, cut, convert and overlay. Derived frames come back through out
 * parameters as separate MFrame references.
 */
namespace MPLATFORMLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("4F366000-473F-4AD5-A5C2-428FE0C8E03E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMFrame
    {
        void FrameAVPropsGet(out M_AV_PROPS _pProps);
        void FrameAVPropsSet([In] ref M_AV_PROPS _pProps);
        void FrameTimeGet(out M_TIME _pTime);
        void FrameTimeSet([In] ref M_TIME _pTime);
        /// <summary>
        /// Both the size and the buffer address come back as out ints. The address is tagged
        /// LONG_PTR, so callers turn it into a pointer themselves before reading _pcbSize bytes.
        /// </summary>
        void FrameAudioGetBytes(out int _pcbSize, [ComAliasName("MPLATFORMLib.LONG_PTR")] out int _ppbAudio);
        void FrameVideoGetBytes(out int _pcbSize, [ComAliasName("MPLATFORMLib.LONG_PTR")] out int _ppbVideo);
        /// <summary>
        /// The bitmap handle comes back as an int under the same LONG_PTR alias, not as an IntPtr.
        /// </summary>
        void FrameVideoGetHbitmap([ComAliasName("MPLATFORMLib.LONG_PTR")] out int _pcpHBitmap);
        void FrameVideoSaveToFile([In, MarshalAs(UnmanagedType.BStr)] string _bsFileName);
        /// <summary>
        /// _bAppend is marshaled as a plain int, not a bool.
        /// </summary>
        void FrameAudioSaveToFile([In, MarshalAs(UnmanagedType.BStr)] string _bsFileName, [In] int _bAppend);
        /// <summary>
        /// Reads attached data by position, returning its code with its size and address.
        /// FrameDataGet looks data up by code instead.
        /// </summary>
        void FrameDataGetByIndex([In] int _nIndex, out int _pnDataFCC, out int _pcbANCData, [ComAliasName("MPLATFORMLib.LONG_PTR")] out int _ppbANCData);
        void FrameDataGet([In] int _nDataFCC, out int _pcbANCData, [ComAliasName("MPLATFORMLib.LONG_PTR")] out int _ppbANCData);
        /// <summary>
        /// The caller supplies the address and byte count of the data to attach under the given
        /// code.
        /// </summary>
        void FrameDataSet([In] int _nDataFCC, [In] int _cbANCData, [In, ComAliasName("MPLATFORMLib.LONG_PTR")] int _pbANCData);
        void FrameClone([MarshalAs(UnmanagedType.Interface)] out MFrame _ppCloneFrame, [In] eMFrameClone _eCloneType, [In] eMFCC _fccPixelFormat);
        /// <summary>
        /// The rectangle is passed by reference as tagRECT, along with a field number. The result
        /// comes back as a separate frame reference.
        /// </summary>
        void FrameCut([In] int _nField, [In] ref tagRECT _pRect, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrameRes);
        void FrameConvert([In] ref M_VID_PROPS _pVidPropsDest, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrameRes, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
        /// <summary>
        /// The overlay frame goes in as an interface pointer, together with a position, a double
        /// alpha and a parameter string.
        /// </summary>
        void FrameOverlay([In, MarshalAs(UnmanagedType.Interface)] MFrame _pFrameOver, [In] int _nPosX, [In] int _nPosY, [In] double _dblAlpha, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
        void FrameRelease();
    }
}
