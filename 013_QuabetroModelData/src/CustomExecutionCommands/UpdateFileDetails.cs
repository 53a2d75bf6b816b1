using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Quabetro.Shared;

namespace Quabetro.Model.Data.CustomExecutionCommands {
    /// <summary>
    /// Startup command that backfills ffmpeg details and MD5 hashes for stored content. It runs in
    /// the background so startup does not wait.
    /// </summary>
    internal class UpdateFileDetails : StartupExecutionCommand {
        private FfmpegWrapper _examinerWrapper;

        [Import]
        private IContentController ContentController { get; set; }

        public override Func<bool> Function {
            get {
                return delegate {
                    Task
                        .Factory
                        .StartNew(LoadVideoDetails)
                        .ContinueWith(LogError, TaskContinuationOptions.OnlyOnFaulted);
                    // Returns true straight away. Failures only reach LogError and never the
                    // startup sequence.
                    return true;
                };
            }
        }

        private void LoadVideoDetails() {
            var allContent = ContentController.GetAllContent();

            var contentMissingFileDetails = allContent.Where(x => string.IsNullOrEmpty(x.FileDetails));
            if (!contentMissingFileDetails.IsNullOrEmpty()) {
                Logger.TraceInformation("Found {0} content items missing file details.  Beginning to generate and fill in missing values.", contentMissingFileDetails.Count());
                using (_examinerWrapper = new FfmpegWrapper()) {
                    // Locked files are skipped and counted as still missing, which triggers the
                    // retry below.
                    contentMissingFileDetails.ForEach(FillMissingFileDetails);
                }
                Logger.TraceInformation("Finished generating missing file details.");
            }
            else {
                Logger.TraceInformation("No loaded content was missing file details.");
            }

            var contentMissingHashCode = allContent.Where(x => string.IsNullOrEmpty(x.HashCode));
            if (!contentMissingHashCode.IsNullOrEmpty()) {
                Logger.TraceInformation("Found {0} content items missing a hash code.  Beginning to generate and fill in missing values.", contentMissingHashCode.Count());
                // This runs even when file details were filled, so one pass fills both fields
                // where it can.
                contentMissingHashCode.ForEach(FillMissingHashCode);
                Logger.TraceInformation("Finished generating missing hash codes.");
            }
            else {
                Logger.TraceInformation("No loaded content was missing a hash code.");
            }

            // Queries again so that values saved in this pass count.
            if (ContentController.GetAllContent().Any(x => string.IsNullOrEmpty(x.HashCode) || string.IsNullOrEmpty(x.FileDetails))) {
                Logger.TraceInformation("At least one piece of content was unable to have a hash code and/or file details generated.  Going to sleep for {0} minutes, and will try again.", 10);
                Thread.Sleep((10 * 60 * 1000));
                Logger.TraceInformation("Woke up after {0} minutes, and going to re-run the LoadVideoDetails() method.", 10);
                // Retry every 10 minutes (600000 ms) until everything is filled, holding a pool
                // thread while it sleeps. Each retry adds a stack frame.
                LoadVideoDetails();
            }
        }

        private void FillMissingHashCode(IContent content) {
            if (content.FilePath.IsFileLocked()) {
                return;
            }
            string hashCode;
            using (var md5 = new MD5CryptoServiceProvider()) {
                // Reads through a 1.2 MB buffer to cut down on small reads of large video files.
                using (var stream = new BufferedStream(File.OpenRead(content.FilePath), 1200000)) {
                    hashCode = md5.ComputeHash(stream).ToHexString();
                }
            }
            if (string.IsNullOrEmpty(hashCode)) {
                return;
            }
            ContentController.UpdateHashCode(content.ContentId, hashCode);
        }

        private void FillMissingFileDetails(IContent content) {
            if (content.FilePath.IsFileLocked()) {
                return;
            }

            var videoDetails = _examinerWrapper.GetVideoDetails(content.FilePath);

            if (string.IsNullOrEmpty(videoDetails)) {
                // A placeholder marks the item as done, so a file ffmpeg cannot read is not
                // retried forever.
                videoDetails = "Not Available";
            }

            ContentController.Update(content.ContentId, videoDetails);
        }

        private void LogError(Task task) {
            // The wrapper is disposed here too because a fault inside the using block may skip
            // normal disposal paths.
            if (_examinerWrapper != null) {
                _examinerWrapper.Dispose();
            }
            if (task.Exception != null) {
                // Only the first inner exception is logged.
                Logger.TraceError("We had an error updating db for file details and error was {0}", task.Exception.InnerException);
            }
        }
    }
}
