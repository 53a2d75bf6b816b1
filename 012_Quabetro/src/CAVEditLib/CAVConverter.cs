/*
 * Stand-in for the CAVEditLib COM converter (an FFmpeg ActiveX component that is not to be had here):
 * its property reader does the real work with the ffprobe program (Debian's ffmpeg package), found in
 * the library folder the converter is loaded from or else on the PATH. Only the members the media
 * examiner calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CAVEditLib
{
    public class CAVConverter : ICAVConverter
    {
        public bool AVLibLoaded()
        {
            return AVPrope != null;
        }

        public bool LoadAVLib(string APath)
        {
            var ffprobe = new[] { "ffprobe", "ffprobe.exe" }.Select(x => Path.Combine(APath ?? string.Empty, x)).FirstOrDefault(File.Exists) ?? "ffprobe";
            string output, error;
            if (CAVPrope.Run(ffprobe, "-version", out output, out error) != 0)
                return false;

            AVPrope = new CAVPrope(ffprobe);
            return true;
        }

        public void UnloadAVLib()
        {
            AVPrope = null;
        }

        public void ClearTasks()
        {
            TasksCount = 0;
        }

        public CAVPrope AVPrope { get; set; }

        /// <summary>
        /// ffprobe takes no key: nothing is unlocked by it
        /// </summary>
        public void SetLicenseKey(string ASeed, string ALiscenseKey)
        {
        }

        public string LogPath { get; set; }

        public int TasksCount { get; set; }
    }

    /// <summary>
    /// The properties of the loaded media file
    /// </summary>
    public class CAVPrope
    {
        private readonly string _ffprobe;

        internal CAVPrope(string ffprobe)
        {
            _ffprobe = ffprobe;
        }

        /// <summary>
        /// ffprobe's description of the file (container, duration, bit rate, streams)
        /// </summary>
        public string FileInfoText { get; private set; }

        /// <summary>
        /// The container's properties
        /// </summary>
        public CAVStreamInfo FileStreamInfo { get; private set; }

        /// <summary>
        /// The first video stream's properties; null when there is none
        /// </summary>
        public CAVStreamInfo VideoStreamInfo { get; private set; }

        public bool LoadFile(string fileName, string param)
        {
            CloseFile();
            string output, info;
            if (Run(_ffprobe, "-hide_banner -show_format -show_streams -of flat \"" + fileName + "\"", out output, out info) != 0)
                return false;

            // lines such as: streams.stream.0.codec_type="video", format.duration="5.000000"
            var sections = output.Split('\n').Select(x => x.Trim().Split(new[] { '=' }, 2)).Where(x => x.Length == 2)
                                 .GroupBy(x => x[0].Substring(0, x[0].LastIndexOf('.')))
                                 .ToDictionary(x => x.Key, x => new CAVStreamInfo(x.ToDictionary(y => y[0].Substring(y[0].LastIndexOf('.') + 1), y => y[1].Trim('"'))));
            FileInfoText = info.Trim();
            FileStreamInfo = sections.ContainsKey("format") ? sections["format"] : new CAVStreamInfo(new Dictionary<string, string>());
            VideoStreamInfo = sections.Values.FirstOrDefault(x => x["codec_type"] == "video");
            return true;
        }

        public void CloseFile()
        {
            FileInfoText = null;
            FileStreamInfo = null;
            VideoStreamInfo = null;
        }

        internal static int Run(string program, string arguments, out string output, out string error)
        {
            try
            {
                using (var process = Process.Start(new ProcessStartInfo(program, arguments)
                                                       {
                                                           UseShellExecute = false,
                                                           CreateNoWindow = true,
                                                           RedirectStandardOutput = true,
                                                           RedirectStandardError = true
                                                       }))
                {
                    var errorReader = process.StandardError.ReadToEndAsync();
                    output = process.StandardOutput.ReadToEnd();
                    error = errorReader.Result;
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                output = string.Empty;
                error = ex.Message;
                return -1;
            }
        }
    }

    /// <summary>
    /// The properties ffprobe gives for the container or a stream, by ffprobe's names (codec_name, width, ...)
    /// </summary>
    public class CAVStreamInfo
    {
        private readonly Dictionary<string, string> _properties;

        internal CAVStreamInfo(Dictionary<string, string> properties)
        {
            _properties = properties;
        }

        public string this[string name]
        {
            get
            {
                string value;
                return _properties.TryGetValue(name, out value) ? value : null;
            }
        }

        /// <summary>
        /// In microseconds; 0 when unknown (a still image)
        /// </summary>
        public long Duration
        {
            get
            {
                decimal seconds;
                return decimal.TryParse(this["duration"], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? (long)(seconds * 1000000) : 0;
            }
        }
    }
}
