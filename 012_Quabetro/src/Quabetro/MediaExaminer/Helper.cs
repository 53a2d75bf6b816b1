/*
 * Wraps one FFmpeg-backed converter, created once per instance from the library files beside this
 * assembly, and uses its single shared property reader to validate a video, describe it, measure
 * its length or expose its properties. Each query has a short overload that passes null for the
 * optional paths and a full overload that does the work. The full overloads follow one pattern:
 * report a load failure if no converter exists, check the file, load it into the shared reader,
 * read the result, then close the file so the next call starts clean. Failures never throw; they
 * become strings in the messages output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CAVEditLib;

namespace Quabetro.MediaExaminer
{
    /// <summary>
    /// All queries on one instance reuse the same loaded-file slot, and every query except
    /// GetFileProperties closes its file before returning.
    /// </summary>
    public class Helper : IDisposable
    {
        private bool _disposed;
        private readonly string _pathToLibAv;
        /// <summary>
        /// This is null when the native library could not be loaded or after disposal, and every
        /// query checks it first.
        /// </summary>
        private ICAVConverter _converter;

        public Helper()
        {
            // The library is looked for in the folder that holds this assembly, not in the working
            // directory.
            this._pathToLibAv = Path.GetDirectoryName(Assembly.GetAssembly(typeof (Helper)).Location);
            var converterBuilder = new FfmpegConverter();
            this._converter = converterBuilder.GetConverter(this._pathToLibAv);
        }

        public bool IsVideoFileValid(string filePath, out IEnumerable<string> messages)
        {
            return this.IsVideoFileValid(filePath, out messages, null, null);
        }

        public bool IsVideoFileValid(string filePath, out IEnumerable<string> messages, string pathToXmlFile,
                                     string pathToLibFolder)
        {
            var innerMessages = new List<string>();
            bool result = false;
            if (_converter == null)
            {
                innerMessages.Add(string.Format("Unable to load FFMPEG parser for file {0}.  See log for more details.",
                                                filePath));
            }
            else
            {
                if (!File.Exists(filePath))
                {
                    innerMessages.Add(string.Format("Unable to access file {0}.", filePath));
                }
                else
                {
                    try
                    {
                        // The second argument is always empty. When loading returns false, no
                        // message is added and the result stays false.
                        var isLoaded = this._converter.AVPrope.LoadFile(filePath, string.Empty);
                        if (isLoaded)
                        {
                            // The auditor's out list replaces the local list. The XML path is null
                            // when the short overload is used.
                            result = VideoAuditor.IsAllowed(this._converter, out innerMessages, pathToXmlFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        innerMessages.Add(string.Format("Exception thrown: {0}", ex.Message));
                        result = false;
                    }
                    finally
                    {
                        // This runs on success, on failure and after an exception alike, so the
                        // shared reader is free for the next file.
                        if (this._converter.AVPrope != null)
                        {
                            this._converter.AVPrope.CloseFile();
                        }
                    }
                }
            }
            messages = innerMessages;
            return result;
        }

        public string GetFileDetail(string filePath, out IEnumerable<string> messages)
        {
            return this.GetFileDetail(filePath, out messages, null);
        }

        public string GetFileDetail(string filePath, out IEnumerable<string> messages, string pathToLibFolder)
        {
            var innerMessages = new List<string>();
            var result = string.Empty;
            if (_converter == null)
            {
                innerMessages.Add(string.Format("Unable to load FFMPEG parser for file {0}.  See log for more details.",
                                                filePath));
            }
            else
            {
                if (!File.Exists(filePath))
                {
                    innerMessages.Add(string.Format("Unable to access file {0}.", filePath));
                }
                else
                {
                    try
                    {
                        var isLoaded = this._converter.AVPrope.LoadFile(filePath, string.Empty);
                        if (isLoaded)
                        {
                            // A failed load leaves the result empty with no message, and an
                            // exception also resets it to empty.
                            result = this._converter.AVPrope.FileInfoText;
                        }
                    }
                    catch (Exception ex)
                    {
                        innerMessages.Add(string.Format("Exception thrown: {0}", ex.Message));
                        result = string.Empty;
                    }
                    finally
                    {
                        if (this._converter.AVPrope != null)
                        {
                            this._converter.AVPrope.CloseFile();
                        }
                    }
                }
            }
            messages = innerMessages;
            return result;
        }

        public int GetDuration(string filePath, out IEnumerable<string> messages)
        {
            return this.GetDuration(filePath, out messages, null);
        }

        public int GetDuration(string filePath, out IEnumerable<string> messages, string pathToLibFolder)
        {
            var innerMessages = new List<string>();
            var result = 0;
            if (_converter == null)
            {
                innerMessages.Add(string.Format("Unable to load FFMPEG parser for file {0}.  See log for more details.",
                                                filePath));
            }
            else
            {
                if (!File.Exists(filePath))
                {
                    innerMessages.Add(string.Format("Unable to access file {0}.", filePath));
                }
                else
                {
                    try
                    {
                        var isLoaded = this._converter.AVPrope.LoadFile(filePath, string.Empty);
                        // Unlike the other queries, a failed load is reported here, and the
                        // finally block still closes the file after this early return.
                        if (!isLoaded)
                        {
                            innerMessages.Add(string.Format("Unable to load FFMPEG parser for file {0}.  See log for more details.",
                                                filePath));
                            messages = innerMessages;
                            return 0;
                        }
                        decimal seconds;
                        // Duration is divided by 1,000,000 to give the whole-second result. The
                        // string round trip uses the current culture on both sides, and if parsing
                        // fails seconds stays zero.
                        decimal.TryParse(((decimal)this._converter.AVPrope.FileStreamInfo.Duration / 1000000).ToString(), out seconds);
                        // Halves round up: 12,500,000 becomes 12.5 and then 13, while 12,400,000
                        // becomes 12.4 and then 12.
                        var rounded = Math.Round(seconds, 0, MidpointRounding.AwayFromZero);
                        // This fails only when the rounded value is outside int range, and
                        // TryParse then leaves result at 0.
                        if (!int.TryParse(rounded.ToString(), out result))
                        {
                            innerMessages.Add("Unable to parse duration for file.");
                        }
                    }
                    catch (Exception ex)
                    {
                        innerMessages.Add(string.Format("Exception thrown: {0}", ex.Message));
                        result = 0;
                    }
                    finally
                    {
                        if (this._converter.AVPrope != null)
                        {
                            this._converter.AVPrope.CloseFile();
                        }
                    }
                }
            }
            messages = innerMessages;
            return result;
        }

        public CAVPrope GetFileProperties(string filePath, out IEnumerable<string> messages)
        {
            return this.GetFileProperties(filePath, out messages, null);
        }

        /// <summary>
        /// There is no existence check here, so a missing file shows up only as a false load or an
        /// exception message.
        /// </summary>
        public CAVPrope GetFileProperties(string filePath, out IEnumerable<string> messages, string pathToLibFolder)
        {
            var innerMessages = new List<string>();
            CAVPrope properties = null;
            if (_converter == null)
            {
                innerMessages.Add(string.Format("Unable to load FFMPEG parser for file {0}.  See log for more details.",
                                                filePath));
            }
            else
            {
                try
                {
                    var isLoaded = this._converter.AVPrope.LoadFile(filePath, string.Empty);
                    if (isLoaded)
                    {
                        // This returns the converter's shared reader with the file still loaded.
                        // It holds that file until another query on this helper closes it or the
                        // helper is disposed.
                        properties = this._converter.AVPrope;
                    }
                }
                catch (Exception ex)
                {
                    innerMessages.Add(string.Format("Exception thrown: {0}", ex.Message));
                }
            }
            messages = innerMessages;
            return properties;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The converter is released only on the call from Dispose, while the finalizer path just
        /// marks the instance disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
            if (disposing)
            {
                if (this._converter == null)
                {
                    return;
                }
                // Pending tasks are cleared and any open file is closed before the native library
                // is unloaded.
                if (this._converter.TasksCount > 0)
                {
                    this._converter.ClearTasks();
                }

                if (this._converter.AVPrope != null)
                {
                    this._converter.AVPrope.CloseFile();
                }
                this._converter.UnloadAVLib();
                // Clearing the field makes later queries take the load-failure branch instead of
                // touching the unloaded library.
                this._converter = null;
            }
            this._disposed = true;
        }

        ~Helper()
        {
            this.Dispose(false);
        }
    }
}
