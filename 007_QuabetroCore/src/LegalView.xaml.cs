/*
 * The legal notice shown by the LegalViewModel dialog.
 */
namespace Quabetro.Core
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    [Export]
    public partial class LegalView : UserControl
    {
        public LegalView()
        {
            InitializeComponent();
        }
    }
}
