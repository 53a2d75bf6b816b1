using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Quabetro.Intermission
{
    /// <summary>
    /// Interaction logic for IntermissionView.xaml: hands the selections of both lists to the view model.
    /// </summary>
    [Export]
    public partial class IntermissionView
    {
        public IntermissionView()
        {
            InitializeComponent();
        }

        private void ContentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (IntermissionViewModel)DataContext;
            viewModel.RemoveSelectedContent(e.RemovedItems);
            viewModel.AddSelectedContent(e.AddedItems);
        }

        private void PlayListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (IntermissionViewModel)DataContext;
            viewModel.RemoveSelectedIntermission(e.RemovedItems);
            viewModel.AddSelectedIntermission(e.AddedItems);
        }
    }
}
