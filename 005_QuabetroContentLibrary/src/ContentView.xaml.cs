/*
 * The content library screen: its toolbar runs the view model's commands (Copy is the routed
 * command whose binding the view model hands to this view), and the list's multi-selection is
 * passed to the view model, which every command reads.
 */
namespace Quabetro.ContentLibrary
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ContentView.xaml
    /// </summary>
    [Export]
    public partial class ContentView : UserControl
    {
        public ContentView()
        {
            this.InitializeComponent();
        }

        private void ContentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (ContentViewModel)this.DataContext;
            viewModel.RemoveSelectedItems(e.RemovedItems);
            viewModel.AddSelectedItems(e.AddedItems);
        }
    }
}
