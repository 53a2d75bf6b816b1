/*
 * The preview button; its DataContext is the PreviewPlayerButtonViewModel that imports it.
 */
namespace Quabetro.Core
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    [Export]
    public partial class PreviewPlayerButtonView : UserControl
    {
        public PreviewPlayerButtonView()
        {
            InitializeComponent();
        }
    }
}
