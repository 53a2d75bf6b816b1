/*
 * Creates frames from several sources: an existing frame, a size with a property string, a memory
 * block with video props, an image file, an HBITMAP handle or a surface object. Each method hands
 * back the new frame through an MFrame out parameter. Most of them take a trailing BSTR parameter
 * string.
 */
namespace MPLATFORMLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("4F365000-473F-4AD5-A5C2-428FE0C8E03E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMFrames
    {
        /// <summary>
        /// Despite its _pp prefix, the first argument is an [In] frame reference; only the second
        /// is an out parameter.
        /// </summary>
        void FramesMakeLocal([In, MarshalAs(UnmanagedType.Interface)] MFrame _ppFrame, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrameLocal);
        void FramesCreate([In] int _cbVideoSize, [In, MarshalAs(UnmanagedType.BStr)] string _bsProps, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame);
        /// <summary>
        /// The memory block address is passed as an int tagged LONG_PTR, alongside an M_VID_PROPS
        /// struct passed by reference.
        /// </summary>
        void FramesCreateFromMem([In] ref M_VID_PROPS _pVidProps, [In, ComAliasName("MPLATFORMLib.LONG_PTR")] int _pbVideo, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
        void FramesCreateFromFile([In, MarshalAs(UnmanagedType.BStr)] string _bsFileName, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
        /// <summary>
        /// The bitmap handle is likewise passed as an int tagged LONG_PTR.
        /// </summary>
        void FramesCreateFromHBITMAP([In, ComAliasName("MPLATFORMLib.LONG_PTR")] int _hBitmap, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
        /// <summary>
        /// The surface is marshaled as a plain IUnknown, so its managed type is object and no
        /// interface check happens on the managed side.
        /// </summary>
        void FramesCreateFromSurface([In, MarshalAs(UnmanagedType.IUnknown)] object _pSurface, [MarshalAs(UnmanagedType.Interface)] out MFrame _ppFrame, [In, MarshalAs(UnmanagedType.BStr)] string _bsParam);
    }
}
