/*
 * Declares a COM interface that the runtime binds to an unmanaged object by its Guid, with
 * TypeIdentifier marking it for type equivalence. Each call goes out through its DispId, strings
 * cross as BSTR, and AVPrope crosses as an interface pointer. Methods carry no managed body
 * because the runtime supplies the calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CAVEditLib
{
    // Interface ICAVConverter
    [ComImport, Guid("59C19DEF-02ED-44CD-BFD8-2FD09DBDC9F9"), TypeIdentifier]
    public interface ICAVConverter
    {
        /// <summary>
        /// PreserveSig on this method and the next keeps the native signature as declared, so the
        /// bool is returned directly; the other members lack it, so a failing HRESULT from them
        /// surfaces as a managed exception.
        /// </summary>
        [DispId(201), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool AVLibLoaded();

        [DispId(202), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool LoadAVLib([ In, MarshalAs(UnmanagedType.BStr)] string APath);
        [DispId(203), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UnloadAVLib();
        [DispId(210), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearTasks();
        /// <summary>
        /// Getter and setter share DispId 217, as LogPath and TasksCount share theirs, so each pair
        /// reads and writes one dispatch property.
        /// </summary>
        [DispId(217)] CAVPrope AVPrope
        {
            [DispId(217)] [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [DispId(217)] [param: In, MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            set;
        }
        /// <summary>
        /// The seed string is passed first and the key string second, both as BSTR.
        /// </summary>
        [DispId(206), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetLicenseKey([ In, MarshalAs(UnmanagedType.BStr)] string ASeed, [ In, MarshalAs(UnmanagedType.BStr)] string ALiscenseKey);
        [DispId(232)] string LogPath
        {
            [DispId(232)] [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [DispId(232)] [param: In, MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            set;
        }
        [DispId(208)] int TasksCount
        {
            [DispId(208), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [DispId(208)] [param: In]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            set;
        }
    }
}
