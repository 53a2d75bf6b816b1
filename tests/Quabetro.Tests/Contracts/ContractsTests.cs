using System;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;
using Moq;
using Quabetro.Core.Contracts;
using Quabetro.Model.Contracts;
using Quabetro.Player.Contracts;
using Quabetro.TimeChange.Contracts;
using Xunit;

namespace Quabetro.Tests.Contracts
{
    public class ContractsTests
    {
        private readonly Mock<IMakeNextUpTemplate> _nextUpMaker = new Mock<IMakeNextUpTemplate>();
        private readonly Mock<IMakeBulletin> _bulletinMaker = new Mock<IMakeBulletin>();
        private readonly Mock<IBulletinController> _bulletins = new Mock<IBulletinController>();
        private readonly Mock<IFilmMetadataController> _metadata = new Mock<IFilmMetadataController>();

        public ContractsTests()
        {
            var container = new CompositionContainer();
            container.ComposeExportedValue(_nextUpMaker.Object);
            container.ComposeExportedValue(_bulletinMaker.Object);
            container.ComposeExportedValue(_bulletins.Object);
            container.ComposeExportedValue(_metadata.Object);
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));
        }

        private static IContent Content(ContentType type, string file = null, int? filmId = null)
        {
            return Mock.Of<IContent>(x => x.ContentType == type && x.FilePath == file && x.Name == "Name " + file
                                          && x.GaltetecFilmId == filmId && x.Synopsis == "own synopsis" && x.FilmArtPath == "own.jpg"
                                          && x.Duration == TimeSpan.FromSeconds(30));
        }

        private static IIntermission Intermission(int? contentId, int? bulletinId, IContent content = null)
        {
            return Mock.Of<IIntermission>(x => x.ContentId == contentId && x.BulletinId == bulletinId && x.NextUpDurationInSeconds == 20
                                               && x.Content == new Lazy<IContent>(() => content));
        }

        [Fact]
        public void IntermissionPlaysItsContentElseItsBulletinElseTheNextUpSlide()
        {
            _bulletins.Setup(x => x.GetBulletin(5)).Returns(Mock.Of<IBulletin>(x => x.PathToRtf == "b.rtf" && x.Background == "Blue" && x.Name == "Bar"));
            _bulletinMaker.Setup(x => x.GenerateBulletinFromRtf("b.rtf", 1280, 720, "Blue")).Returns("b.png");
            _nextUpMaker.Setup(x => x.GenerateImage()).Returns("nothing.png");

            var clip = IntermissionPlayInfo.Make(Intermission(3, 5, Content(ContentType.Custom, "ad.mp4")), null, null);
            var bulletin = (IntermissionBulletinPlayInfo)IntermissionPlayInfo.Make(Intermission(null, 5), null, null);
            var nextUp = IntermissionPlayInfo.Make(Intermission(null, null), false, null);

            Assert.Equal("ad.mp4", clip.PlayFilename);
            Assert.Equal(TimeSpan.FromSeconds(30), clip.Duration);
            Assert.Equal(new object[] { "b.png", TimeSpan.FromSeconds(20), "Bar" }, new object[] { bulletin.PlayFilename, bulletin.Duration, bulletin.Name });
            Assert.IsAssignableFrom<INextShowing>(nextUp);
            Assert.Equal("nothing.png", nextUp.PlayFilename);
            Assert.Equal(TimeSpan.FromSeconds(20), nextUp.Duration);
            Assert.All(new[] { clip, bulletin, nextUp }, x => Assert.Equal(PlayerState.Playlist, x.PlayerState));
        }

        [Fact]
        public void NextUpSlideShowsOnlyTheNameOfContentOtherThanAFilm()
        {
            var start = new DateTime(2024, 3, 1, 19, 0, 0);
            _nextUpMaker.Setup(x => x.GenerateImage("Name own.mp4", start, TimeSpan.FromMinutes(135), "", "", null, "", "", false)).Returns("own.png");
            var own = Mock.Of<ISchedule>(x => x.StartOn == start && x.EndAt == start.AddMinutes(135)
                                              && x.Content == Content(ContentType.Custom, "own.mp4", null));

            Assert.Equal("own.png", new NextUpPlayInfo(false, own).PlayFilename);
            _metadata.Verify(x => x.Get(It.IsAny<int>()), Times.Never());
        }

        [Fact]
        public void PlayerGetsEachPlaybackUnderTheStateItTests()
        {
            var content = Content(ContentType.Custom, "a.mp4");
            _nextUpMaker.Setup(x => x.GenerateImage()).Returns("next.png");
            var plays = new (PlayInfo Play, PlayerState Tested)[]
            {
                (new QaPlayInfo(content), PlayerState.ProofOfPlay),
                (new ScheduledPlayInfo(Mock.Of<ISchedule>(x => x.Content == content)), PlayerState.Playing),
                (new NextUpPlayInfo(false, null), PlayerState.Ready)
            };
            var serializer = new DataContractSerializer(typeof(PlayMetaData));

            foreach (var play in plays)
            {
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, new PlayMetaData { Filename = play.Play.PlayFilename, PlayerState = play.Play.PlayerState });
                    stream.Position = 0;
                    Assert.Equal(play.Tested, ((PlayMetaData)serializer.ReadObject(stream)).PlayerState);
                }
            }
        }

        [Theory]
        [InlineData(1.5, true)]
        [InlineData(0, false)]
        [InlineData(24.5, false)]
        public void ClockShiftIsAWholeNumberOfHalfHoursUpToADay(double hours, bool valid)
        {
            Assert.Equal(valid, TimeChangeCustomValidation.IsChangeAmountValid(hours));
            Assert.Equal(valid, TimeChangeCustomValidation.ValidateRange(hours) == ValidationResult.Success);
        }
    }
}
