/*
 * WPF value converters for the intermission screen's bindings. One turns a flag into Visible or
 * Hidden. One enables a button only when there is no validation error. One maps the intermission
 * type onto a group of radio buttons. Only the last writes back; the other two throw on
 * ConvertBack.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quabetro.Intermission
{
    internal class SynopsisCheckboxVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bool counts as false. Hidden keeps the element's layout
            // space, where Collapsed would not.
            return ((value is bool) ? ((bool)value) : false ) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    [ValueConversion(typeof(ValidationError), typeof(bool))]
    public class TextBoxHasErrorToButtonIsEnabledConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            ValidationError error = value as ValidationError;

            // A null value, or a value of any other type, gives true and enables the button.
            return error == null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Checks the radio button whose parameter is the current intermission type; checking it chooses that type.
    /// </summary>
    internal class IntermissionTypeCheckedConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking returns DoNothing, so only the newly checked button writes its parameter
            // back. Without this, the button being unchecked could overwrite the choice.
            return true.Equals(value) ? parameter : Binding.DoNothing;
        }
    }
}
