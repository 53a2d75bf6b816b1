/*
 * Turns externally supplied schedule entries into schedule items tied to local content and hands
 * them to the schedule controller. CreateFromGaltetecDrive reads an XML stream into a Schedule and
 * returns its Items, which the ScheduleItems overload of Import can then take; the other overload
 * takes IScheduleImportItem entries matched by content hash. Both overloads pair each entry with a
 * local IContent and reject the whole batch with NoMatch if any entry cannot be paired. Only a
 * fully paired batch is imported, after which ScheduleImported is raised and a system message is
 * published. The collaborators arrive through the Import-attributed fields, so the class must be
 * composed by MEF before use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;
using Quabetro.Updater.Contracts;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Scheduler
{
    /// <summary>
    /// Exported as ISchedulerImport for MEF; an instance created directly with new leaves every
    /// Import field null.
    /// </summary>
    [Export(typeof(ISchedulerImport))]
    public class ImportSchedule : ISchedulerImport
    {
        [Import]
        private IScheduleController _scheduleController;

        [Import]
        private IContentController _contentController;

        [Import]
        private ILogger _logger;

        [Import]
        private AddSystemMessageEvent _addSystemMessageEvent;

        [Import]
        private ScheduleImportMissingItemsEvent _scheduleImportMissingItemsEvent;

        /// <summary>
        /// Raised only after the controller has imported a complete batch, always with
        /// EventArgs.Empty.
        /// </summary>
        public event EventHandler ScheduleImported;

        #region ISchedulerImport Methods

        /// <summary>
        /// The whole stream must be one Schedule document; XmlSerializer throws
        /// InvalidOperationException on other content, and nothing here catches it.
        /// </summary>
        public IEnumerable<ScheduleItems> CreateFromGaltetecDrive(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Schedule));
            Schedule schedule = (Schedule)serializer.Deserialize(stream);

            return schedule.Items;
        }

        /// <summary>
        /// scheduleItems is enumerated several times (checks, grouping, counts), so it must yield
        /// the same entries each time.
        /// </summary>
        public ImportResult Import(IEnumerable<IScheduleImportItem> scheduleItems)
        {
            if (scheduleItems.IsNullOrEmpty())
            {
                _logger.TraceInformation("No scheduled items to import");
                return ImportResult.None;
            }

            List<ScheduleImportItem> importableItems = new List<ScheduleImportItem>();
            IEnumerable<IContent> localContent = _contentController.GetAllContent();
            // Snapshot of all local hashes, used for the membership test below before any grouping
            // is done.
            string[] localHashCodes = localContent.Select(x => x.HashCode).ToArray();

            // A single entry without a hash rejects the whole batch, without a log entry.
            if (scheduleItems.Any(x => String.IsNullOrEmpty(x.Hashcode)))
            {
                return ImportResult.NoMatch;
            }

            // Any hash absent from local content aborts here, so the grouping below only ever sees
            // known hashes.
            if (scheduleItems.Select(x => x.Hashcode).ToArray().Any(hash => !localHashCodes.Contains(hash)))
            {
                _logger.TraceWarning(String.Format("Found a non-existant hash code, but this should've been caught sooner.  Exiting out of 'Import({0})'.", "IScheduleImportItem"));
                return ImportResult.NoMatch;
            }

            if (scheduleItems.All(x => !String.IsNullOrEmpty(x.Hashcode)))
            {
                // Each distinct hash is looked up once: three entries with hash H and one with
                // hash K give two lookups and four ScheduleImportItems.
                var hashGroups = scheduleItems.GroupBy(x => x.Hashcode);
                foreach (var hashGroup in hashGroups)
                {
                    // If several local contents share a hash, the first one returned by
                    // GetAllContent is used for all entries of the group.
                    IContent localContentForHash = localContent.FirstOrDefault(x => x.HashCode == hashGroup.Key);
                    if (localContentForHash == null)
                    {
                        _logger.TraceWarning(String.Format("We could not find a record for movie with hash of '{0}'", hashGroup.Key));
                    }
                    else
                    {
                        foreach (var scheduleItem in hashGroup)
                        {
                            importableItems.Add(new ScheduleImportItem(scheduleItem, localContentForHash));
                        }
                    }
                }
            }

            // Nothing reaches the controller unless every entry was paired.
            if (importableItems.Count != scheduleItems.Count())
            {
                _logger.TraceWarning(String.Format("An unmatched number of scheduled items were discovered -- received: {0}, missing content: {1}", scheduleItems.Count(), importableItems.Count));
                return ImportResult.NoMatch;
            }

            _scheduleController.ImportScheduleItems(importableItems);

            if (ScheduleImported != null)
            {
                ScheduleImported(this, EventArgs.Empty);
            }

            _addSystemMessageEvent.Publish(new AddSystemMessageEventArgs(SystemMessageSource.Watchdog, Severity.Information, "External schedule has been imported succesfully"));

            // The controller imports overlapping items too, marking them: they are reported as conflicts.
            return scheduleItems.Any(x => x.ScheduleConflictType != ScheduleConflictType.None) ? ImportResult.Conflicts : ImportResult.Success;
        }

        /// <summary>
        /// Pairs entries by FilmId against each local content's GaltetecFilmId instead of by hash.
        /// </summary>
        public ImportResult Import(IEnumerable<ScheduleItems> scheduleItems)
        {
            if (scheduleItems.IsNullOrEmpty())
            {
                _logger.TraceInformation("No scheduled items to import");
                return ImportResult.None;
            }

            List<ScheduleImportItem> importableItems = new List<ScheduleImportItem>();
            var movieGroups = scheduleItems.GroupBy(x => x.FilmId);
            IEnumerable<IContent> localContent = _contentController.GetAllContent();
            // Filled once per unmatched group, so each missing film id appears only once even if
            // several entries use it.
            var missingFilmIds = new List<int>();

            foreach (var movieGroup in movieGroups)
            {
                IContent localContentForId = localContent.FirstOrDefault(x => x.GaltetecFilmId == movieGroup.Key);
                if (localContentForId == null)
                {
                    _logger.TraceWarning("We could not find a record for film id '{0}'", movieGroup.Key);
                    missingFilmIds.Add(movieGroup.Key);
                }
                else
                {
                    foreach (ScheduleItems scheduleItem in movieGroup)
                    {
                        // Entries are changed in place before the count check, so even a rejected
                        // batch keeps the new EndAt. Example: StartAt 20:00:00 with
                        // DurationInSeconds 5400 gives EndAt 21:30:00.
                        scheduleItem.EndAt = scheduleItem.StartAt.AddSeconds(localContentForId.DurationInSeconds);
                        importableItems.Add(new ScheduleImportItem(scheduleItem, localContentForId));
                    }
                }
            }

            if (importableItems.Count != scheduleItems.Count())
            {
                _logger.TraceWarning(String.Format("An unmatched number of scheduled items were discovered: received={0}, parsed={1}", scheduleItems.Count(), importableItems.Count));
                // Listeners receive only the film ids that had no local content; no entries are
                // imported.
                _scheduleImportMissingItemsEvent.Publish(missingFilmIds);
                return ImportResult.NoMatch;
            }

            _scheduleController.ImportScheduleItems(importableItems);

            if (ScheduleImported != null)
            {
                ScheduleImported(this, EventArgs.Empty);
            }

            _addSystemMessageEvent.Publish(new AddSystemMessageEventArgs(SystemMessageSource.Watchdog, Severity.Information, "Galtetec schedule has been imported succesfully"));

            // The controller imports overlapping items too, marking them: they are reported as conflicts.
            return scheduleItems.Any(x => x.ScheduleConflictType != ScheduleConflictType.None) ? ImportResult.Conflicts : ImportResult.Success;
        }
        #endregion
    }
}
