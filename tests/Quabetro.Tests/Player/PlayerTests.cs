using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Quabetro.Video.Contracts;
using Quabetro.Video.MediaLooks.Mplatform;
using Xunit;

namespace Quabetro.Tests.Player
{
    public class PlayerTests
    {
        [Fact]
        public void EngineFilterLoadsOnlyTheModuleNamedByVideoOutput()
        {
            // The player's own setting, in a domain of its own as the player has it.
            var loads = ConfiguredDomain.Run("VideoOutput", "Quabetro.Video.MediaLooks.Mplatform.dll", FilterTheEngines, "loads");

            Assert.Equal(new[] { true, false, false }, (bool[])loads);
        }

        private static void FilterTheEngines()
        {
            var filter = new Quabetro.Player.FilterDirectoryModules();
            AppDomain.CurrentDomain.SetData("loads", new[]
            {
                filter.ShouldLoadModule("Quabetro.Video.MediaLooks.Mplatform.dll"),
                filter.ShouldLoadModule("Quabetro.Video.dll"),
                filter.ShouldLoadModule("quabetro.video.medialooks.mplatform.dll")
            });
        }

        [Fact]
        public void LicenceChecksAreRefusedWithoutAKey()
        {
            Assert.Throws<COMException>(() => Quabetro.Player.MediaLooksBapLicense.Instance.IntializeProtection());
            Assert.Throws<COMException>(() => Quabetro.Player.MediaLooksMplatformLicense.Instance.InitializeProtection());
        }

        /// <summary>
        /// The MPlatform engine as the player composes it, over the stand-in playlist; the critical
        /// errors it publishes are collected.
        /// </summary>
        private static MediaPlayer Engine(List<Exception> criticalErrors)
        {
            var container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(MediaPlayer).Assembly),
                new AssemblyCatalog(typeof(IMediaPlayer).Assembly),
                new TypeCatalog(typeof(Quabetro.Player.Logger))));
            container.GetExportedValue<CriticalErrorEvent>().Subscribe(criticalErrors.Add);
            return (MediaPlayer)container.GetExportedValue<IMediaPlayer>();
        }

        [Fact]
        public void MplatformEngineStartsOnTheFirstFormatOfItsPlaylistAndTheRenderer()
        {
            var errors = new List<Exception>();
            var engine = Engine(errors);

            Assert.Empty(errors);
            Assert.Equal(new[] { "eMVF_NTSC" }, engine.VideoFormats);
            Assert.Equal(0, engine.SelectedVideoFormatIndex);
        }

        [Fact]
        public void MplatformEnginePlaysPausesResumesAndSeeks()
        {
            IMediaPlayer engine = Engine(new List<Exception>());

            engine.Play("feature.mp4", TimeSpan.FromSeconds(90), false);
            engine.ResumePlay();
            Assert.False(engine.IsPaused);
            engine.Pause();
            Assert.True(engine.IsPaused);
            engine.ResumePlay();
            Assert.False(engine.IsPaused);
            engine.Seek(TimeSpan.FromSeconds(40));
            Assert.True(engine.Position >= TimeSpan.FromSeconds(40));
            Assert.Equal("feature.mp4", engine.File);
            Assert.Equal(TimeSpan.FromSeconds(90), engine.Duration);
        }

        [Fact]
        public void MplatformImageEndsOnceByItsTimerForEachSubscriber()
        {
            IMediaPlayer engine = Engine(new List<Exception>());
            var done = new List<DonePlayingEventArgs>();
            var reported = new ManualResetEventSlim();
            var alsoReported = new ManualResetEventSlim();
            engine.DonePlaying += (x, y) => { lock (done) done.Add(y); reported.Set(); };
            engine.DonePlaying += (x, y) => alsoReported.Set();

            engine.Play("nextup.png", TimeSpan.FromMilliseconds(200), true);

            Assert.True(reported.Wait(5000));
            Assert.True(alsoReported.Wait(5000));
            Thread.Sleep(500);
            var args = Assert.Single(done);
            Assert.Equal("nextup.png", args.File);
            Assert.True(args.IsImage);
        }

        [Fact]
        public void MplatformAudioLevelOfAClipWithoutAudioTracksIsNoError()
        {
            var engine = Engine(new List<Exception>());
            var playlist = typeof(MediaPlayer).GetField("_mObjPlaylist", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(engine);
            ((System.Collections.IList)playlist.GetType().GetField("_tracks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(playlist)).Clear();

            ((IMediaPlayer)engine).SetAudioLevel(-10, -10);
        }

        [Fact]
        public void MplatformEndOfListWithinThreeSecondsIsDroppedUnlessTheClockChanged()
        {
            var engine = Engine(new List<Exception>());
            var done = new List<DonePlayingEventArgs>();
            ((IMediaPlayer)engine).DonePlaying += (x, y) => { lock (done) done.Add(y); };
            var onEvent = typeof(MediaPlayer).GetMethod("m_objPlaylist_OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            Action<string> raise = name => onEvent.Invoke(engine, new object[] { "", name, "", null });
            ((IMediaPlayer)engine).Play("trailer.mp4", TimeSpan.FromSeconds(60), false);

            raise("EOL");
            raise("EOL");
            raise("EOF");
            typeof(MediaPlayer).GetField("_timeChanged", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(engine, true);
            raise("EOL");

            SpinWait.SpinUntil(() => { lock (done) return done.Count >= 2; }, 10000);
            Thread.Sleep(500);
            Assert.Equal(2, done.Count);
            Assert.All(done, x => Assert.Equal("trailer.mp4", x.File));
        }
    }
}
