using System.Diagnostics;
using CAVEditLib;

namespace Quabetro.MediaExaminer
{
    /// <summary>
    /// Creates the converter with its FFmpeg library loaded from the given folder
    /// </summary>
    internal class FfmpegConverter
    {
        /// <summary>
        /// The loaded converter, or null when the library can't be loaded (the failure is traced)
        /// </summary>
        public ICAVConverter GetConverter(string libFolder)
        {
            var converter = new CAVConverter();
            if (converter.LoadAVLib(libFolder))
            {
                return converter;
            }

            Trace.TraceError("Unable to load the FFMPEG library from {0} (nor ffprobe from the PATH)", libFolder);
            return null;
        }
    }
}
