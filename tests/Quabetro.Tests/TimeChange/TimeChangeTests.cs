using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Threading;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Events;
using Quabetro.Model.Contracts;
using Quabetro.TimeChange;
using Quabetro.TimeChange.Contracts;
using Quabetro.Tests.Data;
using Quabetro.Tests.Infrastructure;
using Xunit;

namespace Quabetro.Tests.TimeChange
{
    [Collection("Database")]
    public class TimeChangeTests
    {
        private readonly ITimeChangeController _timeChanges;

        public TimeChangeTests(Database db)
        {
            _timeChanges = db.Clean().Get<ITimeChangeController>();
        }

        [Fact]
        public void ChangesAreListedInDateOrderAndTheSelectedOnesDeleted()
        {
            var changes = new[] { 3, 1, 2 }.Select(d => _timeChanges.AddTimeChange(DateTime.Today.AddDays(d).AddHours(2), 0.5)).ToArray();
            var raised = 0;
            _timeChanges.TimeChange += () => raised++;

            Assert.Equal(new[] { 1, 2, 0 }.Select(i => changes[i].TimeChangeId), _timeChanges.GetAllOutstandingTimeChanges().Select(x => x.TimeChangeId));
            _timeChanges.Delete(new[] { changes[0], changes[1] });

            Assert.Equal(changes[2].TimeChangeId, Assert.Single(_timeChanges.GetAllOutstandingTimeChanges()).TimeChangeId);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void TheStartupTimerProcessesAChangeOnceItIsDue()
        {
            var due = _timeChanges.AddTimeChange(DateTime.Today, 1);
            var later = _timeChanges.AddTimeChange(DateTime.Today.AddDays(1), -1);
            var processed = new ManualResetEventSlim();
            _timeChanges.TimeChange += processed.Set;
            var container = new CompositionContainer(new TypeCatalog(typeof(IServiceExecuter).Assembly.GetType("Quabetro.Infrastructure.ServiceExecuter"),
                                                                     typeof(TimeChangeTimer), typeof(TestLogger), typeof(AddSystemMessageEvent)));
            container.ComposeExportedValue(_timeChanges);

            container.GetExportedValue<IServiceExecuter>().ExecuteStartup();

            Assert.True(processed.Wait(TimeSpan.FromSeconds(20)));
            Assert.NotNull(Database.Sql("SELECT ProcessedOn FROM TimeChange WHERE TimeChangeId = @p0", due.TimeChangeId) as DateTime?);
            Assert.Equal(later.TimeChangeId, Assert.Single(_timeChanges.GetAllOutstandingTimeChanges()).TimeChangeId);
        }

        [Fact]
        public void TheModulesResourcesLoadAndTranslateTheRefusalOfAShift()
        {
            var providers = new[] { "Quabetro.Updater", "Quabetro.VersionDownloader", "Quabetro.TimeChange" }
                .Select(name => Assembly.Load(name).GetType(name + ".Localization.TranslationProvider"));
            var manager = new CompositionContainer(new TypeCatalog(providers.Concat(new[] { typeof(TestLogger), typeof(ILogger).Assembly.GetType("Quabetro.Infrastructure.Localization.TranslationManager") })))
                .GetExportedValue<Quabetro.Infrastructure.Localization.ITranslationManager>();

            Assert.Equal("The change must be whole or half hours between -24 and 24, and not zero.",
                         manager.TranslateString(TimeChangeCustomValidation.ValidateRange(0.25).ErrorMessage));
        }
    }
}
