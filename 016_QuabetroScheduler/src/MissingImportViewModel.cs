/*
 * Dialog view model holding the film ids an import could not match; its constructor creates a
 * MissingImportView whose DataContext is this instance, so the view binds to MissingFilmIds.
 */
using System.Collections.Generic;
using Quabetro.Infrastructure;

namespace Quabetro.Scheduler
{
    internal class MissingImportViewModel : DialogViewModel
    {
        private readonly IEnumerable<int> _missingFilmIds;

        public MissingImportViewModel(IEnumerable<int> missingFilmIds)
        {
            _missingFilmIds = missingFilmIds;
            View = new MissingImportView
            {
                DataContext = this
            };
        }

        public IEnumerable<int> MissingFilmIds
        {
            get { return _missingFilmIds; }
        }

        public override string TitleKey
        {
            get { return "MissingImportTitle"; }
        }
    }
}
