using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;
using Moq;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Infrastructure.Localization;
using Quabetro.Intermission.Contracts;
using Quabetro.Model.Contracts;
using Quabetro.Player.Contracts;
using Quabetro.Scheduler;
using Quabetro.Scheduler.Contracts;
using Quabetro.Shared;
using Quabetro.Tests.Data;
using Quabetro.Updater.Contracts;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Xunit;

namespace Quabetro.Tests.Scheduler
{
    /// <summary>
    /// The scheduler's import and playback governor, composed over the data layer on MariaDB.
    /// </summary>
    [Collection("Database")]
    public class SchedulerTests
    {
        private static readonly DateTime Day = new DateTime(2030, 6, 1);
        private readonly Database _db;
        private readonly ScheduleImportMissingItemsEvent _missingItems = new ScheduleImportMissingItemsEvent();

        public SchedulerTests(Database db)
        {
            _db = db.Clean();
        }

        private ImportSchedule Importer()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(ImportSchedule)));
            var batch = new CompositionBatch();
            batch.AddExportedValue(_db.Get<IScheduleController>());
            batch.AddExportedValue(_db.Get<IContentController>());
            batch.AddExportedValue(_db.Get<ILogger>());
            batch.AddExportedValue(_db.Get<AddSystemMessageEvent>());
            batch.AddExportedValue(_missingItems);
            container.Compose(batch);
            return (ImportSchedule)container.GetExportedValue<ISchedulerImport>();
        }

        [Fact]
        public void GaltetecScheduleIsImportedWithTheLocalDurationsReportsOverlapsAndRefusesMissingFilms()
        {
            _db.Content("Feature", 5400, 101);
            _db.Content("Short", 600, 102);
            var schedules = _db.Get<IScheduleController>();
            var importer = Importer();
            int[] missing = null;
            _missingItems.Subscribe(x => missing = x.ToArray());
            Func<string, ImportResult> import = items => importer.Import(importer.CreateFromGaltetecDrive(new MemoryStream(Encoding.UTF8.GetBytes(
                "<Schedule xmlns='http://www.swankmp.com/2011/06/24/schemas/schedules'>" + items + "</Schedule>"))));

            Assert.Equal(ImportResult.Success, import("<Items FilmId='101' StartDateTime='2030-06-01T18:00:00'/><Items FilmId='102' StartDateTime='2030-06-01T20:00:00'/>"));
            Assert.Equal(new[] { Day.AddHours(19.5), Day.AddHours(20).AddMinutes(10) }, schedules.GetSchedulesForView(Day).Select(x => x.EndAt).OrderBy(x => x));

            Assert.Equal(ImportResult.LocalFilmsNotExtant, import("<Items FilmId='101' StartDateTime='2030-06-02T18:00:00'/><Items FilmId='999' StartDateTime='2030-06-02T20:00:00'/>"));
            Assert.Equal(new[] { 999 }, missing);
            Assert.Equal(2, schedules.GetSchedules().Count());

            // the short starts inside the feature: both are imported, and the import says so
            Assert.Equal(ImportResult.Conflicts, import("<Items FilmId='101' StartDateTime='2030-06-03T18:00:00'/><Items FilmId='102' StartDateTime='2030-06-03T19:00:00'/>"));
            Assert.Equal(4, schedules.GetSchedules().Count());
        }

        [Fact]
        public void ScheduleExportedForAnotherQuabetroIsImportedBackByHashCode()
        {
            var film = _db.Content("Feature", 5400);
            Database.Sql("UPDATE Content SET HashCode = 'f00d' WHERE ContentId = @p0", film.ContentId);
            var schedules = _db.Get<IScheduleController>();
            schedules.AddScheduledItem(film, Day.AddHours(20));

            // the file as the schedule screen writes it
            var serializer = new XmlSerializer(typeof(QuabetroScheduleExport[]));
            var file = new StringWriter();
            serializer.Serialize(file, schedules.GetSchedulesByDayRange(Day, Day.EndOfDay()).Select(x => new QuabetroScheduleExport
                { ContentName = x.Content.Name, DurationInSeconds = x.Content.DurationInSeconds, EndAt = x.EndAt, HashCode = x.Content.HashCode, StartAt = x.StartOn }).ToArray());
            schedules.Delete(Day, Day.EndOfDay());

            var items = (QuabetroScheduleExport[])serializer.Deserialize(new StringReader(file.ToString()));
            Assert.Equal(ImportResult.Success, Importer().Import(items));
            Assert.Equal(Day.AddHours(20), schedules.GetSchedulesForView(Day).Single().StartOn);

            items[0].HashCode = "beef";
            Assert.Equal(ImportResult.LocalFilmsNotExtant, Importer().Import(items));
        }

        /// <summary>
        /// A governor over the stand-in player and intermission manager, with its own schedule
        /// controller, so that no other test's edit reaches it.
        /// </summary>
        private CompositionContainer Governor(Mock<IPlayerServiceClient> player, IIntermissionManager intermissions, DisableScheduleEvent scheduleSwitch)
        {
            player.Setup(x => x.Play(It.IsAny<PlayMetaData>())).Returns(new Status());
            var config = new Mock<IAppConfiguration>();
            config.Setup(x => x.ScheduleBufferSeconds).Returns(60);
            config.Setup(x => x.MaxWait).Returns((long)TimeSpan.FromDays(5).TotalMilliseconds);
            var container = new CompositionContainer(new TypeCatalog(typeof(MediaGovernor), _db.Get<IScheduleController>().GetType(), _db.Get<IIntermissionController>().GetType()));
            var batch = new CompositionBatch();
            batch.AddExportedValue(_db.Get<IContentController>());
            batch.AddExportedValue(_db.Get<ILogger>());
            batch.AddExportedValue(_db.Get<AddSystemMessageEvent>());
            batch.AddExportedValue(_db.Get<ITranslationManager>());
            batch.AddExportedValue(config.Object);
            batch.AddExportedValue(player.Object);
            batch.AddExportedValue(intermissions);
            batch.AddExportedValue(scheduleSwitch);
            container.Compose(batch);
            return container;
        }

        [Fact]
        public void GovernorPlaysTheDueShowingKeepsTheNextOneAndPlaysOnDemandOnlyWithTheScheduleOff()
        {
            var now = DateTime.Now;
            var feature = _db.Content("Feature", 3600);
            var later = _db.Content("Later", 600);
            var player = new Mock<IPlayerServiceClient>();
            var scheduleSwitch = new DisableScheduleEvent();
            var container = Governor(player, new Mock<IIntermissionManager>().Object, scheduleSwitch);
            var governor = container.GetExportedValue<IMediaGovernor>();
            var schedules = container.GetExportedValue<IScheduleController>();
            schedules.AddScheduledItem(feature, now.AddSeconds(-10));
            var next = schedules.AddScheduledItem(later, now.AddHours(2));

            player.Raise(x => x.EndpointInitialized += null, EventArgs.Empty);
            player.Verify(x => x.Play(It.Is<PlayMetaData>(m => m.Filename == feature.FilePath && m.PlayerState == PlayerState.PlayingScheduled)));
            Assert.Equal(next.ScheduleId, governor.Next.ScheduleId);
            Assert.Throws<BusinessException>(() => governor.PlayOnDemand(later));

            // done: no intermission is set, so the screen is blanked until the next showing
            governor.SetCompleted(feature.FilePath, false);
            player.Verify(x => x.Stop());
            Assert.Null(governor.Current);
            Assert.Equal(next.ScheduleId, governor.Next.ScheduleId);

            var switched = 0;
            governor.IsScheduleEnabledChanged += (x, y) => switched++;
            scheduleSwitch.Publish(true);
            Assert.Equal(1, switched);
            governor.PlayOnDemand(later);
            player.Verify(x => x.Play(It.Is<PlayMetaData>(m => m.Filename == later.FilePath)));
        }

        [Fact]
        public void GovernorRedrawsTheShowingNextUpSlideWhenAskedAndStopsAtARotationThatRunsOut()
        {
            var later = _db.Content("Later", 600);
            var player = new Mock<IPlayerServiceClient>();
            var intermissions = new Mock<IIntermissionManager>();
            intermissions.Setup(x => x.IntermissionType).Returns(IntermissionType.NextUp);
            var scheduleSwitch = new DisableScheduleEvent();
            var container = Governor(player, intermissions.Object, scheduleSwitch);
            var slides = new CompositionContainer(container, _db.Container);
            slides.ComposeExportedValue(Mock.Of<IMakeNextUpTemplate>(x => x.GenerateImage(It.IsAny<string>(), It.IsAny<DateTime>(), It.IsAny<TimeSpan?>(),
                It.IsAny<string>(), It.IsAny<string>(), It.IsAny<DateTime?>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<bool>()) == "nextup.png"));
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(slides));
            var governor = container.GetExportedValue<IMediaGovernor>();
            container.GetExportedValue<IScheduleController>().AddScheduledItem(later, DateTime.Now.AddHours(2));

            player.Raise(x => x.EndpointInitialized += null, EventArgs.Empty);
            player.Verify(x => x.Play(It.Is<PlayMetaData>(m => m.Filename == "nextup.png")), Times.Once());
            // the synopsis switched on while the slide shows: it is drawn again
            intermissions.Raise(x => x.ShowSynopsisOnNextUpChanged += null, EventArgs.Empty);
            player.Verify(x => x.Play(It.Is<PlayMetaData>(m => m.Filename == "nextup.png")), Times.Exactly(2));

            // schedule off, playlist on: an entry with nothing to show, then the rotation is empty
            scheduleSwitch.Publish(true);
            intermissions.Setup(x => x.IntermissionType).Returns(IntermissionType.Content);
            intermissions.SetupSequence(x => x.Next()).Returns(Mock.Of<IIntermission>(x => x.IntermissionId == 1)).Returns((IIntermission)null);
            intermissions.Raise(x => x.IntermissionTypeChanged += null, EventArgs.Empty);
            Assert.Null(governor.Current);
            player.Verify(x => x.Play(It.IsAny<PlayMetaData>()), Times.Exactly(2));
        }

        [Fact]
        public void TheScheduleViewsDropRulesRefuseAnOverlapAndAMoveOutsideTheLicence()
        {
            var feature = _db.Content("Feature", 5400);
            var trailer = _db.Content("Trailer", 600);
            Database.Sql("UPDATE Content SET GaltetecLicenseStart = @p0, GaltetecLicenseEnd = @p1 WHERE ContentId = @p2", Day, Day.AddDays(1), trailer.ContentId);
            var showing = _db.Get<IScheduleController>().AddScheduledItem(trailer, Day.AddHours(10));
            var shown = new ScheduledContent { DurationInSeconds = 600, Start = showing.StartOn, UniqueId = showing.ScheduleId.ToString() };
            var schedule = new ObservableCollection<ScheduledContent> { shown };
            var behavior = new ConflictCheckingDragDropBehavior();
            Func<IAppointment, DateTime, DragDropState> dropAt = (appointment, start) => new DragDropState
            {
                Appointment = appointment, DraggedAppointments = new[] { appointment },
                DestinationSlots = new[] { new Slot(start, start + appointment.Duration()) }, DestinationAppointmentsSource = schedule
            };

            // a film of the media list, as the schedule view makes a showing of it where it is dropped
            var film = new ScheduledContent();
            film.CopyFrom(new Film { Subject = "Feature", Content = feature, DurationInSeconds = 5400 });
            Assert.False(behavior.CanDrop(dropAt(film, Day.AddHours(9))));
            Assert.True(behavior.CanDrop(dropAt(film, Day.AddHours(12))));
            behavior.Drop(dropAt(film, Day.AddHours(12)));
            Assert.Equal(new[] { Day.AddHours(10), Day.AddHours(12) }, schedule.Select(x => x.Start));
            Assert.Equal(Day.AddHours(13.5), film.End);

            // a showing moved: not against its own old place, up to the licence's last day
            Assert.True(behavior.CanDrop(dropAt(shown, Day.AddHours(10).AddMinutes(5))));
            Assert.True(behavior.CanDrop(dropAt(shown, Day.AddDays(2).AddMinutes(-1))));
            Assert.False(behavior.CanDrop(dropAt(shown, Day.AddDays(2))));
        }

        [Fact]
        public void EveryNameOfAPlayerStateHasItsText()
        {
            var translations = new Quabetro.Scheduler.Localization.TranslationProvider();

            Assert.All(Enum.GetNames(typeof(PlayerState)), name => Assert.NotNull(translations.Translate(name)));
        }
    }
}
