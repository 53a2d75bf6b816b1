using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Infrastructure.Localization;
using Quabetro.Shared;
using Xunit;

namespace Quabetro.Tests.Infrastructure
{
    [Export(typeof(ILogger))]
    public class TestLogger : ILogger
    {
        public void TraceError(string message) { }
        public void TraceError(string format, params object[] args) { }
        public void TraceInformation(string message) { }
        public void TraceInformation(string format, params object[] args) { }
        public void TraceWarning(string message) { }
        public void TraceWarning(string format, params object[] args) { }
    }

    internal sealed class TestTranslationProvider : ResxTranslationProvider
    {
        protected override string ManifestStreamName => "Quabetro.Tests.Infrastructure.MyResource";

        protected override string ResourceFilename => "Quabetro.Tests.resources.dll";
    }

    public abstract class RecordingCommand : StartupExecutionCommand
    {
        public static readonly List<string> Ran = new List<string>();

        protected abstract bool Succeeds { get; }

        public override Func<bool> Function => () =>
        {
            Ran.Add(Name);
            if (!Succeeds) Exception = new InvalidOperationException(Name);
            return Succeeds;
        };
    }

    public class Third : RecordingCommand { public override int Order => 3; protected override bool Succeeds => false; public override bool StopsAppOnFail => true; }
    public class Last : RecordingCommand { public override int Order => 4; protected override bool Succeeds => true; }
    public class First : RecordingCommand { public override int Order => 1; protected override bool Succeeds => true; }
    public class Second : RecordingCommand { public override int Order => 2; protected override bool Succeeds => false; }

    public class OnShutdown : ShutdownExecutionCommand
    {
        public override Func<bool> Function => () => { RecordingCommand.Ran.Add(Name); return true; };
    }

    public class InfrastructureTests
    {
        private static CompositionContainer Compose(params Type[] types)
        {
            return new CompositionContainer(new TypeCatalog(types.Concat(new[] { typeof(TestLogger) })));
        }

        private static Exception Innermost(Exception e)
        {
            var composition = e as CompositionException;
            return composition != null ? Innermost(composition.Errors.First().Exception) : e.InnerException != null ? Innermost(e.InnerException) : e;
        }

        [Fact]
        public void TranslationManagerAsksTheResxProvidersAndMarksUnknownKeys()
        {
            var manager = Compose(typeof(TranslationManager), typeof(TestTranslationProvider)).GetExportedValue<ITranslationManager>();

            Assert.Equal("Alert", manager.TranslateString("AlertTitleKey"));
            Assert.Equal("!NoSuchKey!", manager.TranslateString("NoSuchKey"));
        }

        [Fact]
        public void ServiceExecuterRunsCommandsInOrderAndStopsAtAFailingStopsAppOnFailCommand()
        {
            RecordingCommand.Ran.Clear();
            var executer = Compose(typeof(ServiceExecuter), typeof(AddSystemMessageEvent), typeof(Third), typeof(Last), typeof(First), typeof(Second), typeof(OnShutdown))
                .GetExportedValue<IServiceExecuter>();

            var e = Assert.Throws<Exception>(() => executer.ExecuteStartup());
            Assert.Equal(new[] { "First", "Second", "Third" }, RecordingCommand.Ran);
            Assert.Equal("Third", Innermost(e).Message);

            RecordingCommand.Ran.Clear();
            executer.ExecuteShutdown();
            Assert.Equal(new[] { "OnShutdown" }, RecordingCommand.Ran);
        }

        private sealed class QueueContext : SynchronizationContext
        {
            public readonly List<Action> Posted = new List<Action>();

            public override void Post(SendOrPostCallback d, object state) { lock (Posted) Posted.Add(() => d(state)); }
        }

        [Fact]
        public void EventsReachPublisherThreadSubscribersAtOnceAndUIThreadSubscribersThroughTheirContext()
        {
            var container = Compose(typeof(AppConfigValueChangedEvent));
            var publisherSide = container.GetExportedValue<AppConfigValueChangedEvent>();
            var subscriberSide = container.GetExportedValue<AppConfigValueChangedEvent>();
            var ui = new QueueContext();
            var previous = SynchronizationContext.Current;
            var seen = new List<string>();
            int uiThread = Thread.CurrentThread.ManagedThreadId, publisherThread = 0, handlerThread = 0;
            SynchronizationContext.SetSynchronizationContext(ui);
            try
            {
                subscriberSide.Subscribe(x => { seen.Add("ui " + x.Value); handlerThread = Thread.CurrentThread.ManagedThreadId; }, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
                subscriberSide.Subscribe(x => seen.Add("publisher " + x.Value), Microsoft.Practices.Prism.Events.ThreadOption.PublisherThread);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            var publisher = new Thread(() => { publisherThread = Thread.CurrentThread.ManagedThreadId; publisherSide.Publish(new AppConfigValueChangedEvent.AppConfigData("QuabetroAliasKey", "Screen 1")); });
            publisher.Start();
            publisher.Join();

            Assert.Equal(new[] { "publisher Screen 1" }, seen);
            Assert.NotEqual(uiThread, publisherThread);
            ui.Posted.Single()();
            Assert.Equal(new[] { "publisher Screen 1", "ui Screen 1" }, seen);
            Assert.Equal(uiThread, handlerThread);
        }

        private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>
        {
            { "Player", "Quabetro.Player.exe" }, { "CustomContentDirectory", "custom" }, { "GaltetecContentDirectory", "galtetec" },
            { "RecycleDelaySeconds", "30" }, { "ScheduleBufferSeconds", "5" }, { "EncryptedContentXmlFile", "content.xml" },
            { "PollNewVersionCheckTimeout", "60" }, { "EncryptedContentMsiMetafile", "content.msi" }, { "RemindDays", "7" },
            { "RecyclePeriodInDays", "14" }, { "Staging", "staging" }, { "ScheduleOverlap.Allow", "True" }, { "ScheduleOverlap.ToleranceSeconds", "2" }
        };

        private static AppConfiguration AppConfiguration(string changedKey = null, string changedValue = null)
        {
            var container = Compose(typeof(Quabetro.Infrastructure.Configuration), typeof(AppConfiguration));
            var configuration = (Quabetro.Infrastructure.Configuration)container.GetExportedValue<IConfiguration>();
            foreach (var setting in Settings.Where(x => x.Key != changedKey))
                configuration[setting.Key] = setting.Value;
            if (changedValue != null)
                configuration[changedKey] = changedValue;
            return (AppConfiguration)container.GetExportedValue<IAppConfiguration>();
        }

        [Fact]
        public void AppConfigurationReadsTheSettingsAndFailsOnAMissingOrBadOne()
        {
            var appConfiguration = AppConfiguration();
            Assert.Equal("galtetec", appConfiguration.GaltetecContentDirectory);
            Assert.Equal(5, appConfiguration.ScheduleBufferSeconds);
            Assert.Equal(7L, appConfiguration.RemindDays);
            Assert.True(appConfiguration.ScheduleOverlapAllow);
            Assert.Equal(ApplicationMode.Standard, appConfiguration.ApplicationMode);
            Assert.Equal(ApplicationMode.CinemaPlayer, AppConfiguration("ApplicationMode", "CinemaPlayer").ApplicationMode);

            Assert.IsType<KeyNotFoundException>(Innermost(Assert.ThrowsAny<Exception>(() => AppConfiguration("Staging"))));
            Assert.IsType<FormatException>(Innermost(Assert.ThrowsAny<Exception>(() => AppConfiguration("RecycleDelaySeconds", "30s"))));
        }

        [Fact]
        public void PersistentStorageAddsReadsAndDeletesFiles()
        {
            var storage = (PersistentStorageController)Compose(typeof(PersistentStorageController)).GetExportedValue<IPersistentStorage>();
            var name = Guid.NewGuid().ToString("N");
            var source = Path.GetTempFileName();
            File.WriteAllText(source, "from a file");
            try
            {
                storage.Add(new byte[] { 1, 2, 3 }, name + ".bin");
                storage.Add(source, name + ".txt");

                Assert.Equal(new byte[] { 1, 2, 3 }, storage.GetFileContents(name + ".bin"));
                Assert.Equal("from a file", System.Text.Encoding.UTF8.GetString(storage.GetFileContents(name + ".txt")));
                Assert.Equal(new[] { name + ".txt" }, storage.Delete(x => x == name + ".txt").ToArray());
                storage.Delete(name + ".bin");
                Assert.False(storage.FileExists(x => x.StartsWith(name)));
                Assert.Null(storage.GetFileContents(name + ".bin"));
            }
            finally
            {
                File.Delete(source);
            }
        }
    }
}
