using System.ComponentModel.Composition;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// View of the copy-forward dialog: the days to copy, where to and how often.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class CopyForward
    {
        public CopyForward()
        {
            InitializeComponent();
        }
    }
}
