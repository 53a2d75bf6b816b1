/*
 * User control that is its own DataContext, so its bindings resolve against Items; Shell fills
 * Items with NavigationItem entries, and the ObservableCollection reports each addition to the
 * bound view.
 */
namespace Quabetro
{
    using System.Collections.ObjectModel;
    using System.Windows.Controls;

    public partial class SubNaviagationMenu : UserControl
    {
        private readonly ObservableCollection<NavigationItem> _items = new ObservableCollection<NavigationItem>();

        public SubNaviagationMenu() 
        {
            this.InitializeComponent();
            this.DataContext = this;
        } 

        public ObservableCollection<NavigationItem> Items
        {
            get
            {
                return this._items;
            }
        }
    }
}
