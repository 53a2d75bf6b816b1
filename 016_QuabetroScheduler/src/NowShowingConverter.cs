/*
 * Builds the now-showing text for a playback object, testing types in a fixed order: content
 * playback gives name and duration, INextShowing the up-next text, an intermission bulletin a
 * prefix plus its name, auxiliary input its own text, and anything else an empty string.
 */
using System;
using System.Globalization;
using Quabetro.Core.Contracts;
using Quabetro.Shared;

namespace Quabetro.Scheduler
{
    internal class NowShowingConverter : LocalizableConverter
    {
        public override object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            var playbackAsContent = value as IContentPlayBack;
            if (playbackAsContent != null)
            {
                // Example: DurationInSeconds 5400 gives "Name, [01:30:00]". Only the Hours
                // component is shown, so 90000 seconds (25 hours) prints as [01:00:00].
                var span = TimeSpan.FromSeconds(playbackAsContent.Content.DurationInSeconds);
                var output =
                    String.Format(
                        "{0}, [{1:D2}:{2:D2}:{3:D2}]",
                        playbackAsContent.Content.Name,
                        span.Hours,
                        span.Minutes,
                        span.Seconds);

                // The IContentPlayBack must also be a PlayInfo, or this cast throws
                // InvalidCastException.
                if (!((PlayInfo)playbackAsContent).IsError)
                {
                    return output;
                }
                else
                {
                    // The translated error text is appended with no separator, so any spacing must
                    // come from the translation itself.
                    return output + TranslateString("NowShowingErrorKey");
                }
            }

            if (value is INextShowing)
            {
                return Translate("UpNextKey");
            }

            var bulletinPlaying = value as IntermissionBulletinPlayInfo;
            if (bulletinPlaying != null)
            {
                return
                    String.Concat(Translate("NowShowing_BulletinPrefix"), bulletinPlaying.Name);
            }

            if (value is AuxiliaryInputPlayInfo)
            {
                return Translate("NowShowing_PlayingAuxInput");
            }

            return String.Empty;
        }

        public override object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
