/*
 * Turns one scheduling conflict into localized text. The constructor resolves the translation
 * manager through the global service locator, so a locator must be configured before any instance
 * is created. ConflictDescription and the clipboard export return the same string, which is
 * rebuilt on each read.
 */
using Quabetro.Infrastructure.Localization;
using Quabetro.Model.Contracts;
using Microsoft.Practices.ServiceLocation;
using System;

namespace Quabetro.Scheduler.Contracts
{
    public class ScheduleError : IConflictDescription, IExportForCopyPaste 
    {
        private readonly ITranslationManager _translationManager;
        private readonly string _name;
        private readonly DateTime _startOn;
        private readonly DateTime _startTimeConflict;

        public ScheduleError(string name, DateTime startOn, DateTime startTimeConflict)
        {
            _name = name;
            _startOn = startOn;
            _startTimeConflict = startTimeConflict;
            _translationManager = ServiceLocator.Current.GetInstance<ITranslationManager>();
        }

        protected string Name
        {
            get
            {
                return _name;
            }
        }

        public string GenerateStringForClipboard()
        {
            return ConflictDescription;
        }

        public string ConflictDescription
        {
            get
            {
                // The translated format receives {0} name, {1} start and {2} conflicting start; a
                // translation using a higher index makes string.Format throw FormatException.
                return string.Format(_translationManager.TranslateString("Scheduler_ConflictDescription"), Name, _startOn, _startTimeConflict);
            }
        }
    }
}
