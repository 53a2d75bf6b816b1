/*
 * Stand-in for Telerik RadControls for WPF: the plain controls the suite's views use, each built on
 * the nearest WPF control. RadBusyIndicator is a content control that blocks its content while
 * IsBusy; RadNumericUpDown a text box whose text is kept in step with a numeric Value; RadDateTimePicker
 * a date picker whose date changes are raised as SelectionChanged; DragVisual the content control a
 * drag source offers as its drag cue. Also the small extensions the suite calls.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(RadBusyIndicator),
            new PropertyMetadata(false, (d, e) => ((UIElement)d).IsEnabled = !(bool)e.NewValue));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
    }

    public class RadNumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(RadNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private bool _readingText;

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (RadNumericUpDown)d;
            if (!control._readingText)
            {
                control.Text = e.NewValue == null ? string.Empty : ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>Typed text that reads as a number becomes the Value; any other text clears it.</summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double value;
            _readingText = true;
            Value = double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : (double?)null;
            _readingText = false;
        }
    }

    public class RadDateTimePicker : DatePicker
    {
        /// <summary>Raised when the picked date changes: the new date in AddedItems, the old one in
        /// RemovedItems.</summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged
        {
            add { SelectedDateChanged += value; }
            remove { SelectedDateChanged -= value; }
        }
    }

    public class DragVisual : ContentControl
    {
        public IEnumerable DraggedItemsSource { get; set; }
    }

    public static class TimeSpanExtensions
    {
        public static bool IsZero(this TimeSpan timeSpan)
        {
            return timeSpan == TimeSpan.Zero;
        }
    }

    public static class ListExtensions
    {
        /// <summary>Removes every item the predicate matches.</summary>
        public static void RemoveAll(this IList list, Func<object, bool> predicate)
        {
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (predicate(list[i]))
                {
                    list.RemoveAt(i);
                }
            }
        }
    }
}
