using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quabetro.ContentLibrary;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Tests.Data;
using Xunit;
using static Quabetro.Tests.Data.Database;

namespace Quabetro.Tests.Content
{
    [Collection("Database")]
    public class ContentLibraryTests
    {
        private readonly Database _db;

        public ContentLibraryTests(Database db)
        {
            _db = db.Clean();
        }

        [Fact]
        public void PurgeAtStartupDeletesContentLongPastItsLicenceWithNothingScheduled()
        {
            var old = _db.Content("Old", 60, 1);
            var recent = _db.Content("Recent", 60, 2);
            var booked = _db.Content("Booked", 60, 3);
            Sql("UPDATE Content SET GaltetecLicenseEnd = @p0 WHERE ContentId IN (@p1, @p2)", DateTime.Today.AddDays(-90), old.ContentId, booked.ContentId);
            Sql("UPDATE Content SET GaltetecLicenseEnd = @p0 WHERE ContentId = @p1", DateTime.Today.AddDays(-30), recent.ContentId);
            Sql("INSERT INTO Schedule (ContentId, StartOn) VALUES (@p0, @p1)", booked.ContentId, DateTime.Today.AddDays(1));
            var config = _db.Get<IAppConfigController>();
            config.Add("LastPurge", DateTime.Now.AddDays(-3).ToString());
            var messages = new List<AddSystemMessageEventArgs>();
            _db.Get<AddSystemMessageEvent>().Subscribe(messages.Add);
            var purge = new PurgeTimer();
            _db.Compose(purge);

            Assert.True(purge.Function());

            for (var i = 0; i < 300 && !messages.Any(x => x.Source == SystemMessageSource.PurgeContent); i++)
                Thread.Sleep(100); // the timer's first tick comes 5 s after the start
            Assert.Equal(new[] { "Booked", "Recent" }, _db.Get<IContentController>().GetAllContent().Select(x => x.Name).OrderBy(x => x));
            Assert.Contains("Old", messages.Single(x => x.Source == SystemMessageSource.PurgeContent).Contents);
            Assert.True(DateTime.Now - DateTime.Parse(config["LastPurge"]) < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void RowsCopyAsOneLineOfTheirColumnsEach()
        {
            _db.Content("Main feature", 5400, 7);
            Sql("UPDATE Content SET Rating = 'PG', GaltetecFilmFormat = 'HD', GaltetecFilmVersion = '2', Synopsis = 'A long night'");

            var row = _db.Get<IContentController>().GetAllContent().Single();

            Assert.Equal("Main feature,01:30:00,PG,HD,2,,,A long night", row.GenerateStringForClipboard());
        }
    }
}
