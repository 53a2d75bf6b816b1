/*
 * Holds the uppercase strings used to pick hardware and formats. The partial names are matched as
 * substrings of trimmed, uppercased device names; the format strings must equal a description
 * exactly.
 */
namespace Quabetro.Video.MediaLooks.Mplatform
{
    public static class UtilityConsts
    {
        public static class HardwarePartialNames
        {
            public const string IntensityPro = @"INTENSITY";
            public const string DeckLinkSdi = @"DECKLINK";
        }


        public static class Playout
        {
            public static class VideoInfo
            {
                /// <summary>
                /// MediaPlayer compares this with == against playlist format descriptions without
                /// uppercasing, so its case must match those descriptions as the library reports
                /// them.
                /// </summary>
                public const string StandardDefVideoSettings = @"NTSC UYVY 720X486@29.97IB 4:3";
            }
        }

        public static class LineInput
        {
            public static class LineInputPartialNames
            {
                /// <summary>
                /// Matched as a substring of trimmed, uppercased line-in device names.
                /// </summary>
                public const string Composite = @"COMPOSITE VIDEO (Y IN) & ANALOG XLR AUDIO";
            }

            public static class VideoInfo
            {
                public const string StandardDefVideoSettings = @"NTSC UYVY 720X486@29.97IB 4:3";
            }
            
            public static class AudioInfo
            {
                public const string AudioSettings = @"48000 HZ, 2 CH, 16-BIT";
            }
        }
    }
}
