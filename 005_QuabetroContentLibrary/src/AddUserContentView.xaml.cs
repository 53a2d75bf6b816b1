/*
 * The add custom content dialog's content: the file, its duration and the name to give it, with OK and Cancel.
 */
namespace Quabetro.ContentLibrary
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AddUserContentView.xaml
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AddUserContentView : UserControl
    {
        public AddUserContentView()
        {
            this.InitializeComponent();
        }
    }
}
