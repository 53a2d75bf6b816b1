using System.ComponentModel.Composition;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// View of the list of schedule conflicts.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DisplayConflicts
    {
        public DisplayConflicts()
        {
            InitializeComponent();
        }
    }
}
