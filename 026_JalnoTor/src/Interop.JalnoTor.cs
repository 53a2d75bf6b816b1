/*
 * Declares interop types: a sink class that forwards OnEvent calls to a delegate when one is set,
 * a flag enumeration, and a property structure whose nFlags field holds values of that
 * enumeration.
 */
namespace JalnoTor
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using MGPLAYOUTLib;

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class IMGEvents_SinkHelper : IMGEvents
    {
        public IMGEvents_OnEventEventHandler m_OnEventDelegate;
        public int m_dwCookie;

        public void OnEvent(int a, int b, int c, int d)
        {
            // When no delegate is assigned, the event is dropped silently, so no handler runs
            // until m_OnEventDelegate is set.
            if (this.m_OnEventDelegate != null)
            {
                this.m_OnEventDelegate(a, b, c, d);
                return;
            }
        }

        internal IMGEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnEventDelegate = null;
        }
    }

    public enum ASF_FLAGS
    {
        eAF_None = 0,
        eAF_Timecode = 1,
        eAF_AllKeyFrame = 2
    }

    /// <summary>
    /// Fields are laid out in declaration order with 8-byte packing, so reordering them changes the
    /// native layout; each string field is marshalled as a BSTR.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct ASF_PROPS
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string bsASFProfile;
        [MarshalAs(UnmanagedType.BStr)]
        public string bsVideoCodecName;
        public int nWidth;
        public int nHeight;
        public double dblFPS;
        public int nBitrate;
        [MarshalAs(UnmanagedType.BStr)]
        public string bsAudioCodecName;
        [MarshalAs(UnmanagedType.BStr)]
        public string bsAudioFormat;
        public eASFInterlace eInterlaceType;
        public int nAspectRatio;
        public JalnoTor.ASF_FLAGS nFlags;
    }
}
