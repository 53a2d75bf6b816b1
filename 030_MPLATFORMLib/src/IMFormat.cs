/*
 * Lets a caller enumerate, read and choose video and audio formats for a given eMFormatType. There
 * is one set of count, by-index, set and get methods for each media kind. Enumeration pairs the
 * count with the by-index call.
 */
namespace MPLATFORMLib
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("4F366105-473F-4AD5-A5C2-428FE0C8E03E")]
    public interface IMFormat
    {
        void FormatVideoGetCount([In] eMFormatType _eFormatType, out int _pnCount);
        void FormatVideoGetByIndex([In] eMFormatType _eFormatType, [In] int _nIndex, out M_VID_PROPS _pVidProps, [MarshalAs(UnmanagedType.BStr)] out string _pbsName);
        /// <summary>
        /// The props struct goes in by reference and is marked [In], so it is not written back.
        /// </summary>
        void FormatVideoSet([In] eMFormatType _eFormatType, [In] ref M_VID_PROPS _pVidProps);
        /// <summary>
        /// Besides the props, the current format's index and name come back as separate out values.
        /// </summary>
        void FormatVideoGet([In] eMFormatType _eFormatType, out M_VID_PROPS _pVidProps, out int _pnIndex, [MarshalAs(UnmanagedType.BStr)] out string _pbsName);
        void FormatAudioGetCount([In] eMFormatType _eFormatType, out int _pnCount);
        void FormatAudioGetByIndex([In] eMFormatType _eFormatType, [In] int _nIndex, out M_AUD_PROPS _pAudProps, [MarshalAs(UnmanagedType.BStr)] out string _pbsName);
        void FormatAudioSet([In] eMFormatType _eFormatType, [In] ref M_AUD_PROPS _pAudProps);
        void FormatAudioGet([In] eMFormatType _eFormatType, out M_AUD_PROPS _pAudProps, out int _pnIndex, [MarshalAs(UnmanagedType.BStr)] out string _pbsName);
    }
}
