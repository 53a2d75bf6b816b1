/*
 * Attached property that scrolls a ScrollViewer horizontally to the offset set or bound on it, so
 * the scroll position can be driven from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quabetro.Shared
{
    public class SetHorizontalOffset
    {
        /// <summary>
        /// The callback runs only when the value changes. The default of 0.0 therefore scrolls
        /// nothing, and setting the same offset again doesn't scroll.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.RegisterAttached("Offset", typeof(double),
                typeof(SetHorizontalOffset), new UIPropertyMetadata(0.0, OnOffsetChanged));

        public static double GetOffset(DependencyObject obj)
        {
            return (double)obj.GetValue(OffsetProperty);
        }

        public static void SetOffset(DependencyObject obj, double value)
        {
            obj.SetValue(OffsetProperty, value);
        }

        private static void OnOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // On any element other than a ScrollViewer the value is stored but has no effect.
            var scrollViewer = d as ScrollViewer;
            if (d != null && scrollViewer != null)
            {
                scrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
            }
        }
    }
}
