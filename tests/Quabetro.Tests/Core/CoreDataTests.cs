using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;
using Moq;
using Quabetro.Core;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Quabetro.Tests.Data;
using Xunit;
using static Quabetro.Tests.Data.Database;

namespace Quabetro.Tests.Core
{
    [Collection("Database")]
    public class CoreDataTests
    {
        private readonly Database _db;

        public CoreDataTests(Database db)
        {
            _db = db.Clean();
        }

        [Fact]
        public void PlaybackReportHoldsThePlaysOfATickedItemWithinTheRangeOldestFirst()
        {
            var trailer = _db.Content("trailer.mp4", 90);
            var ad = _db.Content("ad.mp4", 30);
            var day = new DateTime(2024, 3, 1, 19, 0, 0);
            Sql("DELETE FROM Played");
            foreach (var play in new[] { Tuple.Create(trailer, day.AddHours(2)), Tuple.Create(ad, day.AddHours(1)), Tuple.Create(trailer, day),
                                         Tuple.Create(trailer, day.AddDays(2)), Tuple.Create(trailer, day.AddHours(-1)) })
                Sql("INSERT INTO Played (ContentId, PlayType, StartedOn, EndedOn) VALUES (@p0, 'Scheduled', @p1, @p2)",
                    play.Item1.ContentId, play.Item2, play.Item2.AddSeconds(90));

            var played = _db.Get<IPlayedController>().GetPlayed(trailer.ContentId, day, day.AddDays(1));
            var report = new PlaybackReportDataObject("Week 9", day, day.AddDays(1), new[] { trailer }, played, true);

            Assert.Equal(new[] { day, day.AddHours(2) }, report.PlayedEvents.Select(x => x.StartedOn));
            Assert.All(report.PlayedEvents, x => Assert.Equal(trailer.ContentId, x.ContentId));
            Assert.Equal(4, _db.Get<IPlayedController>().GetPlayed(trailer.ContentId, null, null).Count());
        }

        [Fact]
        public void NextUpSlideOfAScheduledFilmCarriesItsEnglishMetadataAndShowingTime()
        {
            var start = DateTime.Today.AddDays(1).AddHours(19);
            var film = _db.Content("film.mp4", 5400, 77);
            _db.Get<IFilmMetadataController>().Merge(77, 12, "Le film", null, "PG", "Un film.", null, null);
            _db.Get<IFilmMetadataController>().Merge(77, 9, "The Film", start.Date, "PG-13", "A film.", null, "Tagline");
            _db.Get<IScheduleController>().AddScheduledItem(film, start);
            var template = new Mock<IMakeNextUpTemplate>();
            template.Setup(x => x.GenerateImage("The Film", start, TimeSpan.FromMinutes(90), "A film.", "PG-13", start.Date, "Tagline", null, true))
                    .Returns("next.png");
            var container = new CompositionContainer(_db.Container);
            container.ComposeExportedValue(template.Object);
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));

            var slide = new NextUpPlayInfo(true, _db.Get<IScheduleController>().GetFirstScheduledItem(-1, start.AddMinutes(-5)));

            Assert.Equal("next.png", slide.PlayFilename);
        }

        [Fact]
        public void SystemArchiveZipsLogFoldersStoredFilesAndTheDatabaseEvenWithoutServiceLogs()
        {
            var logs = Path.Combine(Folder, "logs");
            Directory.CreateDirectory(Path.Combine(logs, "Run"));
            File.WriteAllText(Path.Combine(logs, "Run", "quabetro.log"), "started");
            File.WriteAllText(Path.Combine(logs, "programfiles-setup.log"), "installed");
            _db.Content("clip.mp4", 30);
            _db.Get<IAppConfigController>()["CustomerNumber"] = "4711";
            var container = new CompositionContainer(new TypeCatalog(typeof(SystemArchiver), typeof(WindowsServiceManager), typeof(PersistentStorageController)), _db.Container);
            container.ComposeExportedValue(Mock.Of<IGetFileLoggerDirectory>(x => x.GetDirectory() == logs));
            var storage = (PersistentStorageController)container.GetExportedValue<IPersistentStorage>();
            storage.Add(Encoding.ASCII.GetBytes("layout"), "core-test.xml");
            var zip = Path.Combine(Folder, "archive.zip");
            File.Delete(zip);

            container.GetExportedValue<IMakeSystemArchive>().MakeArchive(zip);
            storage.Delete("core-test.xml");

            using (var archive = new ZipFile(zip))
            {
                var names = archive.Cast<ZipEntry>().Select(x => x.Name).ToArray();
                Assert.Subset(names.ToHashSet(), new[] { "Run/quabetro.log", "programfiles-setup.log", "core-test.xml", "Content.xml", "Metadata", "FileDetails.txt" }.ToHashSet());
                Assert.Contains("clip.mp4", Encoding.Unicode.GetString(Read(archive, "Content.xml")));
                Assert.Equal("layout", Encoding.ASCII.GetString(Read(archive, "core-test.xml")));
            }
        }

        private static byte[] Read(ZipFile archive, string name)
        {
            var bytes = new MemoryStream();
            archive.GetInputStream(archive.GetEntry(name)).CopyTo(bytes);
            return bytes.ToArray();
        }
    }
}
