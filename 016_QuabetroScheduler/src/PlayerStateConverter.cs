/*
 * Converts a PlayInfo into its translated player state, appending the schedule start for scheduled
 * playback; anything that is not a PlayInfo gives an empty string.
 */
using System;
using System.Globalization;
using Quabetro.Core.Contracts;
using Quabetro.Shared;

namespace Quabetro.Scheduler
{
    internal class PlayerStateConverter : LocalizableConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var playInfo = value as PlayInfo;
            if (playInfo == null)
            {
                return string.Empty;
            }

            // The enum name of PlayerState is itself the translation key.
            var retString = TranslateString(playInfo.PlayerState.ToString());

            var scheduleInfo = playInfo as ScheduledPlayInfo;
            if (scheduleInfo != null)
            {
                // Start is appended after one space using StartOn's default string form.
                return string.Concat(retString, " ", scheduleInfo.SchedulePlayback.StartOn);
            }

            return retString;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
