// Stand-in for the Extended WPF Toolkit's ColorPicker (Xceed.Wpf.Toolkit, WPFToolkit.Extended 1.x): a drop-down of
// the named colours; choosing one raises SelectedColorChanged, and IsOpen opens the drop-down.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ComboBox
    {
        private Color _selectedColor = Colors.Black;

        public ColorPicker()
        {
            DisplayMemberPath = "Name";
            ItemsSource = typeof(Colors).GetProperties();
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged;

        public bool IsOpen
        {
            get { return IsDropDownOpen; }
            set { IsDropDownOpen = value; }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var chosen = e.AddedItems.OfType<System.Reflection.PropertyInfo>().FirstOrDefault();
            if (chosen == null) return;
            var old = _selectedColor;
            _selectedColor = (Color)chosen.GetValue(null, null);
            if (SelectedColorChanged != null)
                SelectedColorChanged(this, new RoutedPropertyChangedEventArgs<Color>(old, _selectedColor));
        }
    }
}
