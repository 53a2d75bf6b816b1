/*
 * Code-behind that hands the view's rich text editor to the view model whenever the DataContext
 * changes, and forwards the list box's multiple selection to it as bulletins.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using Quabetro.Model.Contracts;

namespace Quabetro.Bulletin
{
    /// <summary>
    /// Interaction logic for BulletinManagerView.xaml
    /// </summary>
    [Export]
    public partial class BulletinManagerView : UserControl
    {
        public BulletinManagerView()
        {
            InitializeComponent();
            DataContextChanged += BulletinManagerViewDataContextChanged;
        }

        void BulletinManagerViewDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The cast requires the DataContext to be a BulletinManagerViewModel; any other type
            // throws InvalidCastException.
            var datacontext = (BulletinManagerViewModel) DataContext;
            datacontext.Rtf = rtf;
        }

        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var datacontext = (BulletinManagerViewModel)DataContext;
            // Every selected list item must be an IBulletin, or Cast throws while enumerating.
            datacontext.SetSelectedItems(lstBulletins.SelectedItems.Cast<IBulletin>());
        }
    }
}
