/*
 * Declares the managed enums and fixed-layout structs used to exchange video, audio, timecode and
 * frame data with native MPLATFORMLib code; each struct uses sequential layout and an explicit
 * pack so its fields sit at the byte offsets native code expects. Composite structs nest the
 * smaller ones: M_AV_PROPS holds M_VID_PROPS, M_AUD_PROPS and M_ANC_DATA, which in turn holds two
 * M_AUDIO_LOUDNESS blocks, and M_TIME wraps M_TIMECODE. Several enums are bit combinations rather
 * than plain lists. For example, eMVF_3D_SbS_1080_25p is 0x20b, which is eM3D_SideBySide 0x200
 * OR'd with 11, the value of eMVF_HD1080_25p. Likewise, eMFF_Net_Break_BI 0x70201 joins eMFF_BI
 * 0x70000, eMFF_Net 0x200 and eMFF_Break 1, which eMFF_Type_Mask and eMFF_Main_Mask separate
 * again.
 */
namespace MPLATFORMLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// RECT structure.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct tagRECT
    {
        /// <summary>
        /// First of four ints laid out in declaration order. Under Pack=4 there is no padding
        /// between them, so the struct is 16 bytes with left at offset 0, top at 4, right at 8 and
        /// bottom at 12. Native code reads the fields at these offsets, so reordering, removing or
        /// widening any field shifts every later one and corrupts what the other side sees.
        /// </summary>
        public int left;
        
        /// <summary>
        /// Sits at byte offset 4, directly after left. The struct keeps the four edges as
        /// independent coordinates and stores no width or height. Nothing here checks that top is
        /// at most bottom or that left is at most right, so any int values, including negative
        /// ones, pass through marshaling unchanged.
        /// </summary>
        public int top;

        /// <summary>
        /// Sits at offset 8. Because it is a plain field with no constructor or property behind it,
        /// right is 0 in a default tagRECT, as are the other three fields. A new instance therefore
        /// has all four edges at 0 until each one is assigned.
        /// </summary>
        public int right;

        /// <summary>
        /// Last field, at offset 12. Because every field is an int and the layout is sequential,
        /// the struct is blittable: it can be passed to native code by reference without per-field
        /// conversion. M_AUDIO_LOUDNESS differs, because its inline 32-element float arrays need
        /// conversion during marshaling.
        /// </summary>
        public int bottom;
    }

    /// <remarks/>
    public enum eMUpdateType
    {
        /// <remarks/>
        eMUT_AddNew,
        /// <remarks/>
        eMUT_Update,
        /// <remarks/>
        eMUT_ClearDest,
    }

    /// <remarks/>
    public enum eMVideoFormat
    {
        /// <remarks/>
        eMVF_Custom,
        /// <remarks/>
        eMVF_NTSC,
        /// <remarks/>
        eMVF_NTSC_2398,
        /// <remarks/>
        eMVF_NTSC_16x9,
        /// <remarks/>
        eMVF_PAL,
        /// <remarks/>
        eMVF_PAL_16x9,
        /// <remarks/>
        eMVF_HD720_50p,
        /// <remarks/>
        eMVF_HD720_5994p,
        /// <remarks/>
        eMVF_HD720_60p,
        /// <remarks/>
        eMVF_HD1080_2398p,
        /// <remarks/>
        eMVF_HD1080_24p,
        /// <remarks/>
        eMVF_HD1080_25p,
        /// <remarks/>
        eMVF_HD1080_2997p,
        /// <remarks/>
        eMVF_HD1080_30p,
        /// <remarks/>
        eMVF_HD1080_50i,
        /// <remarks/>
        eMVF_HD1080_5994i,
        /// <remarks/>
        eMVF_HD1080_60i,
        /// <remarks/>
        eMVF_HD1080_50p,
        /// <remarks/>
        eMVF_HD1080_5994p,
        /// <remarks/>
        eMVF_HD1080_60p,
        /// <remarks/>
        eMVF_2K_2398p,
        /// <remarks/>
        eMVF_2K_24p,
        /// <remarks/>
        eMVF_2K_25p,
        /// <remarks/>
        eMVF_Disabled,
        /// <remarks/>
        eMVF_3D_SbS_720_50p = 0x206,
        /// <remarks/>
        eMVF_3D_SbS_720_5994p = 0x207,
        /// <remarks/>
        eMVF_3D_SbS_720_60p = 520,
        /// <remarks/>
        eMVF_3D_SbS_1080_2398p = 0x209,
        /// <remarks/>
        eMVF_3D_SbS_1080_24p = 0x20a,
        /// <remarks/>
        eMVF_3D_SbS_1080_25p = 0x20b,
        /// <remarks/>
        eMVF_3D_SbS_1080_2997p = 0x20c,
        /// <remarks/>
        eMVF_3D_SbS_1080_30p = 0x20d,
        /// <remarks/>
        eMVF_3D_SbS_1080_50i = 0x20e,
        /// <remarks/>
        eMVF_3D_SbS_1080_5994i = 0x20f,
        /// <remarks/>
        eMVF_3D_SbS_1080_60i = 0x210,
        /// <remarks/>
        eMVF_3D_SbS_1080_50p = 0x211,
        /// <remarks/>
        eMVF_3D_SbS_1080_5994p = 0x212,
        /// <remarks/>
        eMVF_3D_SbS_1080_60p = 0x213,
        /// <remarks/>
        eMVF_3D_TnB_720_50p = 0x406,
        /// <remarks/>
        eMVF_3D_TnB_720_5994p = 0x407,
        /// <remarks/>
        eMVF_3D_TnB_720_60p = 0x408,
        /// <remarks/>
        eMVF_3D_TnB_1080_2398p = 0x409,
        /// <remarks/>
        eMVF_3D_TnB_1080_24p = 0x40a,
        /// <remarks/>
        eMVF_3D_TnB_1080_25p = 0x40b,
        /// <remarks/>
        eMVF_3D_TnB_1080_2997p = 0x40c,
        /// <remarks/>
        eMVF_3D_TnB_1080_30p = 0x40d,
        /// <remarks/>
        eMVF_3D_TnB_1080_50p = 0x411,
        /// <remarks/>
        eMVF_3D_TnB_1080_5994p = 0x412,
        /// <remarks/>
        eMVF_3D_TnB_1080_60p = 0x413,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_2398p = 0x1209,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_24p,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_25p,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_2997p,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_30p,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_50i,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_5994i,
        /// <remarks/>
        eMVF_3D_Full_SbS_1080_60i,
        /// <remarks/>
        eMVF_3D_Full_SbS_720_50p = 0x1206,
        /// <remarks/>
        eMVF_3D_Full_SbS_720_5994p = 0x1207,
        /// <remarks/>
        eMVF_3D_Full_SbS_720_60p = 0x1208,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_2398p = 0x1409,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_24p,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_25p,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_2997p,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_30p,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_50i,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_5994i,
        /// <remarks/>
        eMVF_3D_Full_TnB_1080_60i,
        /// <remarks/>
        eMVF_3D_Full_TnB_720_50p = 0x1406,
        /// <remarks/>
        eMVF_3D_Full_TnB_720_5994p = 0x1407,
        /// <remarks/>
        eMVF_3D_Full_TnB_720_60p = 0x1408,
    }

    /// <remarks/>
    public enum eMFCC
    {
        /// <remarks/>
        eMFCC_Default,
        /// <remarks/>
        eMFCC_r210 = 0x30313272,
        /// <remarks/>
        eMFCC_v210 = 0x30313276,
        /// <remarks/>
        eMFCC_I420 = 0x30323449,
        /// <remarks/>
        eMFCC_YV12 = 0x32315659,
        /// <remarks/>
        eMFCC_NV12 = 0x3231564e,
        /// <remarks/>
        eMFCC_YUY2 = 0x32595559,
        /// <remarks/>
        eMFCC_HDYC = 0x43594448,
        /// <remarks/>
        eMFCC_YVYU = 0x55595659,
        /// <remarks/>
        eMFCC_UYVY = 0x59565955,
        /// <remarks/>
        eMFCC_RGB24 = -466162819,
        /// <remarks/>
        eMFCC_RGB32 = -466162818,
        /// <remarks/>
        eMFCC_ARGB32 = 2000460480,
        /// <remarks/>
        eMFCC_GPU_YUV422 = 1711255417,
        /// <remarks/>
        eMFCC_GPU_RGB444 = 1711255424,
    }

    /// <remarks/>
    public enum eMInterlace
    {
        /// <remarks/>
        eMI_Default,
        /// <remarks/>
        eMI_Field1First,
        /// <remarks/>
        eMI_Field2First,
        /// <remarks/>
        eMI_Progressive,
    }

    /// <remarks/>
    public enum eMScaleType
    {
        /// <remarks/>
        eMST_Default,
        /// <remarks/>
        eMST_None,
        /// <remarks/>
        eMST_LetterBox,
        /// <remarks/>
        eMST_Crop,
        /// <remarks/>
        eMST_NoScale,
    }

    /// <remarks/>
    public enum eM3DFormat
    {
        /// <remarks/>
        eM3D_None,
        /// <remarks/>
        eM3D_Auto,
        /// <remarks/>
        eM3D_SideBySide = 0x200,
        /// <remarks/>
        eM3D_TopAndBottom = 0x400,
        /// <remarks/>
        eM3D_Tile = 0x800,
        /// <remarks/>
        eM3D_FullFlag = 0x1000,
        /// <remarks/>
        eM3D_FullSideBySide = 0x1200,
        /// <remarks/>
        eM3D_FullTopAndBottom = 0x1400,
    }

    /// <remarks/>
    public enum eMItemType
    {
        /// <remarks/>
        eMPIT_File,
        /// <remarks/>
        eMPIT_Live,
        /// <remarks/>
        eMPIT_Playlist,
        /// <remarks/>
        eMPIT_Command,
    }

    /// <remarks/>
    public enum eMStartType
    {
        /// <remarks/>
        eMST_Off,
        /// <remarks/>
        eMST_Auto,
        /// <remarks/>
        eMST_Specified,
    }

    /// <remarks/>
    public enum eMState
    {
        /// <remarks/>
        eMS_Error = -1,
        /// <remarks/>
        eMS_Closed,
        /// <remarks/>
        eMS_Stopped,
        /// <remarks/>
        eMS_Paused,
        /// <remarks/>
        eMS_Running,
        /// <remarks/>
        eMS_Break,
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct M_VID_PROPS
    {
        /// <remarks/>
        public eMVideoFormat eVideoFormat;
        /// <remarks/>
        public eMFCC fccType;
        /// <remarks/>
        public int nWidth;
        /// <remarks/>
        public int nHeight;
        /// <remarks/>
        public int nRowBytes;
        /// <remarks/>
        public eMInterlace eInterlace;
        /// <remarks/>
        public short nAspectX;
        /// <remarks/>
        public short nAspectY;
        /// <remarks/>
        public double dblRate;
        /// <remarks/>
        public eMScaleType eScaleType;
        /// <remarks/>
        public eM3DFormat e3DFormat;
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct M_AUD_PROPS
    {
        /// <remarks/>
        public int nChannels;
        /// <remarks/>
        public int nSamplesPerSec;
        /// <remarks/>
        public int nBitsPerSample;
        /// <remarks/>
        public int nTrackSplitBits;
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct M_AUDIO_LOUDNESS
    {
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrVUMeter;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrVUPeaks;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrRMS;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrEBUMode_M;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrEBUMode_S;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrEBUMode_I;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrPeaks_QPPM;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrPeaks_TPL;
        /// <remarks/>
        public int nValidChannels;
        /// <remarks/>
        public int nValidTracks;
        /// <remarks/>
        public int nTracksSplitBit;
    }

    /// <remarks/>
    public enum eMANCFlags
    {
        /// <remarks/>
        eMAF_None,
        /// <remarks/>
        eMAF_AL_Valid = 2,
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct M_ANC_DATA
    {
        /// <remarks/>
        public eMANCFlags eFlags;
        /// <remarks/>
        public M_AUDIO_LOUDNESS audOriginal;
        /// <remarks/>
        public M_AUDIO_LOUDNESS audOutput;
    }


    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct M_AUDIO_TRACK_LOUDNESS
    {
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrVUMeter;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrVUPeaks;
        /// <remarks/>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=0x20, ArraySubType=(UnmanagedType)80)]
        public float[] arrRMS;
        /// <remarks/>
        public float arrEBUMode_M;
        /// <remarks/>
        public float arrEBUMode_S;
        /// <remarks/>
        public float arrEBUMode_I;
        /// <remarks/>
        public float arrPeaks_QPPM;
        /// <remarks/>
        public float arrPeaks_TPL;
        /// <remarks/>
        public int nValidChannels;
    }

    /// <remarks/>
    public enum eMInfoType
    {
        /// <remarks/>
        eMIT_Help,
        /// <remarks/>
        eMIT_Type,
        /// <remarks/>
        eMIT_Default,
        /// <remarks/>
        eMIT_Values,
        /// <remarks/>
        eMIT_Min,
        /// <remarks/>
        eMIT_Max,
    }

    /// <remarks/>
    public enum eMCursorType
    {
        /// <remarks/>
        eMCT_ARROW = 0x7f00,
        /// <remarks/>
        eMCT_IBEAM,
        /// <remarks/>
        eMCT_WAIT,
        /// <remarks/>
        eMCT_CROSS,
        /// <remarks/>
        eMCT_UPARROW,
        /// <remarks/>
        eMCT_SIZE = 0x7f80,
        /// <remarks/>
        eMCT_ICON,
        /// <remarks/>
        eMCT_SIZENWSE,
        /// <remarks/>
        eMCT_SIZENESW,
        /// <remarks/>
        eMCT_SIZEWE,
        /// <remarks/>
        eMCT_SIZENS,
        /// <remarks/>
        eMCT_SIZEALL,
        /// <remarks/>
        eMCT_NO = 0x7f88,
        /// <remarks/>
        eMCT_HAND,
        /// <remarks/>
        eMCT_APPSTARTING,
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct M_DATETIME
    {
        /// <remarks/>
        public int nYear;
        /// <remarks/>
        public int nMonth;
        /// <remarks/>
        public int nDay;
        /// <remarks/>
        public int nHour;
        /// <remarks/>
        public int nMinute;
        /// <remarks/>
        public int nSecond;
        /// <remarks/>
        public int nMilliseconds;
    }

    /// <remarks/>
    public enum eMTimecodeFlags
    {
        /// <remarks/>
        eMTCF_NonDropFrame = 0,
        /// <remarks/>
        eMTCF_DropFrame = 1,
        /// <remarks/>
        eMTCF_Rate_24 = 0x10,
        /// <remarks/>
        eMTCF_Rate_25 = 0x20,
        /// <remarks/>
        eMTCF_Rate_30_DF = 0x41,
        /// <remarks/>
        eMTCF_Rate_30 = 0x40,
        /// <remarks/>
        eMTCF_Rate = 0xff0,
        /// <remarks/>
        eMTCF_Progressive_Even_Frame = 0x100,
        /// <remarks/>
        eMTCF_Progressive_Odd_Frame = 0x200,
        /// <remarks/>
        eMTCF_Rate_50 = 0x120,
        /// <remarks/>
        eMTCF_Rate_60_DF = 0x141,
        /// <remarks/>
        eMTCF_Rate_60 = 320,
        /// <remarks/>
        eMTCF_Rate_50_Even = 0x220,
        /// <remarks/>
        eMTCF_Rate_60_DF_Even = 0x241,
        /// <remarks/>
        eMTCF_Rate_60_Even = 0x240,
        /// <remarks/>
        eMTCF_SrcTC = 0x1000,
        /// <remarks/>
        eMTCF_SrcTC_DropFrame = 0x1001,
        /// <remarks/>
        eMTCF_SrcTC_Rate_24 = 0x1010,
        /// <remarks/>
        eMTCF_SrcTC_Rate_25 = 0x1020,
        /// <remarks/>
        eMTCF_SrcTC_Rate_30_DF = 0x1041,
        /// <remarks/>
        eMTCF_SrcTC_Rate_30 = 0x1040,
        /// <remarks/>
        eMTCF_SrcTC_Progressive_Even_Frame = 0x1100,
        /// <remarks/>
        eMTCF_SrcTC_Progressive_Odd_Frame = 0x1200,
        /// <remarks/>
        eMTCF_SrcTC_Rate_50 = 0x1120,
        /// <remarks/>
        eMTCF_SrcTC_Rate_60_DF = 0x1141,
        /// <remarks/>
        eMTCF_SrcTC_Rate_60 = 0x1140,
        /// <remarks/>
        eMTCF_SrcTC_Rate_50_Even = 0x1220,
        /// <remarks/>
        eMTCF_SrcTC_Rate_60_DF_Even = 0x1241,
        /// <remarks/>
        eMTCF_SrcTC_Rate_60_Even = 0x1240,
        /// <remarks/>
        eMTCF_Invalid = -2147483648,
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct M_TIMECODE
    {
        /// <remarks/>
        public int nHours;
        /// <remarks/>
        public int nMinutes;
        /// <remarks/>
        public int nSeconds;
        /// <remarks/>
        public int nFrames;
        /// <remarks/>
        public eMTimecodeFlags eTCFlags;
        /// <remarks/>
        public int nExtraCounter;
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct M_AV_PROPS
    {
        /// <remarks/>
        public M_VID_PROPS vidProps;
        /// <remarks/>
        public M_AUD_PROPS audProps;
        /// <remarks/>
        public M_ANC_DATA ancData;
        /// <remarks/>
        public int bLocked;
    }

    /// <remarks/>
    public enum eMFormatType
    {
        /// <remarks/>
        eMFT_Input,
        /// <remarks/>
        eMFT_Convert,
        /// <remarks/>
        eMFT_Override,
        /// <remarks/>
        eMFT_Output,
    }

    /// <remarks/>
    public enum eMFrameFlags
    {
        /// <remarks/>
        eMFF_None = 0,
        /// <remarks/>
        eMFF_Break = 1,
        /// <remarks/>
        eMFF_Last = 2,
        /// <remarks/>
        eMFF_Live = 0x100,
        /// <remarks/>
        eMFF_Net = 0x200,
        /// <remarks/>
        eMFF_Main_Mask = 0xffff,
        /// <remarks/>
        eMFF_Intra = 0x10000,
        /// <remarks/>
        eMFF_Predicted = 0x20000,
        /// <remarks/>
        eMFF_Bidir_Predicted = 0x30000,
        /// <remarks/>
        eMFF_S_GMC_VOP_MPEG4 = 0x40000,
        /// <remarks/>
        eMFF_Switching_Intra = 0x50000,
        /// <remarks/>
        eMFF_Switching_Predicted = 0x60000,
        /// <remarks/>
        eMFF_BI = 0x70000,
        /// <remarks/>
        eMFF_Type_Mask = 0xf0000,
        /// <remarks/>
        eMFF_Break_Last = 3,
        /// <remarks/>
        eMFF_Live_Break = 0x101,
        /// <remarks/>
        eMFF_Live_Last = 0x102,
        /// <remarks/>
        eMFF_Live_Break_Last = 0x103,
        /// <remarks/>
        eMFF_Net_Break = 0x201,
        /// <remarks/>
        eMFF_Net_Last = 0x202,
        /// <remarks/>
        eMFF_Net_Break_Last = 0x203,
        /// <remarks/>
        eMFF_Break_Intra = 0x10001,
        /// <remarks/>
        eMFF_Break_Predicted = 0x20001,
        /// <remarks/>
        eMFF_Break_Bidir_Predicted = 0x30001,
        /// <remarks/>
        eMFF_Break_S_GMC_VOP_MPEG4 = 0x40001,
        /// <remarks/>
        eMFF_Break_Switching_Intra = 0x50001,
        /// <remarks/>
        eMFF_Break_Switching_Predicted = 0x60001,
        /// <remarks/>
        eMFF_Break_BI = 0x70001,
        /// <remarks/>
        eMFF_Net_Intra = 0x10200,
        /// <remarks/>
        eMFF_Net_Predicted = 0x20200,
        /// <remarks/>
        eMFF_Net_Bidir_Predicted = 0x30200,
        /// <remarks/>
        eMFF_Net_S_GMC_VOP_MPEG4 = 0x40200,
        /// <remarks/>
        eMFF_Net_Switching_Intra = 0x50200,
        /// <remarks/>
        eMFF_Net_Switching_Predicted = 0x60200,
        /// <remarks/>
        eMFF_Net_BI = 0x70200,
        /// <remarks/>
        eMFF_Net_Break_Intra = 0x10201,
        /// <remarks/>
        eMFF_Net_Break_Predicted = 0x20201,
        /// <remarks/>
        eMFF_Net_Break_Bidir_Predicted = 0x30201,
        /// <remarks/>
        eMFF_Net_Break_S_GMC_VOP_MPEG4 = 0x40201,
        /// <remarks/>
        eMFF_Net_Break_Switching_Intra = 0x50201,
        /// <remarks/>
        eMFF_Net_Break_Switching_Predicted = 0x60201,
        /// <remarks/>
        eMFF_Net_Break_BI = 0x70201,
    }

    /// <remarks/>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct M_TIME
    {
        /// <remarks/>
        public M_TIMECODE tcFrame;
        /// <remarks/>
        public eMFrameFlags eFFlags;
        /// <remarks/>
        public long rtStartTime;
        /// <remarks/>
        public long rtEndTime;
    }

    /// <remarks/>
    public enum eMFrameClone
    {
        /// <remarks/>
        eMFC_Props,
        /// <remarks/>
        eMFC_Video,
        /// <remarks/>
        eMFC_VideoRef,
        /// <remarks/>
        eMFC_Audio = 0x10,
        /// <remarks/>
        eMFC_AudioRef = 0x20,
        /// <remarks/>
        eMFC_Full = 0x11,
        /// <remarks/>
        eMFC_VideoRef_Audio = 0x12,
        /// <remarks/>
        eMFC_Reference = 0x22,
    }

    /// <remarks/>
    public enum eMAudioTrackMode
    {
        /// <remarks/>
        eMAT_Disabled,
        /// <remarks/>
        eMAT_Enabled,
        /// <remarks/>
        eMAT_Exclusive,
        /// <remarks/>
        eMAT_Mix_Exclusive,
        /// <remarks/>
        eMAT_Enabled_AddTo,
        /// <remarks/>
        eMAT_Disabled_AddTo,
    }
}
