/*
 * Builds and configures the MPlatform objects MediaPlayer uses: a renderer bound to an approved
 * output device, a playlist set to fixed convert formats, and a live source with chosen input
 * devices and formats. Device and format choices come from enumerating what the library reports
 * and matching it against UtilityConsts, with names trimmed and uppercased first; devices match by
 * substring, formats by exact description. When nothing matches, each helper throws a plain
 * Exception listing what it did find, which MediaPlayer logs and passes to ConsiderException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using MPLATFORMLib;

namespace Quabetro.Video.MediaLooks.Mplatform
{
    public static class MplatformHelper
    {
        /// <summary>
        /// Walks the "renderer" devices and picks the first whose trimmed, uppercased name contains
        /// DECKLINK or INTENSITY, so a name such as "Decklink Out 1" becomes "DECKLINK OUT 1" and
        /// is chosen. The device is not set on the renderer here; MediaPlayer does that with the
        /// returned name.
        /// </summary>
        public static MRendererClass MakeRenderer(out string rendererDeviceName)
        {
            var renderer = new MRendererClass();

            int deviceCount;
            var outputDevice = string.Empty;
            renderer.DeviceGetCount(0, @"renderer", out deviceCount);

            var searchOutputs = new List<string>();

            if (deviceCount > 0)
            {
                int tempDeviceIndex;
                string deviceName = null;
                string deviceNameAndIndex = null;

                for (tempDeviceIndex = 0; tempDeviceIndex < deviceCount; tempDeviceIndex++)
                {
                    renderer.DeviceGetByIndex(0, @"renderer", tempDeviceIndex, ref deviceName, ref deviceNameAndIndex);

                    // Every inspected name, including a match, is collected for the error message.
                    searchOutputs.Add(deviceName);

                    var ucaseDevnName = deviceName.Trim().ToUpper();

                    if (ucaseDevnName.Contains(UtilityConsts.HardwarePartialNames.DeckLinkSdi) ||
                        ucaseDevnName.Contains(UtilityConsts.HardwarePartialNames.IntensityPro))
                    {
                        outputDevice = deviceName;
                        break;
                    }
                }
            }

            // No match: with devices present, the message joins all names with " & ", e.g. "A &
            // B"; with none at all a separate message is thrown.
            if (string.IsNullOrEmpty(outputDevice))
            {
                var outputList = string.Empty;
                foreach (var output in searchOutputs)
                {
                    if (!string.IsNullOrEmpty(outputList))
                        outputList += " & ";

                    outputList += output;
                }

                if (deviceCount > 0)
                    throw new Exception(
                        string.Format(
                            @"Cannot find approved renderer, exiting out of initialization. ({0} renderers found = {1} --- Renderers looked for = {2})",
                            deviceCount, outputList,
                            UtilityConsts.HardwarePartialNames.DeckLinkSdi + @" & " +
                            UtilityConsts.HardwarePartialNames.IntensityPro));

                throw new Exception(@"Cannot find any renderer, exiting out of initialization.");
            }

            rendererDeviceName = outputDevice;

            return renderer;
        }

        /// <summary>
        /// Configures the playlist before returning it: audio at 48000 Hz, 2 channels and 16 bits,
        /// "loop" off, "dynamic" on, preview enabled with empty and zero arguments, a background
        /// set from "black", and an object name.
        /// </summary>
        public static MPlaylistClass MakePlayout()
        {
            var playout = new MPlaylistClass();

            //Typical video formats are 
            //  -- PAL 720X576@25.00PF C 15:11, 
            //  -- NTSC UYVY 720X486@29.97IB 4:3 or NTSC UYVY 720X486@29.97IB C 10:11, 
            //  -- PAL 720X576@25.00IB C 12:11 
            //  -- SD PNTS 0 eSDITC_PNTSLNT None
            //  -- NTSC 720x486@29.97I (4:3)

            var mVidProps = default(M_VID_PROPS);
            // NTSC with default scaling as the starting format; MediaPlayer later selects the
            // exact target format by its description.
            mVidProps.eVideoFormat = eMVideoFormat.eMVF_NTSC;
            mVidProps.eScaleType = eMScaleType.eMST_Default;
            playout.FormatVideoSet(eMFormatType.eMFT_Convert, ref mVidProps);

            var mAudProps = new M_AUD_PROPS { nSamplesPerSec = 48000, nChannels = 2, nBitsPerSample = 16 };
            playout.FormatAudioSet(eMFormatType.eMFT_Convert, ref mAudProps);

            playout.PropsSet("loop", "false");
            playout.PropsSet("dynamic", "true");
            playout.PreviewEnable(string.Empty, 0, 0);

            MItem item;
            playout.PlaylistBackgroundSet(null, "black", string.Empty, out item);

            playout.ObjectNameSet("QuabetroDotPlayer");

            return playout;
        }

        /// <summary>
        /// Prepares a registry key under HKEY_CURRENT_USER, then configures a new live source in a
        /// fixed order: video device, video line-in, input video format, audio device, input audio
        /// format. Any failed lookup throws from the helpers below, and no live source is returned.
        /// </summary>
        public static MLiveClass MakeLiveSource()
        {
            var regMplatformClock = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\MediaPlayer\Player\Schemes\mplatform");
            // Only an absent key is created and given a DWORD "Runtime" of 1; an existing key is
            // opened read-only and left as it is. The handle from CreateSubKey is closed at once
            // and the key is reopened writable to set the value.
            if (regMplatformClock == null)
            {
                Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\MediaPlayer\Player\Schemes\mplatform").Close();
                regMplatformClock = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\MediaPlayer\Player\Schemes\mplatform", true);
                if (regMplatformClock != null)
                {
                    regMplatformClock.SetValue(@"Runtime", 1, RegistryValueKind.DWord);
                    regMplatformClock.Flush();
                }
            }
            // Closed on both paths; the null check covers a reopen that returned nothing.
            regMplatformClock?.Close();

            //configure live input
            var liveSource = new MLiveClass();
            var videoKeyName = @"video";
            var deviceNamingStrings = new[] {UtilityConsts.HardwarePartialNames.DeckLinkSdi, UtilityConsts.HardwarePartialNames.IntensityPro};
            var videoDeviceName = GetDeviceName(liveSource, videoKeyName, deviceNamingStrings);
            liveSource.DeviceSet(videoKeyName, videoDeviceName, string.Empty);

            // The line-in device name must contain the whole composite-input string, not just a
            // hardware prefix.
            var lineInKeyName = @"video::line-in";
            var lineInNamingStrings = new[] {UtilityConsts.LineInput.LineInputPartialNames.Composite};
            var videoLineInDeviceName = GetDeviceName(liveSource, lineInKeyName, lineInNamingStrings);
            liveSource.DeviceSet(lineInKeyName, videoLineInDeviceName, string.Empty);

            // Formats are matched by exact description, so the input format must read exactly as
            // this constant after trimming and uppercasing.
            var videoFormatSearchString = UtilityConsts.LineInput.VideoInfo.StandardDefVideoSettings;
            var propsVid = GetVideoFormatProps(liveSource, videoKeyName, videoFormatSearchString);
            liveSource.FormatVideoSet(eMFormatType.eMFT_Input, ref propsVid);

            var audioKeyName = @"audio";
            var audioDeviceNamingStrings = new[] {UtilityConsts.HardwarePartialNames.DeckLinkSdi, UtilityConsts.HardwarePartialNames.IntensityPro};
            var audioDeviceName = GetDeviceName(liveSource, audioKeyName, audioDeviceNamingStrings);
            liveSource.DeviceSet(audioKeyName, audioDeviceName, string.Empty);

            var audioFormatSearchString = UtilityConsts.LineInput.AudioInfo.AudioSettings;
            var propsAud = GetAudioFormatProps(liveSource, audioKeyName, audioFormatSearchString);
            liveSource.FormatAudioSet(eMFormatType.eMFT_Input, ref propsAud);

            return liveSource;
        }

        private static M_AUD_PROPS GetAudioFormatProps(MLiveClass liveSource, string keyName, string searchCriteria)
        {
            return GetAudioFormatProps(liveSource, keyName, new[] {searchCriteria});
        }

        /// <summary>
        /// Returns the properties of the first input audio format whose trimmed, uppercased
        /// description equals one of searchCriteria; for example, a reported "48000 Hz, 2 ch,
        /// 16-bit" matches "48000 HZ, 2 CH, 16-BIT".
        /// </summary>
        private static M_AUD_PROPS GetAudioFormatProps(MLiveClass liveSource, string keyName, IEnumerable<string> searchCriteria)
        {
            M_AUD_PROPS audioFormatSettings = default(M_AUD_PROPS);
            int audioFormatCount;
            string audioFormatDescription = null;
            var audioFormatFound = false;

            const eMFormatType eMediaType = eMFormatType.eMFT_Input;

            liveSource.FormatAudioGetCount(eMediaType, out audioFormatCount);
            var foundAudioFormats = new List<string>();
            // Throwing on zero also guarantees that, when no match is found, the list of
            // non-matching formats is non-empty, as Aggregate requires.
            if (audioFormatCount == 0) { throw new Exception(@"Could not find any audio formats!"); }
            
            for (var formatIndex = 0; formatIndex < audioFormatCount; formatIndex++)
            {
                liveSource.FormatAudioGetByIndex(eMediaType, formatIndex, out audioFormatSettings, out audioFormatDescription);

                var ucaseAudioFormatDescription = audioFormatDescription.Trim().ToUpper();

                if (!searchCriteria.Contains(ucaseAudioFormatDescription))
                {
                    foundAudioFormats.Add(audioFormatDescription);
                    continue;
                }

                audioFormatFound = true;
                break;
            }

            // Every format failed to match here, so the list holds them all and the message joins
            // them with ", ", e.g. "X, Y".
            if (!audioFormatFound)
            {
                var allFormatFound = foundAudioFormats.Aggregate((i, j) => i + @", " + j);
                throw new Exception(string.Format(@"No approved audio formats were found for live source. (Found = {0})", allFormatFound));
            }

            return audioFormatSettings;
        }

        private static M_VID_PROPS GetVideoFormatProps(MLiveClass liveSource, string keyName, string searchCriteria)
        {
            return GetVideoFormatProps(liveSource, keyName, new[] { searchCriteria });
        }

        /// <summary>
        /// Video counterpart of the audio search: first exact match on the trimmed, uppercased
        /// input format description wins, and zero formats or no match throws; unmatched
        /// descriptions are joined with "," and no space.
        /// </summary>
        private static M_VID_PROPS GetVideoFormatProps(MLiveClass liveSource, string keyName, IEnumerable<string> searchCriteria)
        {
            // The loop exits with the matching format's properties in this variable.
            M_VID_PROPS videoFormatSettings = default(M_VID_PROPS);
            int videoFormatCount;
            string videoFormatDescription = null;
            var videoFormatFound = false;

            const eMFormatType eMediaType = eMFormatType.eMFT_Input;

            liveSource.FormatVideoGetCount(eMediaType, out videoFormatCount);
            var foundVideoFormats = new List<string>();
            if (videoFormatCount == 0) { throw new Exception(@"Could not find any video formats!"); }

            for (var formatIndex = 0; formatIndex < videoFormatCount; formatIndex++)
            {
                liveSource.FormatVideoGetByIndex(eMediaType, formatIndex, out videoFormatSettings, out videoFormatDescription);

                var ucaseVideoFormatDescription = videoFormatDescription.Trim().ToUpper();

                if (!searchCriteria.Contains(ucaseVideoFormatDescription))
                {
                    foundVideoFormats.Add(videoFormatDescription);
                    continue;
                }

                videoFormatFound = true;
                break;
            }

            if (!videoFormatFound)
            {
                var allFormatFound = foundVideoFormats.Aggregate((i, j) => i + @"," + j);
                throw new Exception(string.Format(@"No approved video formats were found for live source. (Found = {0})", allFormatFound));
            }

            return videoFormatSettings;
        }

        private static string GetDeviceName(MLiveClass liveSource, string keyName, string searchCriteria)
        {
            return GetDeviceName(liveSource, keyName, new[] {searchCriteria});
        }

        /// <summary>
        /// Returns the name, in its original case, of the first device under keyName whose trimmed,
        /// uppercased name contains any search string; a name with "intensity" in any case matches
        /// INTENSITY. Zero devices throws at once, and no match throws with every device name
        /// joined by ",".
        /// </summary>
        private static string GetDeviceName(MLiveClass liveSource, string keyName, IEnumerable<string> searchCriteria)
        {
            int deviceCount;

            var deviceDesiredName = string.Empty;

            liveSource.DeviceGetCount(0, keyName, out deviceCount);

            var foundDevices = new List<string>();

            if (deviceCount == 0)
            {
                throw new Exception(string.Format(@"Could not find matching devices (key={0}).  Is the hardware properly installed?", keyName));
            }

            for (var deviceIndex = 0; deviceIndex < deviceCount; deviceIndex++)
            {
                string deviceName = null;
                string deviceNameAndIndex = null;

                liveSource.DeviceGetByIndex(0, keyName, deviceIndex, ref deviceName, ref deviceNameAndIndex);

                var ucaseDevnName = deviceName.Trim().ToUpper();

                // Any with the method group tests each criterion as a substring, unlike the exact
                // format matching above.
                if (searchCriteria.Any(ucaseDevnName.Contains))
                {
                    deviceDesiredName = deviceName;
                    break;
                }

                foundDevices.Add(deviceName);
            }


            // The name is empty only when no device matched, and then every device was added to
            // foundDevices, so Aggregate has at least one item.
            if (string.IsNullOrEmpty(deviceDesiredName))
            {
                var allDevicesFound = foundDevices.Aggregate((i, j) => i + @"," + j);
                throw new Exception(
                    string.Format(@"No approved sinks were found for live source. (Discovered: {0})", allDevicesFound));
            }

            return deviceDesiredName;
        }
    }
}
