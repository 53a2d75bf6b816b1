using System.ComponentModel.Composition;

namespace Quabetro.Intermission
{
    /// <summary>
    /// Interaction logic for EnterRuntimeView.xaml
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class EnterRuntimeView
    {
        public EnterRuntimeView()
        {
            InitializeComponent();
        }
    }
}
