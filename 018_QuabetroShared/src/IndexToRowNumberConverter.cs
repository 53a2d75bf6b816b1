/*
 * Turns a ListView row's container into a 1-based row number for display, using the owning
 * ListView's index for that container.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quabetro.Shared
{
    public class IndexToRowNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = (ListViewItem)value;
            var listView = ItemsControl.ItemsControlFromItemContainer(item) as ListView;
            if (listView == null) return null;
            // The third container has index 2 and shows 3. A container the generator doesn't know
            // gives -1 and shows 0.
            return 1 + listView.ItemContainerGenerator.IndexFromContainer(item);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
