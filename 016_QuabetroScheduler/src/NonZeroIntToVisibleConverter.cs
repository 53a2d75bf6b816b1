/*
 * One-way WPF converter: an int 0 becomes Visible and any other int Hidden, which keeps layout
 * space; a null or non-int value makes the cast throw, and ConvertBack is unsupported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quabetro.Scheduler
{
    internal class NonZeroIntToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value == 0
                       ? Visibility.Visible
                       : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
