/*
 * Builds the clash text shown to users for a proposed and an existing schedule, each with its
 * content name and start time, from a translated template.
 */
using Quabetro.Infrastructure.Localization;
using Quabetro.Model.Contracts;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro.Model.Data
{
    internal class LocalizedScheduleConflict : ScheduleConflict
    {
        public LocalizedScheduleConflict(ISchedule proposed, ISchedule existing, ISchedule template)
            : base(proposed, existing, template)
        {
        }

        public override string ConflictDescription
        {
            get
            {
                // The translator is resolved through the service locator on each read, and the
                // template's placeholders {0} to {3} receive the proposed name, proposed start,
                // existing name and existing start.
                return string.Format(ServiceLocator.Current.GetInstance<ITranslationManager>().TranslateString("Quabetro.Model.Data.ConflictDescriptionKey"), Proposed.Content.Name, Proposed.StartOn, Existing.Content.Name, Existing.StartOn);
            }
        }
    }
}
