using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Scheduler.Contracts;
using Xunit;
using static Quabetro.Tests.Data.Database;

namespace Quabetro.Tests.Data
{
    [Collection("Database")]
    public class DataTests
    {
        private readonly Database _db;

        public DataTests(Database db)
        {
            _db = db.Clean();
        }

        [Fact]
        public void DbUpgraderAppliesEachScriptOnceAndSkipsItTheNextTime()
        {
            Sql("DELETE FROM UpdateScriptsApplied WHERE ResourceName LIKE '%^2^%'");
            Sql("DROP PROCEDURE GetScheduledData");

            _db.Get<IDbUpgrader>().Upgrade();

            // script 1 (CREATE TABLE ...) would fail and stop the pass if it ran again
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM information_schema.ROUTINES WHERE ROUTINE_NAME = 'GetScheduledData'"));
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM UpdateScriptsApplied WHERE ResourceName LIKE '%^1^%'"));
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM UpdateScriptsApplied WHERE ResourceName LIKE '%^2^%'"));
        }

        [Fact]
        public void CustomContentIsCopiedHashedUpdatedAndDeleted()
        {
            var contents = _db.Get<IContentController>();
            var edits = new List<EditType>();
            contents.ContentEdited += (s, e) => edits.Add(e.EditType);
            var source = Path.Combine(Folder, "trailer.wmv");
            File.WriteAllText(source, "video");

            var content = contents.AddCustomContent("Trailer", source, 90);
            Assert.True(File.Exists(source) && File.Exists(content.FilePath));
            Assert.Equal(BitConverter.ToString(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes("video"))).Replace("-", ""), content.HashCode, true);

            content.Name = "Trailer 2";
            contents.Update(content);
            Assert.Equal("Trailer 2", contents.GetById(content.ContentId).Name);
            content.Name = "";
            Assert.Equal("Quabetro.Model.Data.Content.NameInvalid.Key", Assert.Throws<BusinessException>(() => contents.Update(content)).UserMessage);

            content.Name = "Trailer 2";
            Assert.Equal(new[] { content }, contents.Delete(new[] { content }).Contents);
            Assert.False(File.Exists(content.FilePath));
            Assert.Empty(contents.GetAllContent());
            Assert.Equal(new[] { EditType.Insert, EditType.Update, EditType.Delete }, edits.ToArray());
        }

        [Fact]
        public void QueuedFilmIsFlushedIntoTheLibraryExtendedAndDeletedByFilmId()
        {
            var queue = _db.Get<IDownloadContentQueueController>();
            var contents = _db.Get<IContentController>();
            var staged = Path.Combine(Folder, "film.mp4");
            File.WriteAllText(staged, "film");
            Sql("INSERT INTO ContentDownloadQueue (GaltetecFilmId, Name, DurationInSeconds, FilePath, GaltetecLicenseStart, GaltetecLicenseEnd) VALUES (77, 'Film', 5400, @p0, @p1, @p2)",
                staged, DateTime.Today, DateTime.Today.AddDays(7));
            var moved = new List<string>();
            queue.FileMoveEnded += moved.Add;

            Assert.Equal(new[] { 77 }, queue.FlushQueue());
            Assert.Equal(new[] { staged }, moved);
            var film = contents.GetContentsByGaltetecIds(new[] { 77 }).Single();
            Assert.Equal(ContentType.Galtetec, film.ContentType);
            Assert.True(!File.Exists(staged) && File.Exists(film.FilePath));
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM ContentDownloadQueue"));
            Assert.Equal(new[] { 12 }, contents.FilmIdsNotLoaded(new[] { 12, 77 }));
            Assert.Equal(new[] { film.ContentId }, contents.GetContentProvisionedFor(DateTime.Today).Select(x => x.ContentId));

            Assert.Equal(DateTime.Today.AddDays(30), contents.Extend(77, DateTime.Today.AddDays(30)).GaltetecLicenseEnd);
            Assert.True(contents.GetById(film.ContentId).CanPlay(DateTime.Today.AddDays(20)));

            Assert.Equal(film.ContentId, contents.Delete(77).ContentId);
            Assert.Empty(contents.GetAllContent());
        }

        [Fact]
        public void FilmMetadataIsMergedPerLanguageWithItsPosterAndDeletedWithAllLanguages()
        {
            var metadata = _db.Get<IFilmMetadataController>();
            var poster = Path.Combine(Folder, "poster.png");
            File.WriteAllText(poster, "png");

            metadata.Merge(77, 9, "Film", null, "PG", "A film.", poster, "Tagline");
            metadata.Merge(77, 12, "Le film", null, "PG", "Un film.", poster, null);
            var first = metadata.Get(77).Single(x => x.LCID == 9).ImagePath;
            metadata.Merge(77, 9, "The Film", null, "PG-13", "A film.", poster, "Tagline");

            var english = metadata.Get(77).Single(x => x.LCID == 9);
            Assert.Equal(new[] { "The Film", "PG-13" }, new[] { english.Title, english.MpaaRating });
            Assert.True(File.Exists(english.ImagePath) && !File.Exists(first));
            Assert.Equal(2, metadata.Get(77).Count());

            metadata.Delete(77);
            Assert.Empty(metadata.Get(77));
            Assert.False(File.Exists(english.ImagePath));
        }

        [Fact]
        public void BulletinsAreAddedUpdatedAndDeletedWithTheirPlaylistEntries()
        {
            var bulletins = _db.Get<IBulletinController>();
            var edits = new List<EditType>();
            bulletins.BulletinEdited += (s, e) => edits.AddRange(e.Select(x => x.EditType));

            var bulletin = bulletins.AddBulletin(bulletins.GenerateSaveRtfPath(), "Welcome", "Black");
            bulletin.Background = "Blue";
            bulletins.Update(bulletin);
            Assert.Equal("Blue", bulletins.Single().Background);
            _db.Get<IIntermissionController>().Add(new[] { new BulletinImageContent(bulletin) { Duration = TimeSpan.FromSeconds(20) } });
            Assert.Equal("Bulletin: Welcome", _db.Get<IIntermissionController>().GetAllIntermissions().Single().Content.Value.Name);

            bulletins.DeleteBulletin(new[] { bulletin.Id });
            Assert.Empty(bulletins.GetBulletins());
            Assert.Empty(_db.Get<IIntermissionController>().GetAllIntermissions());
            Assert.Equal(new[] { EditType.Add, EditType.Update, EditType.Delete }, edits.ToArray());
        }

        [Fact]
        public void IntermissionPlaylistKeepsItsOrderThroughAddsMovesAndDeletes()
        {
            var playlist = _db.Get<IIntermissionController>();
            var edited = new List<IntermissionEditedEventArgs>();
            playlist.IntermissionEdited += (s, e) => edited.Add(e);
            Func<string[]> order = () => playlist.GetAllIntermissions().OrderBy(x => x.PlayOrder)
                .Select(x => x.ContentId.HasValue ? x.Content.Value.Name : "next " + x.NextUpDurationInSeconds).ToArray();

            var added = playlist.Add(new[] { _db.Content("A", 10), _db.Content("B", 10), _db.Content("C", 10) }).ToArray();
            playlist.AddNextUp(TimeSpan.FromSeconds(15));
            Assert.Equal(new[] { "A", "B", "C", "next 15" }, order());

            playlist.MoveUp(playlist.GetAllIntermissions().Where(x => x.ContentId == added[1].ContentId || x.ContentId == added[2].ContentId));
            Assert.Equal(new[] { "B", "C", "A", "next 15" }, order());
            playlist.MoveDown(playlist.GetAllIntermissions().Where(x => x.ContentId == added[1].ContentId));
            Assert.Equal(new[] { "C", "B", "A", "next 15" }, order());

            playlist.Delete(playlist.GetAllIntermissions().Where(x => x.ContentId == added[1].ContentId).ToArray());
            Assert.Equal(new[] { "C", "A", "next 15" }, order());
            Assert.Equal(new[] { 0, 1, 2 }, playlist.GetAllIntermissions().Select(x => x.PlayOrder).OrderBy(x => x));
            Assert.Equal(3, edited[0].AddedItems.Count());
            Assert.Equal("B", edited.Last().DeletedItems.Single().Content.Value.Name);
        }

        [Fact]
        public void SchedulesAreAddedWithTheirEndMovedImportedAndCopiedForward()
        {
            var schedules = _db.Get<IScheduleController>();
            var film = _db.Content("Film", 3600);
            var day = new DateTime(2030, 5, 1);

            var showing = schedules.AddScheduledItem(film, day.AddHours(20));
            Assert.Equal(day.AddHours(21), showing.EndAt);
            schedules.Update(showing.ScheduleId, day.AddHours(19));
            Assert.Equal(day.AddHours(20), schedules.GetSchedulesForView(day).Single().EndAt);

            // the second import item overlaps the first: a conflict within the import itself
            var items = new[] { day.AddDays(1).AddHours(18), day.AddDays(1).AddHours(18.5) }
                .Select(x => new ScheduleItems { StartDateTime = x, EndAt = x.AddHours(1) }).ToArray();
            schedules.ImportScheduleItems(items.Select(x => new ScheduleImportItem(x, _db.Content("Other", 3600))));
            Assert.Equal(new[] { ScheduleConflictType.None, ScheduleConflictType.FromSelf }, items.Select(x => x.ScheduleConflictType).ToArray());
            Assert.Equal(3, schedules.GetSchedulesByDayRange(day, day.AddDays(1)).Count());
            Assert.Equal(new[] { "1:1", "2:2" }, schedules.PartitionDayByCount(day).Select(x => x.Date.Day + ":" + x.Count));
            Assert.Equal(day.AddDays(1).AddHours(18), schedules.GetFirstScheduledItem(showing.ScheduleId, day).StartOn);

            // day 1 copied onto day 2 meets the imported showings; onto days 3-4 it fits
            IEnumerable<ScheduleConflict> conflicts;
            Assert.Null(schedules.CopyForward(day, day.EndOfDay(), 1, 1, out conflicts));
            Assert.Equal(string.Format("Film at {0} would overlap Other at {1}.", day.AddDays(1).AddHours(19), day.AddDays(1).AddHours(18.5)), conflicts.Single().ConflictDescription);
            Assert.Equal(new[] { day.AddDays(2).AddHours(19), day.AddDays(3).AddHours(19) }, schedules.CopyForward(day, day.EndOfDay(), 2, 2, out conflicts).Select(x => x.StartOn));
            Assert.Null(conflicts);
            Assert.Equal(2, schedules.Delete(day.AddDays(2), day.AddDays(3)).Count());
            Assert.Throws<ArgumentException>(() => schedules.CopyForward(day, day.EndOfDay(), 0, 1, out conflicts));
        }

        [Fact]
        public void LineupEntriesAreAddedMovedAndRemovedInPlayOrder()
        {
            var lineup = _db.Get<ILineupController>();
            Func<string> names = () => string.Concat(lineup.GetLineup().Select(x => x.Content.Value.Name));
            var a = lineup.Add(_db.Content("A", 10).ContentId);
            lineup.Add(_db.Content("B", 10).ContentId);
            var c = lineup.Add(_db.Content("C", 10).ContentId);

            lineup.MoveUp(c.LineupId);
            Assert.Equal("ACB", names());
            lineup.MoveDown(a.LineupId);
            Assert.Equal("CAB", names());
            lineup.Remove(a.LineupId);
            Assert.Equal("CB", names());
            Assert.Equal(new[] { 0, 1 }, lineup.GetLineup().Select(x => x.PlayOrder));
        }

        [Fact]
        public void AppConfigStoresKeysAndPublishesChangedValues()
        {
            var config = _db.Get<IAppConfigController>();
            var changes = new List<string>();
            _db.Get<AppConfigValueChangedEvent>().Subscribe(x => changes.Add(x.Key + "=" + x.Value));

            config["Publish"] = "True";
            config["Publish"] = "False";
            config.Add("BitRate", "800");
            Assert.Equal(new[] { "False", "800", "1" }, new[] { config["Publish"], config.Get("BitRate"), config.GetOrAddIfNull("Volume", "1") });
            Assert.Equal(new[] { "Publish=True", "Publish=False" }, changes);
            Assert.Equal("BitRate", config.Where(x => x.ConfigCode.StartsWith("Bit")).Single().Key);

            config.Delete("BitRate");
            Assert.False(config.Contains("BitRate"));
            Assert.Throws<InvalidOperationException>(() => config.Get("BitRate"));
        }

        [Fact]
        public void VendorNameAndCustomerNumberComeFromAppConfig()
        {
            var vendor = _db.Get<IVendorInfoController>();
            Assert.Equal("", vendor.GetVendorName());
            vendor.SetVendorName("Galtetec");
            Assert.Equal("Galtetec", vendor.GetVendorName());

            _db.Get<IAppConfigController>()["CustomerNumber"] = "4711";
            Assert.Equal(4711, _db.Get<IGetCustomerNumber>().GetCustomerNumber());
        }

        [Fact]
        public void TimeChangesAreAddedOncePerDayAndProcessed()
        {
            var timeChanges = _db.Get<ITimeChangeController>();
            var raised = 0;
            timeChanges.TimeChange += () => raised++;

            var change = timeChanges.AddTimeChange(DateTime.Today.AddDays(1).AddHours(2), -1);
            Assert.True(change.InsertedOn > DateTime.Today);
            Assert.Equal("Quabetro.Model.Data.TimeChangeController.TimeChangeExtant.Key",
                Assert.Throws<BusinessException>(() => timeChanges.AddTimeChange(DateTime.Today.AddDays(1).AddHours(5), 1)).UserMessage);
            Assert.Equal(change.TimeChangeId, timeChanges.GetNextTimeChange().TimeChangeId);

            timeChanges.ProcessTimeChange((int)change.TimeChangeId);
            Assert.Null(timeChanges.GetNextTimeChange());
            Assert.Empty(timeChanges.GetAllOutstandingTimeChanges());
            Assert.Equal(2, raised);
        }

        [Fact]
        public void DownloadProgressGivesTheLatestRowPerFileAndClearsWhatItRead()
        {
            foreach (var row in new object[][] { new object[] { "a.mp4", 10 }, new object[] { "b.mp4", 30 }, new object[] { "a.mp4", 60 } })
                Sql("INSERT INTO DownloadProgress (InsertedAt, FilmTitle, LocalFilePath, PercentDownloaded) VALUES (NOW(), 'Film', @p0, @p1)", row);

            var latest = Convert.ToInt32(Sql("SELECT Id FROM DownloadProgress WHERE PercentDownloaded = 60"));

            var progress = _db.Get<IDownloadProgressController>().GetProgress();
            Assert.Equal(new[] { "a.mp4", "b.mp4" }, progress.Select(x => x.LocalFilePath).OrderBy(x => x));
            Assert.Equal(latest, progress.Single(x => x.LocalFilePath == "a.mp4").Id);
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM DownloadProgress"));
        }

        [Fact]
        public void DatabaseIsExportedTableByTableWithItsMetadata()
        {
            _db.Content("Trailer", 90);
            _db.Get<IAppConfigController>()["CustomerNumber"] = "4711";

            var items = _db.Get<IDbExporter>().ExportDatabase().ToDictionary(x => x.TableName, x => Encoding.Unicode.GetString(x.Bits));

            Assert.Contains("<Name>Trailer</Name>", items["Content"]);
            Assert.Contains("xs:schema", items["Schedule"]);
            Assert.Equal("4711", items["Metadata"].Split(',')[2]);
        }
    }
}
