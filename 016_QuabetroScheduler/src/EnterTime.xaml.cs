using System.ComponentModel.Composition;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// View of the start-time dialog.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class EnterTime
    {
        public EnterTime()
        {
            InitializeComponent();
        }
    }
}
