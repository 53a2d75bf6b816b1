/*
 * MEF-exported IScheduledConflictDisplayer that shows conflicts by passing a
 * DisplayConflictsViewModel wrapping them to the imported IModal prompt, with null as second
 * argument.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;

namespace Quabetro.Scheduler
{
    [Export(typeof(IScheduledConflictDisplayer))]
    internal class ScheduledConflictDisplayer : IScheduledConflictDisplayer
    {
        [Import]
        private IModal _prompt;

        public void Show(IEnumerable<IConflictDescription> conflicts)
        {
            _prompt.Prompt(new DisplayConflictsViewModel(conflicts), null);
        }
    }
}
