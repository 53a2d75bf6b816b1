using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.VisualBasic.Logging;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Localization;
using Quabetro.Shared;
using Xunit;

namespace Quabetro.Tests.Shell
{
    [Export(typeof(ITranslationProvider))]
    public class CultureEchoProvider : ITranslationProvider
    {
        public object Translate(string key) => key + "@" + CultureInfo.CurrentUICulture.Name;

        public IEnumerable<CultureInfo> Languages => new CultureInfo[0];
    }

    public class ShellTests
    {
        [Fact]
        public void ModuleFilterLoadsTheListOfTheModeAndRefusesModesWithoutOne()
        {
            var filter = new FilterDirectoryModules();

            Assert.True(filter.ShouldLoadModule("Quabetro.Scheduler.dll", ApplicationMode.Standard));
            Assert.False(filter.ShouldLoadModule("Quabetro.TimeChange.dll", ApplicationMode.Standard));
            Assert.False(filter.ShouldLoadModule("Quabetro.Scheduler.dll", ApplicationMode.CinemaPlayer));
            Assert.True(filter.ShouldLoadModule("Quabetro.Scheduler.Contracts.dll", ApplicationMode.CinemaPlayer));
            Assert.True(filter.ShouldLoadModule("Quabetro.Content.Downloader.Manager.dll", ApplicationMode.CinemaPlayer));
            Assert.True(filter.ShouldLoadModule("Quabetro.TimeChange.dll", ApplicationMode.CruiseLinerOperator));
            Assert.False(filter.ShouldLoadModule("Quabetro.Converter.PowerPoint.dll", ApplicationMode.CruiseLinerOperator));
            // no VideoOutput setting here: the MediaLooks settings module is not loaded
            Assert.False(filter.ShouldLoadModule("Quabetro.Video.MediaLooks.Configure.dll", ApplicationMode.Standard));

            foreach (var mode in new[] { ApplicationMode.Client, ApplicationMode.Preview })
                Assert.Throws<InvalidOperationException>(() => filter.ShouldLoadModule("Quabetro.Core.dll", mode));
        }

        [Fact]
        public void ModulesAreLoadedFromBesideTheShellWhateverTheWorkingFolder()
        {
            var shell = typeof(FilterDirectoryModules).Assembly;
            var modules = Path.Combine(Path.GetDirectoryName(shell.Location), "DirectoryModules");
            var module = Path.Combine(modules, "Quabetro.Scheduler.Contracts.dll");
            var bootstrapper = (MefBootstrapper)FormatterServices.GetUninitializedObject(shell.GetType("Quabetro.Bootstrapper"));
            var catalog = new AggregateCatalog();
            typeof(MefBootstrapper).GetProperty("AggregateCatalog", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bootstrapper, catalog);
            var workingFolder = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(modules);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Quabetro.Scheduler.Contracts.dll"), module, true);
            Directory.SetCurrentDirectory(Path.GetTempPath()); // as from a shortcut or autostart
            try
            {
                typeof(MefBootstrapper).GetMethod("ConfigureAggregateCatalog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bootstrapper, null);
            }
            finally
            {
                Directory.SetCurrentDirectory(workingFolder);
                Directory.Delete(modules, true);
            }

            Assert.Contains(catalog.Catalogs, x => (x as AssemblyCatalog)?.Assembly.GetName().Name == "Quabetro.Scheduler.Contracts");
        }

        [Fact]
        public void TheFilmModeSettingIsTheCinemaPlayerMode()
        {
            // The content library's QA and play checks name the cinema-player mode Film.
            Assert.True((bool)ConfiguredDomain.Run("ApplicationMode", "CinemaPlayer",
                () => AppDomain.CurrentDomain.SetData("film", Shared.Utility.GetApplicationMode() == ApplicationMode.Film), "film"));
            Assert.True(new FilterDirectoryModules().ShouldLoadModule("Quabetro.CinemaPlayer.dll", ApplicationMode.Film));
        }

        [Fact]
        public void DeviceChangeMaskGivesTheDriveLetters()
        {
            Assert.Equal("C:,E:\\", DeviceVolumeMonitor.MaskToLogicalPaths(20));
            Assert.Equal("\\", DeviceVolumeMonitor.MaskToLogicalPaths(0));
        }

        [Fact]
        public void LoggerFindsTheLogFolderAboveTheLogFileAndCleansItsSubfoldersOutsideDebugMode()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var listener = new FileLogTraceListener { Location = LogFileLocation.Custom, CustomLocation = Path.Combine(root, "run"), BaseFileName = "Quabetro" };
            var source = (TraceSource)typeof(Logger).GetField("_traceSource", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            source.Listeners.Add(listener);
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "old"));
                File.WriteAllText(Path.Combine(root, "kept.log"), "");
                var logger = new Logger();

                Assert.Equal(root, logger.GetDirectory());
                logger.CleanLogDirectory();
                Assert.Equal(DebugMode.Debug, Directory.Exists(Path.Combine(root, "old")));
                Assert.True(File.Exists(Path.Combine(root, "kept.log")));
            }
            finally
            {
                source.Listeners.Remove(listener);
                listener.Dispose();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void NavigationItemTitleFollowsTheLanguage()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(TranslationManager), typeof(Logger), typeof(CultureEchoProvider)));
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));
            var manager = container.GetExportedValue<ITranslationManager>();
            var previous = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-GB");
            try
            {
                var item = new NavigationItem("SchedulerTitleKey", null, null, Guid.NewGuid(), 2);
                var changed = new List<string>();
                item.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
                Assert.Equal("SchedulerTitleKey@en-GB", item.Title);

                manager.CurrentLanguage = CultureInfo.GetCultureInfo("fr-FR");

                Assert.Equal("SchedulerTitleKey@fr-FR", item.Title);
                Assert.Equal(new[] { "Title" }, changed);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = previous;
            }
        }
    }
}
