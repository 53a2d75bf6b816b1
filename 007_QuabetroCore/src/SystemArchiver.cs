/*
 * Builds a diagnostic zip and clears logs. MakeArchive fills a new temporary folder with several
 * sources: application log folders, service log files, a media detail text file, database table
 * exports, program-files logs and stored files. It then zips the folder and deletes it. Each
 * loader catches and logs its own errors, so a failing source normally leaves the others to run.
 * CleanLogDirectory clears application logs and stored files, stops every recorded service so its
 * log folder can be deleted, then starts them again. The service names come from enumerating
 * IWindowsServiceManager.
 */
using ICSharpCode.SharpZipLib.Zip;

namespace Quabetro.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.ServiceProcess;
    using System.Threading;
    using Model.Contracts;
    using Core.Contracts;
    using Infrastructure;
    using MediaExaminer;

    [Export(typeof (IMakeSystemArchive))]
    internal class SystemArchiver : IMakeSystemArchive
    {
        [Import]
        private IDbExporter _dbExporter;
        [Import]
        private IGetFileLoggerDirectory _getLoggerDirectory;
        [Import]
        private ILogger _logger;
        [Import]
        private IContentController _contentController;
        [Import]
        private IWindowsServiceManager _windowsServiceManager;
        [Import]
        private IPersistentStorage _persistentStorageController;

        /// <summary>
        /// Each of the three steps has its own try, so a failure in one still lets the later ones
        /// run. The restart at the end happens whatever failed before it.
        /// </summary>
        public void CleanLogDirectory()
        {
            try
            {
                _getLoggerDirectory.CleanLogDirectory();
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error cleaning log directory {0}", ex);
            }

            try
            {
                _persistentStorageController.Delete();
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error cleaning persistent storage {0}", ex);
            }

            try
            {
                foreach (var serviceName in _windowsServiceManager)
                {
                    // StopService also returns true for a service that was not running, so the
                    // wait below runs for those too and ends quickly.
                    if (_windowsServiceManager.StopService(serviceName))
                    {
                        using (var serviceController = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == serviceName))
                        {
                            if (serviceController != null)
                            {
                                // Up to five checks, each followed by a 2000 ms sleep, give at
                                // most 10 seconds. Once the status is Stopped, the remaining
                                // iterations do nothing. If the service never stops, the deletion
                                // below proceeds anyway.
                                for (var i = 0; i < 5; i++) //wait up to 10 seconds
                                {
                                    if (serviceController.Status != ServiceControllerStatus.Stopped)
                                    {
                                        Thread.Sleep(2000);
                                        serviceController.Refresh();
                                    }
                                }
                            }
                        }
                    }
                }

                // The recursive delete throws when the Logs folder is missing or a file is locked;
                // the handler below logs that.
                System.IO.Directory.Delete(Path.Combine(_windowsServiceManager.ServiceInstallDirectory, "Logs"), true);
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error deleting service logs {0}", ex);
            }

            // Runs outside any try; StartService catches its own start errors and returns false.
            _windowsServiceManager.ForEach(service => _windowsServiceManager.StartService(service));
        }

        /// <summary>
        /// Failures are logged and not rethrown, so the caller cannot tell whether the archive file
        /// was produced.
        /// </summary>
        public void MakeArchive(string archiveFileName)
        {
            try
            {
                // A GUID-named folder under the temp path keeps separate archive runs from sharing
                // files.
                var directory = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
                LoadQuabetroLogs(directory);
                LoadQuabetroServicesLogs(directory);
                LoadFFmpegDetails(directory);
                LoadDatabaseLogs(directory);
                LoadProgramFileLogs(directory);
                LoadIsolatedStorageFiles(directory);

                var zipper = new FastZip { CreateEmptyDirectories = true };
                // Recursion is on, so the per-folder application logs keep their subfolder layout
                // inside the zip.
                zipper.CreateZip(archiveFileName, directory.FullName, true, string.Empty);
                directory.Delete(true);
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error generating archive {0}", ex);
            }
        }

        /// <summary>
        /// Each stored file is written under its storage name at the folder root. Files with null
        /// contents are skipped, and per-file errors are logged without stopping the loop.
        /// </summary>
        private void LoadIsolatedStorageFiles(DirectoryInfo destinationDirectory)
        {
            foreach (var fileName in _persistentStorageController.GetFiles())
            {
                try
                {
                    var content = _persistentStorageController.GetFileContents(fileName);
                    if (content == null)
                        continue;

                    File.WriteAllBytes(Path.Combine(destinationDirectory.FullName, fileName), content);
                }
                catch (Exception ex)
                {
                    _logger.TraceError("Error trying to access/copy isolated storage file {0} : {1}", fileName, ex);
                }
            }
        }

        /// <summary>
        /// Services are stopped so their log files can be copied, then started again. Unlike
        /// CleanLogDirectory, no wait for the Stopped status follows the stop request.
        /// </summary>
        private void LoadQuabetroServicesLogs(DirectoryInfo directory)
        {
            foreach (var serviceName in _windowsServiceManager)
            {
                try
                {
                    _windowsServiceManager.StopService(serviceName);
                }
                catch (Exception ex)
                {
                    _logger.TraceWarning("Error stopping windows service {0} --- {1}", serviceName, ex);
                }
            }

            // A missing Logs folder is logged like the other sources, and the services are
            // restarted below all the same.
            try
            {
            foreach (var fileName in System.IO.Directory.EnumerateFiles(Path.Combine(_windowsServiceManager.ServiceInstallDirectory, "Logs")))
            {
                // A file can disappear between enumeration and copy; such files are logged and
                // skipped.
                if (!File.Exists(fileName))
                {
                    _logger.TraceWarning("Could not find log file/path: {0}", fileName);
                    continue;
                }

                try
                {
                    // Files are copied flat into the folder root without overwrite, so a name
                    // clash with another source throws and is logged.
                    File.Copy(fileName, Path.Combine(directory.FullName, Path.GetFileName(fileName)));
                }
                catch (Exception ex)
                {
                    _logger.TraceError("Error LoadProgramFileLogs {0} --- {1}", directory, ex);
                }


            }
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error LoadQuabetroServicesLogs {0} - {1}", directory, ex);
            }

            foreach (var serviceName in _windowsServiceManager)
            {
                try
                {
                    _windowsServiceManager.StartService(serviceName);
                }
                catch (Exception ex)
                {
                    _logger.TraceWarning("Error restarting windows service {0} --- {1}", serviceName, ex);
                }
            }
        }

        private void LoadProgramFileLogs(DirectoryInfo directory)
        {
            try
            {
                // Only files in the top level of the logger directory whose names start with
                // programfiles are copied.
                foreach (var fileName in System.IO.Directory.EnumerateFiles(_getLoggerDirectory.GetDirectory(), "programfiles*"))
                {
                    File.Copy(fileName, Path.Combine(directory.FullName, Path.GetFileName(fileName)));
                }
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error LoadProgramFileLogs {0} - {1}", directory, ex);
            }
        }

        private void LoadDatabaseLogs(DirectoryInfo directory)
        {
            try
            {
                foreach (var database in _dbExporter.ExportDatabase())
                {
                    // The Metadata table is written with no extension; others get .xml, so a table
                    // named Content becomes Content.xml.
                    var fileName = database.TableName == "Metadata"
                                       ? database.TableName
                                       : string.Format("{0}.xml", database.TableName);
                    File.WriteAllBytes(Path.Combine(directory.FullName, fileName), database.Bits);
                }
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error LoadDatabaseLogs {0} - {1}", directory, ex);
            }
        }

        private void LoadFFmpegDetails(DirectoryInfo directory)
        {
            try
            {
                var content = _contentController.GetAllContent();
                // Details are written to a temporary file first and moved in as FileDetails.txt
                // after the writer has closed it.
                var tempFile = Path.GetTempFileName();
                using (var sw = File.CreateText(tempFile))
                {
                    using (var helper = new Helper())
                    {
                        foreach (var con in content)
                        {
                            try
                            {
                                IEnumerable<string> errors;
                                
                                var mediaDetailInfo = helper.GetFileDetail(con.FilePath, out errors);
                                
                                // Text items also include their hash. Item 7 named a.txt gives
                                // "7-a.txt-" followed by its hash, a space and the details; other
                                // items omit the hash.
                                if (con.ContentType == ContentType.Text)
                                    mediaDetailInfo = string.Format("{0}-{1}-{2} {3}", con.ContentId, con.Name, con.HashCode, mediaDetailInfo);
                                else
                                    mediaDetailInfo = string.Format("{0}-{1} {2}", con.ContentId, con.Name, mediaDetailInfo);

                                sw.WriteLine(mediaDetailInfo);
                            }
                            catch (Exception ex)
                            {
                                // A failure for one item writes an error line into the file as
                                // well as the log, and the loop moves on.
                                sw.WriteLine(string.Format("Error getting file details from {0} -{1}", con.Name, ex));
                                _logger.TraceError("Error getting file details from {0} -{1}", con.Name, ex);
                            }
                        }
                    }
                }
                File.Move(tempFile, Path.Combine(directory.FullName, "FileDetails.txt"));
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error LoadFFmpegDetails {0} - {1}", directory, ex);
            }
        }

        /// <summary>
        /// Recreates each immediate subfolder of the logger directory and copies the files directly
        /// inside it. Top-level files and deeper subfolders are not copied, and per-file copy
        /// errors are logged.
        /// </summary>
        private void LoadQuabetroLogs(DirectoryInfo dir)
        {
            try
            {
                foreach (var directory in System.IO.Directory.EnumerateDirectories(_getLoggerDirectory.GetDirectory()))
                {
                    var dirInfo = new DirectoryInfo(directory);
                    var newDir = Path.Combine(dir.FullName, dirInfo.Name);
                    System.IO.Directory.CreateDirectory(newDir);
                    foreach (var file in System.IO.Directory.EnumerateFiles(directory))
                    {
                        try
                        {
                            File.Copy(file, Path.Combine(newDir, Path.GetFileName(file)));
                        }
                        catch (Exception ex)
                        {
                            _logger.TraceError("Error copying file {0} - {1}", file, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error LoadQuabetroLogs {0} - {1}", dir, ex);
            }
        }
    }
}
