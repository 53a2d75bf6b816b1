using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using Quabetro.Downloader.CinemaPlayer;
using Microsoft.VisualBasic.Logging;
using Rebex.Net;

namespace Quabetro.Downloader
{
    public class Program
    {
        private static readonly Random Random = new Random();
        private readonly ConnectionInfo _connInfo;

        public static void Main()
        {
            InitListener();
            Trace.WriteLine("Starting Download");
            bool createdNew;
            using (var mutex = new Mutex(true, "Galtetec Content Downloader", out createdNew))
            {
                if (createdNew)
                {
                    Trace.WriteLine("Got mutex: Galtetec Content Downloader ");
                    new Program().Download();
                    mutex.ReleaseMutex();
                }
                else
                {
                    Trace.WriteLine("DID NOT get mutex: Galtetec Content Downloader ");
                }

                mutex.Close();
            }
        }

        private static void InitListener()
        {
            var dataPath = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            var fileListener = new FileLogTraceListener
                                   {
                                       CustomLocation = Path.Combine(dataPath.FullName, "Logs"),
                                       BaseFileName = "Quabetro.Downloader",
                                       Delimiter = "|",
                                       LogFileCreationSchedule = LogFileCreationScheduleOption.Weekly,
                                       TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ProcessId
                                   };
            Trace.Listeners.Add(fileListener);
            Trace.AutoFlush = true;
        }

        private Program()
        {
            try
            {
                _connInfo = ConnectionInfo.Create();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Serious issue -- Exception details: " + ex);
                throw;
            }
        }

        private void Download()
        {
            try
            {
                Trace.TraceInformation("Began looking for movies to process on " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"));
                Process();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Serious issue -- Exception details: " + ex);
            }
        }

        private bool ValidateSettings()
        {
            // Check connection settings
            if (!_connInfo.IsValid)
            {
                Trace.TraceWarning("SFTP connection details seem incomplete.");
                return false;
            }

            string destDir = _connInfo.StagingPath;
            if (String.IsNullOrEmpty(destDir))
            {
                Trace.TraceWarning("GaltetecConfig.StagingPath is not defined.");
                return false;
            }

            // Check staging area
            if (destDir.Contains(@"\\") || destDir.Contains("/"))
            {
                Trace.TraceWarning("GaltetecConfig.StagingPath is invalid -- " +
                                   "Galtetec staging path must point to a local resource. (note: UNC and network paths are not allowed)");
                return false;
            }

            var stagingDrive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(destDir)));
            const long minDiskRequired = (long) 8 * 1024 * 1024 * 1024;
            if (stagingDrive.TotalFreeSpace < minDiskRequired)
            {
                Trace.TraceWarning(@"Not enough space to download movies on drive {0}  --> " +
                                   @"At least {1} GB must be free on the staging drive.",
                                   stagingDrive.Name, minDiskRequired / 1024 / 1024 / 1024);
                return false;
            }

            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }

            if (!IsQuabetroDatabaseAvailable())
            {
                Trace.TraceError("Could not connect to db");
                return false;
            }
            return true;
        }

        private IEnumerable<OrderItem> GetOrders()
        {
            try
            {
                Trace.TraceInformation("Making web service call to get GetContentListForDownload");
                var orderContent = MakeWsCallAndClose(ADEBSSTL.ServiceSoapClient.CreateNew(),
                                                      x => x.GetContentListForDownload(_connInfo.CustomerNumber, _connInfo.QuabetroId));
                return string.IsNullOrEmpty(orderContent) ? null : OrderItem.Convert(orderContent);
            }
            catch (Exception ex)
            {
                Trace.TraceInformation("GetContentListForDownload() failed " + ex);
                throw;
            }
        }

        private void Process()
        {
            if (!ValidateSettings())
            {
                Trace.WriteLine("ValidateSettings() failed, not executing");
                return;
            }

            var lines = GetOrders();
            if (lines == null || lines.Count() == 0)
            {
                Trace.TraceInformation("No movies are currently available for downloading --> exiting out.");
                return;
            }

            Trace.TraceInformation("Total movies returned from web service: " + lines.Count());
            var shipments = from p in lines
                            group p by new {p.OrderNumber, p.ShipmentNumber}
                            into grp
                            select new {grp.Key.OrderNumber, grp.Key.ShipmentNumber};

            var anyShipmentEnded = false;
            foreach (var shipment in shipments)
            {
                Trace.TraceInformation("Started working on " + shipment.OrderNumber + "-"
                                       + shipment.ShipmentNumber);

                IEnumerable<OrderItem> shipmentLines = from x in lines
                                                       where
                                                           x.OrderNumber == shipment.OrderNumber &&
                                                           x.ShipmentNumber == shipment.ShipmentNumber
                                                          select x;

                if (shipmentLines.Select(x => x.RemoteScrFile).Distinct().Count() > 1)
                {
                    Trace.TraceError("We should only have one unique scr file per ordershipment");
                }

                var data = GetScr(shipmentLines.First().RemoteScrFile);

                // Web service call --> Update entire order as BEGIN
                MakeWsCallAndClose(ADEBSSTL.ServiceSoapClient.CreateNew(),
                    x => x.UpdateOrderForBeginDownload(_connInfo.CustomerNumber, _connInfo.QuabetroId,
                        shipment.OrderNumber, shipment.ShipmentNumber));

                var allLineItemsProcessedOk = true;
                foreach (OrderItem line in shipmentLines)
                {
                    allLineItemsProcessedOk &= Process(line, data);
                }

                if (!allLineItemsProcessedOk)
                {
                    Trace.TraceWarning("Some issue where 'allLineItemsProcessedOk' evaluated to false.  Continuing process...");
                }
                else
                {
                    // Web service call --> Update entire order as END
                    MakeWsCallAndClose(ADEBSSTL.ServiceSoapClient.CreateNew(),
                        x => x.UpdateOrderForEndDownload(_connInfo.CustomerNumber, _connInfo.QuabetroId,
                            shipment.OrderNumber, shipment.ShipmentNumber));
                    Trace.TraceInformation("Sent web service END message for order-shipment of " + shipment.OrderNumber + "-" +
                                           shipment.ShipmentNumber);
                    anyShipmentEnded = true;
                }
            }
            if (anyShipmentEnded)
            {
                Process();
            }
        }

        private bool Process(OrderItem line, IEnumerable<FileMetadata> data)
        {
            Trace.TraceInformation("Started working on " + line.OrderNumber + "-"
                                    + line.ShipmentNumber + "-"
                                   + line.LineNumber);

            // Web service call --> Update order-shipment as BEGIN
            string result = MakeWsCallAndClose(ADEBSSTL.ServiceSoapClient.CreateNew(),
                                               x => x.UpdateOrderForBeginDownload(_connInfo.CustomerNumber, _connInfo.QuabetroId,
                                                                                  line.OrderNumber,
                                                                                  line.ShipmentNumber));
            Trace.TraceInformation("Sent web service BEGIN message for order-shipment of " + line.OrderNumber + "-" +
                                   line.ShipmentNumber + " and return value = " + result);

            FileMetadata metadata = data.FirstOrDefault(x => x.UniqueId == line.UniqueId);
            if (metadata == null)
            {
                Trace.TraceInformation("We do not have anything in the scr that maps to the filename " + line.FileName +
                                 "so we can't process it ");
                return false;
            }

            try
            {
                int galtetecFilmId = MakeWsCallAndClose(new CinemaPlayerAugmentServiceClient(),
                                                   x => x.GetGaltetecFilmId(metadata.OrderNumber, metadata.FilmVersion, metadata.FilmNumber));
                Trace.TraceInformation("We Called the CinemaPlayerAugmentService OrderNumber={0}, FilmVersion={1}, FilmNumber={2}, result = {3} ",
                    metadata.OrderNumber, metadata.FilmVersion, metadata.FilmNumber, galtetecFilmId);
                metadata.GaltetecFilmId = galtetecFilmId;
            }
            catch (Exception ex)
            {
                Trace.TraceError("We had an error calling the CinemaPlayerAugmentService {0}", ex);
                metadata.GaltetecFilmId = 0;
            }
            
            if (metadata.GaltetecFilmId == 0)
            {
                int manufacturedFilmId = Random.Next();
                if (manufacturedFilmId >= 0)
                {
                    manufacturedFilmId *= -1;
                }
                metadata.GaltetecFilmId = manufacturedFilmId;
                Trace.TraceInformation("We couldn't get what appears to be a valid galtetec filmid for OrderNumber={0}, FilmVersion={1}, FilmNumber={2}, so we are manufacturing swankfilmid of {3} ",
                    metadata.OrderNumber, metadata.FilmVersion, metadata.FilmNumber, manufacturedFilmId);
            }

            if (!Process(line, metadata))
            {
                Trace.TraceWarning("we had some issue processing {0}, {1}, {2} - {3}", line.OrderNumber,
                                             line.ShipmentNumber, line.LineNumber, metadata.FilmTitle);
                return false;
            }

            return true;
        }

        private class PollingState
        {
            public readonly long RemoteFileSize;
            public readonly string LocalFileName;
            public readonly string FilmTitle;

            public PollingState(long remoteFileSize, string localFileName, string filmTitle)
            {
                RemoteFileSize = remoteFileSize;
                LocalFileName = localFileName;
                FilmTitle = filmTitle;
            }
        }

        private class DownloadedOrder
        {
            public readonly string Md5;
            public readonly string StagingFilename;

            public DownloadedOrder(string md5, string stagingFilename)
            {
                Md5 = md5;
                StagingFilename = stagingFilename;
            }
        }

        private IEnumerable<FileMetadata> GetScr(string remoteScrFile)
        {
            string localScrFile = Path.Combine(_connInfo.StagingPath, "Update.SCR");
            if (File.Exists(localScrFile))
            {
                File.Delete(localScrFile);
            }

            Trace.TraceInformation("Started downloading SCR at " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"));
            using (SftpDownloader downloader = GetNewDownloader())
            {
                downloader.DownloadFile(remoteScrFile, localScrFile);
            }
            Trace.TraceInformation("Finished downloading SCR at " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"));

            string contents = File.ReadAllText(localScrFile);
            Trace.TraceInformation("ScrContents:" + Environment.NewLine + contents);
            return Parse(localScrFile);
        }

        private bool Process(OrderItem orderItem, FileMetadata fileMetadata)
        {
            // Web service call --> Update individual LINE as BEGIN
            MakeWsCallAndClose(ADEBSSTL.ServiceSoapClient.CreateNew(),
                               x => x.UpdateLineForBeginDownload(orderItem.OrderNumber,
                                                                 orderItem.ShipmentNumber,
                                                                 orderItem.LineNumber));
            Trace.TraceInformation("Sent web service BEGIN message for line of " + orderItem.LineNumber);

            // Perform actual download/MD5 check of movie
            Trace.TraceInformation("Started download of '" + fileMetadata.FilmTitle + "' (" + orderItem.FileName +
                                   ") at " + DateTime.Now);
            DownloadedOrder downloadedOrder = Download(orderItem, fileMetadata);
            if (downloadedOrder == null)
            {
                return false;
            }
            Trace.TraceInformation("Just finished setting up the DownloadOrder object: {0} -- {1}", downloadedOrder.Md5,
                                   downloadedOrder.StagingFilename);

            Trace.TraceInformation("Finished download of '" + fileMetadata.FilmTitle + "' (" + orderItem.FileName +
                                   ") at " + DateTime.Now);
            Trace.TraceInformation("Started MD5 verification of " + downloadedOrder.StagingFilename);

            SaveProgress(fileMetadata.FilmTitle, downloadedOrder.StagingFilename, 99);

            // MD5 check and final processing (if successful)
            if (DoMd5Check(downloadedOrder.Md5, downloadedOrder.StagingFilename))
            {
                Trace.TraceInformation("MD5 finished and verified file " + orderItem.FileName);
                try
                {
                    if (File.Exists(downloadedOrder.Md5))
                    {
                        File.Delete(downloadedOrder.Md5);
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Exception thrown during process of deleting the MD5 file: {0}", ex.Message);
                }

                AddFilmToDatabase(fileMetadata, downloadedOrder.StagingFilename);
                Trace.TraceInformation("Added information to ContentDownloadQueue for film '" + fileMetadata.FilmTitle + "'");

                // Web service call --> Update the line as END
                MakeWsCallAndClose(ADEBSSTL.ServiceSoapClient.CreateNew(),
                                   x => x.UpdateLineForEndDownload(orderItem.OrderNumber,
                                                                   orderItem.ShipmentNumber,
                                                                   orderItem.LineNumber));
                Trace.TraceInformation("Sent web service END message for line of " + orderItem.LineNumber);
                SaveProgress(fileMetadata.FilmTitle, downloadedOrder.StagingFilename, 100);
                return true;
            }
            Trace.TraceWarning("MD5 check of downloaded movie failed --> Deleting staging copies of movie and MD5, and returning 'false'.");
            if (File.Exists(downloadedOrder.Md5))
            {
                File.Delete(downloadedOrder.Md5);
            }

            if (File.Exists(downloadedOrder.StagingFilename))
            {
                File.Delete(downloadedOrder.StagingFilename);
            }
            return false;
        }

        private DownloadedOrder Download(OrderItem orderItem, FileMetadata meta)
        {
            using (SftpDownloader client = GetNewDownloader())
            {
                SftpItem remoteFile = client.GetRemoteFileInfo(orderItem.RemoteFilename);
                if (remoteFile == null)
                {
                    Trace.TraceWarning("Movie '{0}' is not on the SFTP server.", orderItem.RemoteFilename);
                    return null;
                }
                string stagingFile = remoteFile.Size + "_" + orderItem.FileName;
                string localFilename = GetStagingFilePath(stagingFile);
                long fileSize = remoteFile.Size;

                ThreadPool.QueueUserWorkItem(MonitorProgress,
                                             new PollingState(fileSize, localFilename, meta.FilmTitle));
                client.DownloadFile(orderItem.RemoteFilename, localFilename);

                // Now download MD5 from remote server containing actual MD5 that should match file
                string remoteMd5LocalCopy = GetStagingFilePath(orderItem.RemoteMd5File.Split(new[] {'/'},
                                                                                             StringSplitOptions.RemoveEmptyEntries)
                                                                   .Last());
                if (File.Exists(remoteMd5LocalCopy))
                {
                    File.Delete(remoteMd5LocalCopy);
                }
                client.DownloadFile(orderItem.RemoteMd5File, remoteMd5LocalCopy);
                return new DownloadedOrder(remoteMd5LocalCopy, localFilename);
            }
        }

        private string GetStagingFilePath(string fileName)
        {
            string combined = Path.Combine(_connInfo.StagingPath, fileName);
            string baseDir = Path.GetFullPath(_connInfo.StagingPath);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(combined);
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("File name '" + fileName + "' resolves outside the staging folder.");
            }
            return combined;
        }

        private SftpDownloader GetNewDownloader()
        {
            return new SftpDownloader(_connInfo.SftpAddress, _connInfo.SftpPort, _connInfo.SftpUsername, _connInfo.SftpPassword);
        }

        private static void AddFilmToDatabase(FileMetadata metadata, string stagingFilename)
        {
            using (var quabetroEntities = SyvoRiaEntities.CreateNew())
            {
                var item = quabetroEntities.ContentDownloadQueue.Where(p => p.GaltetecFilmId == metadata.GaltetecFilmId
                    && p.GaltetecFilmFormat == metadata.FilmFormat
                    && p.GaltetecFilmVersion == metadata.FilmVersion).FirstOrDefault();

                if (item == null)
                {
                    item = new ContentDownloadQueue()
                    {
                        FilePath = stagingFilename,
                    };
                    quabetroEntities.ContentDownloadQueue.AddObject(item);
                }

                item.DurationInSeconds = metadata.Duration;
                item.Name = metadata.FilmTitle;
                item.GaltetecFilmFormat = metadata.FilmFormat;
                item.GaltetecFilmVersion = metadata.FilmVersion;
                item.GaltetecLicenseStart = metadata.LicenseStart;
                item.GaltetecLicenseEnd = metadata.LicenseEnd;
                item.GaltetecFilmId = metadata.GaltetecFilmId;
                item.Rating = metadata.Rating;

                quabetroEntities.SaveChanges();
            }
        }

        private static bool IsQuabetroDatabaseAvailable()
        {
            try
            {
                using (var entities = SyvoRiaEntities.CreateNew())
                {
                    var appConfig = entities.AppConfig.FirstOrDefault();
                    Console.Out.WriteLine(appConfig == null);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        internal static IEnumerable<FileMetadata> Parse(string scrFile)
        {
            Trace.TraceInformation("Started parsing SCR file");
            var collection = new List<FileMetadata>();
            string[] lines = File.ReadAllText(scrFile).Split(new[] {Environment.NewLine},
                                                             StringSplitOptions.RemoveEmptyEntries).Where(x => !string.IsNullOrEmpty(x)).ToArray();
            Trace.TraceInformation("Number of lines in SCR: " + lines.Count());
            foreach (string line in lines)
            {
                string[] scrParts = line.Split('^');
                int intCheck;
                if (scrParts.Length > 14 && int.TryParse(scrParts[1], out intCheck) && int.TryParse(scrParts[7], out intCheck))
                {
                    string company = scrParts[1];
                    string fileFormat = scrParts[3];
                    string title = scrParts[4];
                    string version = scrParts[5];
                    string filmApprovalStatus = scrParts[6];
                    int filmDuration = int.Parse(scrParts[7]);
                    string filmRating = scrParts[8];
                    DateTime licenseStart = DateTime.Parse(scrParts[9]);
                    DateTime licenseEnd = DateTime.Parse(scrParts[10]);
                    string spaceText = scrParts[13];
                    
                    var localPathParts = scrParts[scrParts.Length - 1].Split(new[] {'\\'}, StringSplitOptions.RemoveEmptyEntries);

                    int orderNumber = int.Parse(localPathParts[1]);
                    int lineNumber = int.Parse(localPathParts[2]);
                    int filmNumber;
                    if(!int.TryParse(scrParts[14].Split(new string[]{"\\"}, StringSplitOptions.None)[scrParts[14].Split(new string[]{"\\"}, StringSplitOptions.None).Length -2], out filmNumber)){
                        Trace.TraceError("Unable to parse index 14 of scrParts.  Value attempted was '{0}'", scrParts[14]);
                        continue;
                    }
                    
                    collection.Add(new FileMetadata(orderNumber, company, title, fileFormat, version, filmApprovalStatus, filmDuration,
                                                    filmRating, licenseStart, licenseEnd, spaceText, lineNumber, filmNumber));
                }
            }
            Trace.TraceInformation("Finished parsing SCR file");
            return collection;
        }

        private static bool DoMd5Check(string serverMd5File, string pathToFile)
        {
            if (!File.Exists(serverMd5File) || new FileInfo(serverMd5File).Length == 0)
            {
                return true;
            }
            Trace.TraceInformation(@"Starting MD5 check for {0} -- Looking for {1} ({2})",
                                   pathToFile, serverMd5File, DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"));

            byte[] hash;
            using (var md5 = new MD5CryptoServiceProvider())
            {
                using (var stream = new BufferedStream(File.OpenRead(pathToFile), 1200000))
                {
                    hash = md5.ComputeHash(stream);
                }
            }

            byte[] serverHash = Convert.FromBase64String(File.ReadAllText(serverMd5File));

            Trace.TraceInformation("Finished MD5 check for {0} -- Matched={1} ({2})", pathToFile,
                                   hash.SequenceEqual(serverHash), DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"));
            if (serverHash.Length != hash.Length)
            {
                return false;
            }

            // Check each byte; any that are different, return false
            return !hash.Where((t, i) => t != serverHash[i]).Any();
        }

        private static void MonitorProgress(object state)
        {
            var pollingState = (PollingState) state;

            // Slight pause so file has a chance to get created first
            int count = 0;
            while (!File.Exists(pollingState.LocalFileName))
            {
                Thread.Sleep(5000);
                if (count++ > 5)
                {
                    Trace.TraceWarning("Never found file '{0}' after {1} tries.", pollingState.LocalFileName, count);
                    return;
                }
            }

            var finfo = new FileInfo(pollingState.LocalFileName);
            while (finfo.Length < pollingState.RemoteFileSize)
            {
                finfo.Refresh();

                var progress = (double) finfo.Length/pollingState.RemoteFileSize;
                if (progress < 1.0)
                {
                    SaveProgress(pollingState.FilmTitle, pollingState.LocalFileName, (int) (progress*100.0));
                }

                // Wait and check again...
                Thread.Sleep(2000);
            }
        }

        private static void SaveProgress(string title, string filename, int percentComplete)
        {
            using (var entities = new Entities())
            {
                var progress = new DownloadProgress()
                                   {
                                       FilmTitle = title,
                                       LocalFilePath = filename,
                                       InsertedAt = DateTime.Now,
                                       PercentDownloaded = percentComplete
                                   };
                entities.DownloadProgress.AddObject(progress);
                entities.SaveChanges();
            }
        }

        private static TR MakeWsCallAndClose<T, TR>(T client, Func<T, TR> func) where T : ICommunicationObject
        {
            Exception exception = null;
            TR result = default(TR);
            try
            {
                result = func.Invoke(client);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception == null)
                {
                    client.Close();
                }
                else
                {
                    client.Abort();
                }
            }
            if (exception != null)
                throw exception;
            return result;
        }

        private static void MakeWsCallAndClose<T>(T client, Action<T> action) where T : ICommunicationObject
        {
            Exception exception = null;
            try
            {
                action.Invoke(client);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception == null)
                {
                    client.Close();
                }
                else
                {
                    client.Abort();
                }
            }

            if (exception != null)
                throw exception;
        }
    }
}
