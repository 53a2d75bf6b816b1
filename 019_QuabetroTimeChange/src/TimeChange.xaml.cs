/*
 * Forwards each change in the list's selection to the control's view model, removing deselected
 * entries before adding newly selected ones.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Quabetro.TimeChange;

namespace Quabetro.TimeChange
{
    [Export]
    public partial class TimeChange : UserControl
    {
        public TimeChange()
        {
            InitializeComponent();
        }

        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // DataContext must already hold a TimeChangeViewModel when selection changes, or this
            // cast fails.
            TimeChangeViewModel viewModel = (TimeChangeViewModel)this.DataContext;
            viewModel.RemoveSelectedItems(e.RemovedItems);
            viewModel.AddSelectedItems(e.AddedItems);
        }
    }
}
