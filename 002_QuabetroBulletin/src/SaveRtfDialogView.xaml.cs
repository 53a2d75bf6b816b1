using System.ComponentModel.Composition;

namespace Quabetro.Bulletin
{
    /// <summary>
    /// Interaction logic for SaveRtfDialogView.xaml
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SaveRtfDialogView
    {
        public SaveRtfDialogView()
        {
            InitializeComponent();
        }
    }
}
