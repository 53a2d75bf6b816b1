using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Moq;
using Quabetro.CinemaPlayer;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.Player.Contracts;
using Quabetro.Tests.Data;
using Xunit;

namespace Quabetro.Tests.CinemaPlayer
{
    /// <summary>
    /// The cinema-player governor (003) as the shell composes it, over content on MariaDB, driving a
    /// stand-in player client. (The lineup screen's view model needs WPF to load, which Mono lacks.)
    /// </summary>
    [Collection("Database")]
    public class CinemaPlayerTests
    {
        private readonly Database _db;
        private readonly Mock<IPlayerServiceClient> _player = new Mock<IPlayerServiceClient>();
        private readonly CompositionContainer _container;

        public CinemaPlayerTests(Database db)
        {
            _db = db.Clean();
            _container = new CompositionContainer(new TypeCatalog(typeof(MediaGovernor), typeof(Quabetro.CinemaPlayer.Localization.TranslationProvider),
                                                                  typeof(ILogger).Assembly.GetType("Quabetro.Infrastructure.Localization.TranslationManager")));
            var batch = new CompositionBatch();
            batch.AddExportedValue(_player.Object);
            batch.AddExportedValue(_db.Get<ILogger>());
            batch.AddExportedValue(_db.Get<AddSystemMessageEvent>());
            _container.Compose(batch);
        }

        [Fact]
        public void LineupEntryPlaysWithItsNextUntilDoneAndTheShellWarnsMeanwhile()
        {
            var lineup = _db.Get<ILineupController>();
            lineup.Add(_db.Content("Feature", 5400).ContentId);
            lineup.Add(_db.Content("Short", 600).ContentId);
            var items = lineup.GetLineup().ToArray();
            var governor = _container.GetExportedValue<IMediaGovernor>();
            var shutdown = _container.GetExportedValue<IRequestShutdownPrompt>();
            PlayInfo started = null, done = null;
            governor.StartedPlaying += (x, y) => started = y.PlayInfo;
            governor.DonePlaying += (x, y) => done = y.PlayInfo;

            governor.PlayLineupItem(items[0], 2, items[1]);
            _player.Verify(x => x.Play(It.Is<PlayMetaData>(m => m.Filename == items[0].Content.Value.FilePath && m.PlayerState == PlayerState.Lineup
                                                                 && m.Duration == TimeSpan.FromSeconds(5400))));
            Assert.Equal(items[1].LineupId, ((LineupPlayInfo)started).NextLineupItem.LineupId);
            Assert.True(shutdown.ShouldNotifyShutdown);
            Assert.Equal("Feature is playing.", shutdown.LocalizedWarningMessage);

            governor.SetCompleted(items[0].Content.Value.FilePath, false);
            Assert.Same(started, done);
            Assert.False(shutdown.ShouldNotifyShutdown);
            Assert.Null(shutdown.LocalizedWarningMessage);
        }

        [Fact]
        public void OnDemandPlayOutsideTheLicenceIsRefusedAndAStoppedOneIsReported()
        {
            var expired = _db.Content("Expired", 600, 7);
            Database.Sql("UPDATE Content SET GaltetecLicenseStart = @p0, GaltetecLicenseEnd = @p1 WHERE ContentId = @p2",
                         DateTime.Today.AddDays(-20), DateTime.Today.AddDays(-10), expired.ContentId);
            var custom = _db.Content("Custom", 600);
            var governor = _container.GetExportedValue<IMediaGovernor>();
            PlayInfo stopped = null;
            governor.StoppedPlaying += (x, y) => stopped = y.PlayInfo;

            governor.PlayOnDemand(_db.Get<IContentController>().GetById(expired.ContentId));
            _player.Verify(x => x.Play(It.IsAny<PlayMetaData>()), Times.Never());
            Assert.False(governor.IsPlaying);

            governor.PlayOnDemand(custom);
            governor.StopCurrentPlayback();
            _player.Verify(x => x.Play(It.Is<PlayMetaData>(m => m.Filename == custom.FilePath && m.PlayerState == PlayerState.Playing)));
            _player.Verify(x => x.Stop());
            Assert.Equal(custom.ContentId, ((OnDemandPlayInfo)stopped).ContentId);
            Assert.False(governor.IsPlaying);
        }
    }
}
