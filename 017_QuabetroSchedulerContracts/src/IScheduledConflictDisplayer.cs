/*
 * Contract for showing a sequence of schedule conflict descriptions.
 */
using Quabetro.Model.Contracts;
using System.Collections.Generic;

namespace Quabetro.Scheduler.Contracts
{
    public interface IScheduledConflictDisplayer
    {
        void Show(IEnumerable<IConflictDescription> conflicts);
    }
}
