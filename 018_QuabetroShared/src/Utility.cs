using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Quabetro.MediaExaminer;

namespace Quabetro.Shared
{
    public static class Utility
    {
        /// <summary>
        /// Name and driver version of the video adapter
        /// </summary>
        public sealed class VideoDeviceDriverInfo
        {
            public string Name { get; set; }

            public string Version { get; set; }
        }

        /// <summary>
        /// The appSettings value of the key, or null
        /// </summary>
        public static string GetConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// The ApplicationMode setting; Standard when there is none
        /// </summary>
        public static ApplicationMode GetApplicationMode()
        {
            var mode = GetConfigValue("ApplicationMode");
            return string.IsNullOrEmpty(mode) ? ApplicationMode.Standard : (ApplicationMode)Enum.Parse(typeof(ApplicationMode), mode);
        }

        /// <summary>
        /// The player's VideoOutput setting names the MediaLooks engine
        /// </summary>
        public static bool IsMediaLooksBap()
        {
            return GetConfigValue("VideoOutput") == "Quabetro.Video.MediaLooks.dll";
        }

        /// <summary>
        /// The player's VideoOutput setting names the MediaLooks MPlatform engine
        /// </summary>
        public static bool IsMediaLooksMplatform()
        {
            return GetConfigValue("VideoOutput") == "Quabetro.Video.MediaLooks.Mplatform.dll";
        }

        public static bool IsMediaLooks()
        {
            return IsMediaLooksBap() || IsMediaLooksMplatform();
        }

        /// <summary>
        /// Publishing (streaming) is done by the MediaLooks engine, whose settings module holds the publishing screen
        /// </summary>
        public static bool IsMediaLooksPublishing()
        {
            return IsMediaLooksBap();
        }

        public static Rectangle PrimaryDisplay()
        {
            return Screen.PrimaryScreen.Bounds;
        }

        /// <summary>
        /// The bounds of the first display that is not the primary one; throws when there is none
        /// </summary>
        public static Rectangle NonPrimaryDisplay()
        {
            return Screen.AllScreens.First(x => !x.Primary).Bounds;
        }

        /// <summary>
        /// The version of the running program
        /// </summary>
        public static Version GetVersion()
        {
            return (Assembly.GetEntryAssembly() ?? typeof(Utility).Assembly).GetName().Version;
        }

        /// <summary>
        /// The DeploymentInstanceId setting of this installation
        /// </summary>
        public static string DeploymentInstanceId
        {
            get { return GetConfigValue("DeploymentInstanceId"); }
        }

        /// <summary>
        /// The hardware address of the first network adapter that has one, else the machine name
        /// </summary>
        public static string UniqueMachineIdentifier()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                                   .Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                                   .Select(x => x.GetPhysicalAddress().ToString())
                                   .FirstOrDefault(x => x.Length > 0) ?? Environment.MachineName;
        }

        public static VideoDeviceDriverInfo GetVideoDeviceDriverInfo()
        {
            var info = new VideoDeviceDriverInfo { Name = "UNKNOWN", Version = "UNKNOWN" };
            try
            {
                using (var mos = new ManagementObjectSearcher("SELECT Name, DriverVersion FROM Win32_VideoController"))
                {
                    var adapter = mos.Get().Cast<ManagementBaseObject>().FirstOrDefault();
                    if (adapter != null)
                    {
                        info.Name = Convert.ToString(adapter["Name"]);
                        info.Version = Convert.ToString(adapter["DriverVersion"]);
                    }
                }
            }
            catch (Exception)
            {
                // no WMI here: the info stays unknown
            }
            return info;
        }

        public static bool InDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        public static bool IsDesignMode(object viewModel)
        {
            return InDesignMode;
        }

        public static bool IsFileAnImage(string filename, ImageFormat[] formats)
        {
            return IsFileAnImage(File.ReadAllBytes(filename), formats);
        }

        /// <summary>
        /// The bytes hold an image, of one of the formats when formats are given
        /// </summary>
        public static bool IsFileAnImage(byte[] bytes, ImageFormat[] formats)
        {
            try
            {
                using (var image = Image.FromStream(new MemoryStream(bytes)))
                {
                    return formats == null || formats.Any(x => x.Equals(image.RawFormat));
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public static Helper GetHelper()
        {
            return new Helper();
        }

        /// <summary>
        /// Technical details of a media file, empty when they can't be read
        /// </summary>
        public static string GetVideoDetails(string filename)
        {
            using (var wrapper = new FfmpegWrapper())
            {
                return wrapper.GetVideoDetails(filename);
            }
        }
    }
}
