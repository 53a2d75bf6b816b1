/*
 * Shows a volume level as whole decibels. The value must be a boxed double and is rounded with
 * Math.Round's default to-even rule, and a plus sign is added above zero: 2.6 gives "+3 dB", 2.5
 * gives "+2 dB", -1.4 gives "-1 dB" and null gives "0 dB". Converting back throws
 * NotSupportedException.
 */
namespace Quabetro.Video.MediaLooks.Configure
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class AudioVolumeLevelDisplayConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Format("{0} dB", 0);
            }

            var level = System.Convert.ToInt32(Math.Round((double)value, 0));
            var display = string.Format("{0} dB", level);
            if (level > 0)
            {
                display = "+" + display;
            }

            return display;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
