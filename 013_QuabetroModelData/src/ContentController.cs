/*
 * Stores and maintains content records and their media files. Each call opens its own short-lived
 * data context to add, update, extend, delete or query Content rows. Galtetec items come in either
 * directly or through FlushQueue, which turns each download queue row into an AddGaltetecContent
 * call; that call inserts or updates by film id and moves the film file into a directory of
 * GUID-named files. Deletion first asks the imported controllers to remove related film metadata
 * and schedules (and, in the collection overload, intermissions and lineup entries), then removes
 * the row and its file. Most changes then raise ContentEdited and publish a system message.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ComponentModel.Composition;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Shared;

namespace Quabetro.Model.Data
{
    /// <summary>
    /// Exported under both contracts, so imports of either interface are satisfied by this class.
    /// </summary>
    [Export(typeof (IContentController))]
    [Export(typeof(IDownloadContentQueueController))]
    internal class ContentController : Controller, IContentController, IDownloadContentQueueController
    {
        /// <summary>
        /// Names longer than this are cut to their first 200 characters in AddCustomContent,
        /// PrivateAddGaltetecContent and PrivateUpdateGaltetecContent; e.g. a 250-character name
        /// keeps characters 0 to 199.
        /// </summary>
        private const int MaxLengthContentName = 200;

        /// <summary>
        /// AllowRecomposition lets the container replace this field if the exported schedule
        /// controller changes after composition; both IContent Delete overloads use it to remove
        /// scheduled items before the row goes.
        /// </summary>
        [Import(AllowRecomposition = true)]
        private IScheduleController _scheduleController;

        [Import]
        private IIntermissionController _intermissionController;

        [Import]
        private IFilmMetadataController _filmMetadataController;

        /// <summary>
        /// AllowDefault lets composition succeed with null when no lineup controller is exported;
        /// in the collection Delete the call on it sits inside a try/catch, so a null controller
        /// there is logged as an error instead of stopping the loop.
        /// </summary>
        [Import(AllowDefault = true)]
        private ILineupController _lineupController;

        /// <summary>
        /// Raised after inserts, updates and deletes with the affected content and its EditType;
        /// every raise is guarded by a null check, so nothing happens when no one has subscribed.
        /// </summary>
        public event EventHandler<ContentEditedEventArgs> ContentEdited;

        /// <summary>
        /// Decides between insert and update by Galtetec film id, raises ContentEdited with the
        /// matching EditType, then publishes an "Added content" message in both cases.
        /// </summary>
        public IContent AddGaltetecContent(AddGaltetecContentParams addGaltetecContentParams)
        {
            Logger.TraceInformation("Adding Galtetec Content");
            Logger.TraceInformation("\tName = {0}", addGaltetecContentParams.Name);
            Logger.TraceInformation("\tGaltetecFilmId = {0}", addGaltetecContentParams.GaltetecFilmId);
            Logger.TraceInformation("\tDurationInSeconds = {0}", addGaltetecContentParams.DurationInSeconds);
            Logger.TraceInformation("\tCurrentFileLocation = {0}", addGaltetecContentParams.FilmMovieFilename);

            Content newContent;
            EditType editType;

            // This context is disposed before either helper runs; the helpers open their own
            // contexts, so the found entity is used only for its ContentId.
            using (var context = GetNewContext())
            {
                newContent =
                    context.Content.FirstOrDefault(x => x.GaltetecFilmId == addGaltetecContentParams.GaltetecFilmId);
            }

            // When IsCinemaPlayer is set, a new row is inserted even if a row with the same film
            // id already exists.
            if (newContent == null || addGaltetecContentParams.IsCinemaPlayer)
            {
                editType = EditType.Insert;
                newContent = PrivateAddGaltetecContent(addGaltetecContentParams);
            }
            else
            {
                Logger.TraceInformation("\tActually updating current = {0}", newContent.ContentId);

                editType = EditType.Update;
                newContent = PrivateUpdateGaltetecContent(newContent.ContentId, addGaltetecContentParams);
            }

            // The event is raised before the system message is published.
            if(ContentEdited!= null)
            {
                ContentEdited(this, new ContentEditedEventArgs(newContent, editType));                
            }

            AddSystemMessageEvent.Publish(new AddSystemMessageEventArgs(
                                              SystemMessageSource.ApplicationEngine,
                                              Severity.Information,
                                              new[] { "Added content " + newContent.Name }));

            return newContent;
        }

        /// <summary>
        /// Changes only the license end and keeps the start. First throws when no content has this
        /// film id. The event and message go out while the context is still open.
        /// </summary>
        public IContent Extend(int filmId, DateTime licenseEndDate)
        {
            using (var context = GetNewContext())
            {
                Content content =
                    context.Content.Where(p => p.GaltetecFilmId == filmId).First();
                content.GaltetecLicenseEnd = licenseEndDate;
                context.SaveChanges();
                if(ContentEdited!=null)
                {
                    ContentEdited(this, new ContentEditedEventArgs(content, EditType.Update));    
                }
                // The message parts are separate array elements: the name prefix, " to ", and the
                // date in its default string form.
                AddSystemMessageEvent.Publish(new AddSystemMessageEventArgs(
                                                  SystemMessageSource.ApplicationEngine,
                                                  Severity.Information,
                                                  new[]
                                                      {
                                                          "Extended content " + content.Name, " to ",
                                                          licenseEndDate.ToString()
                                                      }));
                return content;
            }
        }

        /// <summary>
        /// Sets both license bounds, which GetContentProvisionedFor compares against the requested
        /// day; otherwise it behaves like the single-date overload.
        /// </summary>
        public IContent Extend(int filmId, DateTime start, DateTime end)
        {
            using (var context = GetNewContext())
            {
                Content content =
                    context.Content.Where(p => p.GaltetecFilmId == filmId).First();
                content.GaltetecLicenseStart = start;
                content.GaltetecLicenseEnd = end;
                context.SaveChanges();
                if (ContentEdited != null)
                {
                    ContentEdited(this, new ContentEditedEventArgs(content, EditType.Update));
                }
                AddSystemMessageEvent.Publish(new AddSystemMessageEventArgs(
                                                  SystemMessageSource.ApplicationEngine,
                                                  Severity.Information,
                                                  new[]
                                                      {
                                                          "Extended content " + content.Name, " to ",
                                                          start.ToString(),
                                                          end.ToString()
                                                      }));
                return content;
            }
        }

        /// <summary>
        /// Content that reports an Error is refused with a BusinessException before the database is
        /// touched. Otherwise the detached object is attached to a new context in the Modified
        /// state and saved.
        /// </summary>
        public void Update(IContent content)
        {
            if (content.Error != null) throw new BusinessException(content.Error);

            using (var context = GetNewContext())
            {
                context.AttachAndSetState(content, EntityState.Modified);
                context.SaveChanges();
            }
            if(ContentEdited != null)
            {
                ContentEdited(this, new ContentEditedEventArgs(content, EditType.Update));
            }
        }

        /// <summary>
        /// Loads the row by id, replaces only FileDetails, and raises ContentEdited with the loaded
        /// entity after its context is disposed; First throws when the id is unknown.
        /// </summary>
        public void Update(int contentId, string fileDetails)
        {
            Content content;
            using(var context = GetNewContext())
            {
                content = context.Content.First(x => x.ContentId == contentId);
                content.FileDetails = fileDetails;
                context.SaveChanges();
            }

            if(ContentEdited != null)
            {
                ContentEdited(this, new ContentEditedEventArgs(content, EditType.Update));
            }
        }

        /// <summary>
        /// Only HashCode changes; unlike the other updates, this raises no event and publishes no
        /// message.
        /// </summary>
        public void UpdateHashCode(int contentId, string hash)
        {
            using(var context = GetNewContext())
            {
                context.Content.First(x => x.ContentId == contentId).HashCode = hash;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// First throws when the id is absent; the returned entity is used after its context has
        /// been disposed.
        /// </summary>
        public IContent GetById(int contentId)
        {
            using (var context = GetNewContext())
            {
                return context.Content.Where(p => p.ContentId == contentId).First();
            }
        }

        /// <summary>
        /// will return deleted content
        /// </summary>
        public IContent Delete(int filmId)
        {
            // Returns null without publishing anything when no content has this film id.
            using (var context = GetNewContext())
            {
                Content content =
                    context.Content.Where(p => p.GaltetecFilmId == filmId).FirstOrDefault();
                if (content == null) return null;

                AddSystemMessageEvent.Publish(new AddSystemMessageEventArgs(
                                                  SystemMessageSource.ApplicationEngine,
                                                  Severity.Information,
                                                  new[] { "deleting content ", content.Name }));
                // The entity is detached here so the IContent overload can attach it to its own
                // context and mark it deleted; that overload also raises the event and the
                // "deleted content" message.
                context.Detach(content);
                Delete(content);

                return content;
            }
        }

        /// <summary>
        /// Returns a collection of integers that represent all the film ids not known in the content table
        /// </summary>
        /// <param name="filmdIds">
        /// The film ids.
        /// </param>
        /// <returns>
        /// A <see cref="IEnumerable<int>"/>
        /// </returns>
        public IEnumerable<int> FilmIdsNotLoaded(IEnumerable<Int32> filmdIds)
        {
            // Contains on the input collection is applied inside the database query, so only ids
            // from the input that are loaded come back.
            using(var context = GetNewContext())
            {
                var loaded = context.Content.Where(p => p.GaltetecFilmId != null && filmdIds.Contains(p.GaltetecFilmId.Value))
                    .Select(p => p.GaltetecFilmId.Value);

                // Except yields distinct values, so duplicates in the input collapse: input
                // {5,5,7,7} with 5 loaded yields {7}. ToArray runs the query before the context is
                // disposed.
                return filmdIds.Except(loaded).ToArray();
            }
        }

        /// <summary>
        /// Returns a collection of I content that compiles the set of all
        /// that intersect the supplied id collection
        /// </summary>
        /// <param name="galtetecFilmIds">
        /// The galtetec film ids.
        /// </param>
        /// <returns>
        /// A <see cref="IEnumerable<IContent>"/>
        /// </returns>
        public IEnumerable<IContent> GetContentsByGaltetecIds(IEnumerable<int> galtetecFilmIds)
        {
            using (var context = GetNewContext())
            {
                // Rows without a film id are excluded; ToArray materializes the results before the
                // context is disposed.
                return context.Content.Where(p => p.GaltetecFilmId != null && galtetecFilmIds.Contains(p.GaltetecFilmId.Value)).ToArray();
            }
        }

        /// <summary>
        /// Returns all content whose license ended yesterday or earlier
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerable<IContent>"/>
        /// </returns>
        public IEnumerable<IContent> GetExpired()
        {
            using (var context = GetNewContext())
            {
                // yesterday is the previous day at 00:00. Run on the 10th, an end of the 9th at
                // 00:00 or any earlier end matches, and an end on the 10th does not.
                var yesterday = DateTime.Today.Subtract(TimeSpan.FromDays(1));
                return
                    context.Content.Where(p => (null != p.GaltetecLicenseEnd) && (p.GaltetecLicenseEnd.Value <= yesterday)).
                        ToArray();
            }
        }

        /// <summary>
        /// will return any content that may need to be played on a certain date (based on license), AND THE IMPORTANT PART, all non galtetec content - native
        /// to the application.
        /// </summary>
        /// <param name="date">
        /// The date.
        /// </param>
        /// <returns>
        /// A <see cref="IEnumerable<IContent>"/>
        /// </returns>
        public IEnumerable<IContent> GetContentProvisionedFor(DateTime date)
        {
            // Time of day is dropped so that a license is tested by day: for 10th 14:30 the day is
            // 10th 00:00, and a license from 10th 00:00 to 10th 00:00 is included.
            DateTime day = date.Date;
            using (var context = GetNewContext())
            {
                // This query is not run on its own; it is composed into the Union below, so a
                // single database query runs at ToArray. Union also removes any row that is in
                // both sets.
                var noGaltetecInfo = context.Content.Where(p => p.GaltetecFilmId == null);

                return
                    context.Content.Where(
                        p => p.GaltetecLicenseStart != null && p.GaltetecLicenseEnd != null &&
                             p.GaltetecLicenseStart.Value <= day && p.GaltetecLicenseEnd.Value >= day).Union(noGaltetecInfo)
                        .ToArray();
            }
        }


        /// <summary>
        /// Returns list of content ids where that content does NOT have any schedules >= to the supplied date
        /// </summary>
        /// <param name="contentIds">
        /// </param>
        /// <param name="dateTime">
        /// </param>
        /// <returns>
        /// </returns>
        public IEnumerable<int> ContentWithNoOustandingSchedulesFrom(IEnumerable<int> contentIds, DateTime dateTime)
        {
            using (var context = GetNewContext())
            {
                // Only schedules starting on or after midnight of the given date count: for 10th
                // 18:00, a schedule at 10th 09:00 still counts as outstanding.
                var scheduledContentIds = context.Schedule.Where(p => contentIds.Contains(p.ContentId) && p.StartOn >= dateTime.Date).
                    Select(p => p.ContentId).ToArray();

                // Except also collapses duplicate ids in the input.
                return contentIds.Except(scheduledContentIds).ToArray();
            }
        }

        /// <summary>
        /// Returns the list of content objects that have the supplied hashcode
        /// </summary>
        /// <param name="distinctHashcodes"></param>
        /// <returns></returns>
        public IEnumerable<IContent> GetContentByHashcode(IEnumerable<string> distinctHashcodes)
        {
            using (var context = GetNewContext())
            {
                // One hash can match several rows, and all of them are returned; ToArray
                // materializes them before the context is disposed.
                return context.Content.Where(x => distinctHashcodes.Contains(x.HashCode)).ToArray();
            }
        }

        /// <summary>
        /// Will attempt to delete the file that corresponds to this content 
        /// will return the schedules that were deleted along with the content
        /// </summary>
        public IEnumerable<ISchedule> Delete(IContent content)
        {
            // Order matters here: film metadata for movies, then schedules, then the row, then the
            // file, then the event and message. An Error on the content throws before any of these
            // steps.
            if (content.Error != null) throw new BusinessException(content.Error);

            using (var context = GetNewContext())
            {
                // Only Movie content has film metadata to remove; GaltetecFilmId.Value is read
                // here, so a movie is expected to carry a film id.
                if (content.ContentType == ContentType.Movie)
                {
                    // remove film metadata associated with this content
                    _filmMetadataController.Delete(content.GaltetecFilmId.Value);
                }

                // Schedules are removed before the row is marked deleted. The collection returned
                // from this call is what the caller receives.
                IEnumerable<ISchedule> schedules = _scheduleController.TryToDeleteAnyScheduledItem(content);

                // The row is deleted and saved before the file is touched, so a later file failure
                // leaves the database change in place and is only logged.
                context.AttachAndSetState(content, EntityState.Deleted);
                context.SaveChanges();

                // A missing file is only logged as a warning; the delete still counts as done.
                if (File.Exists(content.FilePath))
                {
                    try
                    {
                        // Clearing the attributes first lets a read-only file be deleted; any
                        // failure is logged as a warning and not rethrown.
                        File.SetAttributes(content.FilePath, FileAttributes.Normal);
                        File.Delete(content.FilePath);
                    }
                    catch(Exception e)
                    {
                        Logger.TraceWarning(
                            "Exception thrown when trying to delete file '{0}' --- Details: {1}",
                            content.FilePath,
                            e);
                    }
                }
                else
                {
                    Logger.TraceWarning("Requesting Delete() and we can't find file: " + content.FilePath);
                }

                // the idea here is that I have been told not to call the public methods, I can therefore simulate the event
                // before calling some comms
                if(ContentEdited != null)
                {
                    ContentEdited(this, new ContentEditedEventArgs(content, EditType.Delete));    
                }

                AddSystemMessageEvent.Publish(new AddSystemMessageEventArgs(
                                                  SystemMessageSource.ApplicationEngine,
                                                  Severity.Information,
                                                  new[] { "deleted content ", content.Name }));

                return schedules;
            }
        }

        /// <summary>
        /// Same as the single content Delete except takes a collection
        /// This method will return information on any schedule that might take place in the future, as it is deleting this content and will
        /// remove said schedules
        /// </summary>
        /// <param name="contents"></param>
        /// <returns></returns>
        public ScheduleDeleteInfo Delete(IEnumerable<IContent> contents)
        {
            // Items are processed in order and saved one by one, so a BusinessException on a later
            // item leaves earlier items already deleted, with no events or messages raised for
            // them.
            using (var context = GetNewContext())
            {
                // Collects the deleted schedules of all items for the returned ScheduleDeleteInfo.
                var schedules = new List<ISchedule>();
                foreach (IContent content in contents)
                {
                    if (content.Error != null) throw new BusinessException(content.Error);

                    if (content.ContentType == ContentType.Movie)
                    {
                        // remove film metadata associated with this content
                        _filmMetadataController.Delete(content.GaltetecFilmId.Value);
                    }

                    // Please note, I normally would not pass in the scheduleController, but since the interface to provide these notifications are within 
                    // a different hierarchy grouping (application controller vs model controller) I had to be creative
                    var deletedContentSchedules = _scheduleController.TryToDeleteAnyScheduledItem(content);

                    // The guard keeps a null or empty result out of AddRange.
                    if (!deletedContentSchedules.IsNullOrEmpty())
                    {
                        schedules.AddRange(deletedContentSchedules);
                    }
                    // Removes the intermission data for the content. This call is not wrapped in a
                    // try/catch, so an exception here stops the loop.
                    _intermissionController.Delete(content);

                    try
                    {
                        // Every lineup entry that points at this content is removed by its
                        // LineupId; any exception, including a null lineup controller, is logged
                        // and the deletion goes on.
                        _lineupController.GetLineup().Where(x => x.ContentId == content.ContentId).ForEach(
                            x => _lineupController.Remove(x.LineupId));
                    }
                    catch(Exception e)
                    {
                        // just being safe
                        Logger.TraceError("Error thrown when trying to remove content # {0} from lineup: {1}", content.ContentId, e);
                    }

                    // Each item is saved on its own, before its file is deleted.
                    context.AttachAndSetState(content, EntityState.Deleted);
                    context.SaveChanges();

                    // File handling matches the single Delete: a missing file or a failed delete
                    // is logged as a warning and not rethrown.
                    if (File.Exists(content.FilePath))
                    {
                        try
                        {
                            File.SetAttributes(content.FilePath, FileAttributes.Normal);
                            File.Delete(content.FilePath);
                        }
                        catch (Exception e)
                        {
                            Logger.TraceWarning(
                                "Exception thrown when trying to delete file '{0}' --- Details: {1}",
                                content.FilePath,
                                e);
                        }
                    }
                    else
                    {
                        Logger.TraceWarning("Requesting Delete() and we can't find file: " + content.FilePath);
                    }
                }
                // due to the client's response time, we would like to give this information first back to the user
                foreach (var content in contents.ToArray())
                {
                    // the idea here is that I have been told not to call the public methods, I can therefore simulate the event
                    // before calling some comms
                    if (ContentEdited != null)
                    {
                        ContentEdited(this, new ContentEditedEventArgs(content, EditType.Delete));
                    }

                    AddSystemMessageEvent.Publish(new AddSystemMessageEventArgs(
                                                      SystemMessageSource.ApplicationEngine,
                                                      Severity.Information,
                                                      new[] { "deleted content ", content.Name }));
                }

                // Returns the input contents together with all schedules collected across the
                // items.
                return new ScheduleDeleteInfo(contents, schedules);
            }
        }

        /// <summary>
        /// Copies the source file, leaving the original in place, then reads video details, hashes
        /// the copy and inserts a row. Any exception is logged and rethrown, and a copy already
        /// made is left on disk.
        /// </summary>
        public IContent AddCustomContent(string name, string path, Int32 totalSeconds)
        {
            try
            {
                using (var context = GetNewContext())
                {
                    // The directory is created on demand; MakeProtectedFilename with
                    // ContentType.Other points into it.
                    if (!Directory.Exists(AppConfiguration.CustomContentDirectory))
                        Directory.CreateDirectory(AppConfiguration.CustomContentDirectory);

                    // The file gets a new GUID-based name, so the copy does not collide with files
                    // already in the directory.
                    var protectedFilename = MakeProtectedFilename(path, ContentType.Other);

                    File.Copy(path, protectedFilename);

                    // Details are read from the copy, not from the source path.
                    var details = Quabetro.Shared.Utility.GetVideoDetails(protectedFilename);

                    string hash;
                    // Computes the MD5 of the copied file through a 1,200,000-byte buffer; the
                    // digest becomes a string through the ToHexString extension and is stored as
                    // HashCode, which GetContentByHashcode matches against.
                    using (var hasher = new MD5CryptoServiceProvider())
                    {
                        using (var buffer = new BufferedStream(File.OpenRead(protectedFilename), 1200000))
                        {
                            hash = hasher.ComputeHash(buffer).ToHexString();
                        }
                    }

                    // No Galtetec fields are set, so the row has a null film id and
                    // GetContentProvisionedFor returns it for every date.
                    var newContent = new Content
                    {
                        Name = name.Length > MaxLengthContentName ? name.Substring(0, MaxLengthContentName) : name,
                        FilePath = protectedFilename,
                        DurationInSeconds = totalSeconds,
                        FileDetails = details,
                        HashCode = hash,
                        InsertedOn = DateTime.Now
                    };

                    context.AddToContent(newContent);
                    context.SaveChanges();

                    // Here the message is published before the event, the reverse of
                    // AddGaltetecContent.
                    AddSystemMessageEvent.Publish(new AddSystemMessageEventArgs(
                                                      SystemMessageSource.ApplicationEngine,
                                                      Severity.Information,
                                                      new[] { "Added content ", newContent.Name }));

                    if(ContentEdited != null)
                    {
                        ContentEdited(this, new ContentEditedEventArgs(newContent, EditType.Insert));    
                    }

                    return newContent;
                }
            }
            catch(Exception e)
            {
                Logger.TraceError("Error adding custom content {0}", e);
                throw;
            }
        }

        /// <summary>
        /// this will only pull from the currently selected "library"
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IContent> GetAllContent()
        {
            // Select(p => p) adds nothing; the whole Content set is loaded into an array.
            using (var context = GetNewContext())
            {
                return context.Content.Select(p => p).ToArray();
            }
        }

        /// <summary>
        /// The predicate goes to the query provider before ToArray, so it may use only members the
        /// provider can translate.
        /// </summary>
        public IEnumerable<IContent> GetAllContent(Expression<Func<IContent, bool>> predicate)
        {
            using (var context = GetNewContext())
            {
                return context.Content.Where(predicate).ToArray();
            }
        }

        /// <summary>
        /// Serializes FlushQueue so two concurrent calls do not import the same queue rows.
        /// </summary>
        private readonly Object _lock = new Object();

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check,
        /// unlike ContentEdited.
        /// </summary>
        public event Action<string> FileMoveStarted = filename => { };
        public event Action<string> FileMoveEnded = filename => { };

        /// <summary>
		/// The flush queue.
		/// </summary>
		/// <returns> An <see cref="IEnumerable<int>"/> that includes the galtetec film id's of items we discovered
		/// </returns>
		public IEnumerable<int> FlushQueue()
        {
            // Each queue row is imported through AddGaltetecContent. A row whose import throws is
            // logged and left in the queue for a later flush; rows that succeed are deleted
            // together at the end.
            lock (_lock)
            {
                using (var context = GetNewContext())
                {
                    var handledQueueItems = new List<ContentDownloadQueue>();
                    // The queue set is enumerated from this context, while AddGaltetecContent
                    // opens its own contexts for the content writes.
                    foreach (var downloadQueueItem in context.ContentDownloadQueue)
                    {
                        try
                        {
                            // created this event model for a one off side scenario, new content is moved automatically into this applications
                            // incoming directory, but feedback was wanted when the file had fully moved, we now have an extremely hacky way
                            // to handle that
                            FileMoveStarted(downloadQueueItem.FilePath);

                            // A zero or negative duration is replaced by probing the file with
                            // FfmpegWrapper before the import; the wrapper is disposed right after
                            // the probe.
                            if (downloadQueueItem.DurationInSeconds <= 0)
                            {
                                // there is a startup scenario where someone supplies a 0 duration, since we have no afr file details for this
                                // piece of content, we will need to do it ourselves
                                Logger.TraceWarning("We do not have a runtime for {0}", downloadQueueItem.FilePath);
                                using(var wrapper = new FfmpegWrapper())
                                {
                                    var duration = wrapper.GetDuration(downloadQueueItem.FilePath);
                                    Logger.TraceWarning("overwriting duration to {0}", duration);
                                    downloadQueueItem.DurationInSeconds = duration;
                                }
                            }

                            // The film file named by the queue row is moved, not copied, by the
                            // add or update helper this call reaches.
                            AddGaltetecContent(new AddGaltetecContentParams(
                                                downloadQueueItem.GaltetecFilmId,
                                                downloadQueueItem.GaltetecFilmVersion,
                                                downloadQueueItem.GaltetecFilmFormat,
                                                downloadQueueItem.DurationInSeconds,
                                                downloadQueueItem.Name,
                                                downloadQueueItem.Rating,
                                                downloadQueueItem.GaltetecLicenseStart,
                                                downloadQueueItem.GaltetecLicenseEnd,
                                                downloadQueueItem.FilePath, null, null, true));
                            // FileMoveEnded is raised only on success; when AddGaltetecContent
                            // throws, listeners see a start without an end.
                            FileMoveEnded(downloadQueueItem.FilePath);
                            // Only rows that finish without an exception are recorded for removal.
                            handledQueueItems.Add(downloadQueueItem);
                        }
                        catch(Exception e)
                        {
                            Logger.TraceError("Error flushing queue for swankfilmid {0} and id {1} -- {2}",
                                downloadQueueItem.GaltetecFilmId, downloadQueueItem.Id,
                                e);
                        }
                    }

                    // The save is skipped when no row was handled. The ids returned are the film
                    // ids of the handled rows only, taken from the in-memory list.
                    if(handledQueueItems.Count > 0)
                    {
                        // Each handled row is marked deleted, and all of them are removed in one
                        // SaveChanges.
                        handledQueueItems.ForEach(context.DeleteObject);
                        context.SaveChanges();
                    }

                    // returning the list of the corresponding swankfilmids we have discovered
                    return handledQueueItems.Select(x => x.GaltetecFilmId);
                }
            }
        }

        /// <summary>
        /// Replaces the film and art files of an existing row, reusing the old film path when the
        /// old file can be deleted, then overwrites the metadata. GaltetecFilmId and InsertedOn
        /// keep their stored values.
        /// </summary>
        private Content PrivateUpdateGaltetecContent(int contentId, AddGaltetecContentParams addGaltetecContentParams)
        {
            using (var context = GetNewContext())
            {
                // The row is reloaded in this context so that the changes below are tracked and
                // saved.
                var current = context.Content.First(x => x.ContentId == contentId);
                var oldLocation = current.FilePath;

                try
                {
                    // Deleting the old file frees its path for the new film; e.g. old path X is
                    // deleted and the new film is moved to X.
                    File.SetAttributes(oldLocation, FileAttributes.Normal);
                    File.Delete(oldLocation);
                }
                catch (Exception e)
                {
                    Logger.TraceError(
                        "We could not delete file {0} so we will have to make a new one for the FilePath {1}",
                        oldLocation, e);

                    // If the old file is missing or locked, SetAttributes or Delete throws and the
                    // film gets a new GUID path instead.
                    oldLocation = MakeProtectedFilename(addGaltetecContentParams.FilmMovieFilename, ContentType.Movie);
                }

                // move the files into a protected area
                try
                {
                    // File.Move fails when the destination exists or the source is missing; the
                    // retry below uses a new GUID path.
                    File.Move(addGaltetecContentParams.FilmMovieFilename, oldLocation);
                }
                catch (Exception e)
                {
                    Logger.TraceError("We could not move film {0} to {1} -- {2}",
                                      addGaltetecContentParams.FilmMovieFilename, oldLocation, e);
                    Logger.TraceError("Going to try to make a new filename for it");

                    oldLocation = MakeProtectedFilename(addGaltetecContentParams.FilmMovieFilename, ContentType.Movie);

                    try
                    {
                        File.Move(addGaltetecContentParams.FilmMovieFilename, oldLocation);    
                    }
                    catch (Exception ee)
                    {
                        Logger.TraceError("We could AGAIN not move film {0} to {1} -- {2}",
                                      addGaltetecContentParams.FilmMovieFilename, oldLocation, ee);
                        // The second failure is rethrown before SaveChanges, so the row keeps its
                        // stored values.
                        throw;
                    }
                }

                // if there is no art file provided, we can omit this step

                var oldArt = current.FilmArtPath;
                try
                {
                    // A missing or empty old art path is skipped without error; new art then gets a
                    // new path, as on insert.
                    if (!string.IsNullOrEmpty(oldArt) && File.Exists(oldArt))
                    {
                        File.SetAttributes(oldArt, FileAttributes.Normal);
                        File.Delete(oldArt);
                    }
                }
                catch (Exception e)
                {
                    Logger.TraceError("We are trying to delete current art {0} but errored {1}", oldArt, e);
                    oldArt = !string.IsNullOrEmpty(addGaltetecContentParams.OptionalFilmArtFilename)
                                 ? MakeProtectedFilename(addGaltetecContentParams.OptionalFilmArtFilename,
                                                         ContentType.Movie)
                                 : null;
                }
                // If no art path is left but new art is supplied, a new path is allocated, as on
                // insert.
                if (string.IsNullOrEmpty(oldArt) && !string.IsNullOrEmpty(addGaltetecContentParams.OptionalFilmArtFilename))
                {
                    oldArt = MakeProtectedFilename(addGaltetecContentParams.OptionalFilmArtFilename, ContentType.Movie);
                }

                // When no new art is supplied but an old art path remains, File.Copy throws on the
                // null or empty source; that is caught, and FilmArtPath ends up null.
                if (!string.IsNullOrEmpty(oldArt))
                {
                    try
                    {
                        File.Copy(addGaltetecContentParams.OptionalFilmArtFilename, oldArt);
                    }
                    catch (Exception e)
                    {
                        Logger.TraceError("We had an issue copying art {0} to {1}, error = {2}",
                                          addGaltetecContentParams.OptionalFilmArtFilename, oldArt, e);
                        oldArt = null;
                    }
                }

                // Details are read from the film at its final location.
                var details = Quabetro.Shared.Utility.GetVideoDetails(oldLocation);

                current.GaltetecFilmVersion = addGaltetecContentParams.GaltetecFilmVersion;
                current.GaltetecFilmFormat = addGaltetecContentParams.GaltetecFilmFormat;
                current.DurationInSeconds = addGaltetecContentParams.DurationInSeconds;
                current.Name = addGaltetecContentParams.Name.Length > MaxLengthContentName
                                   ? addGaltetecContentParams.Name.Substring(0, MaxLengthContentName)
                                   : addGaltetecContentParams.Name;
                current.Rating = addGaltetecContentParams.Rating;
                current.GaltetecLicenseStart = addGaltetecContentParams.LicenseStart;
                current.GaltetecLicenseEnd = addGaltetecContentParams.LicenseEnd;
                current.Synopsis = addGaltetecContentParams.Synopsis;
                current.FilePath = oldLocation;
                current.FilmArtPath = oldArt;
                current.FileDetails = details;
                // The hash comes from the parameters and is not computed here, unlike in
                // AddCustomContent.
                current.HashCode = addGaltetecContentParams.HashCode;

                // All field changes are written in one save; file moves and deletes done above are
                // not undone if this throws.
                context.SaveChanges();

                return current;
            }
        }

        /// <summary>
        /// Moves the film into the Galtetec directory under a new GUID name, copies the optional
        /// art, reads details and inserts the row. A failed film move rethrows before any row is
        /// written; a failed art copy only leaves FilmArtPath null.
        /// </summary>
        private Content PrivateAddGaltetecContent(AddGaltetecContentParams addGaltetecContentParams)
        {
            var newLocation = MakeProtectedFilename(addGaltetecContentParams.FilmMovieFilename, ContentType.Movie);
            string newArtLocation = null;

            if (!string.IsNullOrEmpty(addGaltetecContentParams.OptionalFilmArtFilename))
            {
                // An art path is allocated only when an art file is supplied.
                newArtLocation = MakeProtectedFilename(addGaltetecContentParams.OptionalFilmArtFilename, ContentType.Movie);
            }
            // move the files into a protected area
            try
            {
                File.Move(addGaltetecContentParams.FilmMovieFilename, newLocation);
            }
            catch (Exception e)
            {
                Logger.TraceError("We could not move film {0} to {1} -- {2}", addGaltetecContentParams.FilmMovieFilename, newLocation, e);
                throw;
            }

            if (!string.IsNullOrEmpty(newArtLocation))
            {
                try
                {
                    // copy the art over
                    File.Copy(addGaltetecContentParams.OptionalFilmArtFilename, newArtLocation);
                }
                catch(Exception e)
                {
                   Logger.TraceError("We had an issue copying art {0} to {1}, error = {2}",
                                          addGaltetecContentParams.OptionalFilmArtFilename, newArtLocation, e);
                    newArtLocation = null;
                }
            }

            // Details are read from the moved film, after the move has succeeded.
            var details = Quabetro.Shared.Utility.GetVideoDetails(newLocation);

            using (var context = GetNewContext())
            {
                var newContent = new Content
                                     {
                                         Name = addGaltetecContentParams.Name.Length >
                                                MaxLengthContentName
                                                    ? addGaltetecContentParams.Name.Substring(0,
                                                                                           MaxLengthContentName)
                                                    : addGaltetecContentParams.Name,
                                         DurationInSeconds = addGaltetecContentParams.DurationInSeconds,
                                         GaltetecFilmId = addGaltetecContentParams.GaltetecFilmId,
                                         GaltetecFilmVersion = addGaltetecContentParams.GaltetecFilmVersion,
                                         GaltetecFilmFormat = addGaltetecContentParams.GaltetecFilmFormat,
                                         Rating = addGaltetecContentParams.Rating,
                                         GaltetecLicenseStart = addGaltetecContentParams.LicenseStart,
                                         GaltetecLicenseEnd = addGaltetecContentParams.LicenseEnd,
                                         FilePath = newLocation,
                                         FilmArtPath = newArtLocation,
                                         Synopsis = addGaltetecContentParams.Synopsis,
                                         FileDetails = details,
                                         HashCode = addGaltetecContentParams.HashCode,
                                         InsertedOn = DateTime.Now
                                     };

                // The row is inserted and saved in this context; the returned entity carries the
                // key set by the save.
                context.Content.AddObject(newContent);
                context.SaveChanges();

                return newContent;
            }
        }

        /// <summary>
        /// Movie files go to GaltetecContentDirectory and all others to CustomContentDirectory,
        /// named with a new GUID, an underscore and the source extension. GetExtension includes the
        /// dot, so "film.mp4" becomes "&lt;guid&gt;_.mp4". Only the path is built; no file is
        /// created.
        /// </summary>
        private string MakeProtectedFilename(string originalFilename, ContentType contentType)
        {
            return Path.Combine(
                contentType == ContentType.Movie ? AppConfiguration.GaltetecContentDirectory : AppConfiguration.CustomContentDirectory, Guid.NewGuid() + "_" +
                Path.GetExtension(originalFilename));
        }
    }
}
