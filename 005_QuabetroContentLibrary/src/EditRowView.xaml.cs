/*
 * The edit row dialog's content: the row's name, validated by the row itself, with OK and Cancel.
 */
namespace Quabetro.ContentLibrary
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EditRowView.xaml
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class EditRowView : UserControl
    {
        public EditRowView()
        {
            this.InitializeComponent();
        }
    }
}
