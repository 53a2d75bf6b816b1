using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quabetro.Model.Contracts;
using Quabetro.Tests.Data;
using Xunit;

namespace Quabetro.Tests.Downloader
{
    /// <summary>
    /// Quabetro.Downloader.exe run as its own process against this machine's SFTP server (stubs/OpenSSH), the
    /// stand-in orders and film-id services (stubs/OrderServices) and MariaDB, all started by .ci/run.
    /// </summary>
    [Collection("Database")]
    public class DownloaderRunTests
    {
        private const string OrdersData = "/var/lib/quabetro-orders";
        private const string SftpContent = "/srv/quabetro-sftp/usr/quabetro7/Content/";
        private static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Quabetro.Downloader.exe");

        private readonly Database _db;

        public DownloaderRunTests(Database db)
        {
            _db = db.Clean();
        }

        [Fact]
        public void DownloadsAnOrderOfTwoFilmsIntoStagingAndDatabase()
        {
            RunOrder((order, staging) => { }, (order, staging, updates) =>
            {
                Assert.True(File.Exists(Path.Combine(staging, "300000_Film1.mpg")));
                Assert.True(File.Exists(Path.Combine(staging, "600000_Film2.mpg")));
                Assert.Equal(string.Format("Film 1 of order {0} PG 60 {1}|Film 2 of order {0} PG 120 {2}", order, 900001 + int.Parse(order) * 10, 900002 + int.Parse(order) * 10),
                             Database.Sql("SELECT GROUP_CONCAT(CONCAT_WS(' ', Name, Rating, DurationInSeconds, GaltetecFilmId) ORDER BY Id SEPARATOR '|') FROM ContentDownloadQueue"));
                // the latest progress per file, as the shell reads it (013)
                Assert.Equal(new[] { "Film 1 of order " + order + " 100", "Film 2 of order " + order + " 100" },
                             _db.Get<IDownloadProgressController>().GetProgress().Select(p => p.FilmTitle + " " + p.PercentDownloaded).OrderBy(p => p));
                Assert.Equal(new[] { "UpdateLineForEndDownload " + order + " 1 1", "UpdateLineForEndDownload " + order + " 1 2", "UpdateOrderForEndDownload 1001 7 " + order + " 1" },
                             updates.Where(u => u.Contains("End")));
                Assert.Contains("UpdateOrderForBeginDownload 1001 7 " + order + " 1", updates);
            });
        }

        [Fact]
        public void BadMd5StopsTheShipmentsEndReport()
        {
            RunOrder((order, staging) => File.WriteAllText(SftpContent + order + "/1/2/Film2.mpg.MD5", Convert.ToBase64String(new byte[16])),
                     (order, staging, updates) =>
            {
                Assert.True(File.Exists(Path.Combine(staging, "300000_Film1.mpg")));
                Assert.False(File.Exists(Path.Combine(staging, "600000_Film2.mpg")));
                Assert.Equal(new[] { "UpdateLineForEndDownload " + order + " 1 1" }, updates.Where(u => u.Contains("End")));
            });
        }

        /// <summary>Gives the stand-in a new order of two films, lets the test spoil it, runs the downloader, checks.</summary>
        private static void RunOrder(Action<string, string> spoil, Action<string, string, List<string>> check)
        {
            var order = new Random().Next(10000, 99999).ToString();
            var staging = Path.Combine(Path.GetTempPath(), "quabetro-dl-" + order, "Staging");
            Directory.CreateDirectory(staging);
            try
            {
                Start("python3", Path.Combine(RepoRoot(), "stubs/OrderServices/order_services.py") + " order " + OrdersData + " " + order, staging);
                spoil(order, staging);
                Start("mono", Exe, staging);
                var updates = File.ReadAllLines(Path.Combine(OrdersData, "updates.log")).Where(u => u.Contains(" " + order + " ")).ToList();
                check(order, staging, updates);
            }
            finally
            {
                File.Delete(Path.Combine(OrdersData, "1001", order + ".xml"));
                foreach (var dir in new[] { SftpContent + order, Path.GetDirectoryName(staging) }.Where(Directory.Exists))
                {
                    Directory.Delete(dir, true);
                }
            }
        }

        /// <summary>Runs a program in the parent of the staging folder (the downloader's StagingPath is "Staging").</summary>
        private static void Start(string program, string arguments, string staging)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(staging) }))
            {
                Assert.True(process.WaitForExit(120000), program + " did not finish");
                Assert.Equal(0, process.ExitCode);
            }
        }

        private static string RepoRoot()
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(Exe));
            while (!File.Exists(Path.Combine(dir.FullName, "Quabetro.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
