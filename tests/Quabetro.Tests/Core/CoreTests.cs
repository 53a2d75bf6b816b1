using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;
using Moq;
using Quabetro.Core.Contracts;
using Quabetro.Core.Ipc;
using Quabetro.Player.Contracts;
using Quabetro.Tests.Infrastructure;
using Xunit;

namespace Quabetro.Tests.Core
{
    public class CoreTests
    {
        [Fact]
        public void PlayerAnnouncesItselfAndReportsDoneThroughTheShellsCoreService()
        {
            var governor = new Mock<IMediaGovernor>();
            var done = new ManualResetEventSlim();
            governor.Setup(x => x.SetCompleted("next.png", true)).Callback(done.Set);
            var container = new CompositionContainer(new TypeCatalog(typeof(PlayerServiceClient), typeof(PlayerReadyEvent), typeof(TestLogger)));
            container.ComposeExportedValue(governor.Object);
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));
            var client = container.GetExportedValue<IPlayerServiceClient>();
            Assert.Same(client, container.GetExportedValue<IPlayerService>());
            var initialized = false;
            client.EndpointInitialized += (x, y) => initialized = true;
            var readyEvent = container.GetExportedValue<PlayerReadyEvent>();
            var published = new ManualResetEventSlim();
            readyEvent.Subscribe(x => published.Set());

            // The service as WCF creates it for the player's calls (Mono's WCF hosts leave state behind that
            // breaks later tests: HTTP swaps the configuration, TCP leaves a transaction scope)
            var core = new CoreService();
            core.PlayerNamedpipeEndpoint(new Uri("net.pipe://localhost/Player/" + Guid.NewGuid()));
            core.ReportDone("next.png", true);

            Assert.True(published.Wait(10000) && done.Wait(10000));
            Assert.True(initialized && readyEvent.Ready);
        }

        [Fact]
        public void ServicePackageNeedsUniqueFileNamesAndExactlyOneServiceExecutable()
        {
            var package = new ServiceComponentManager("QuabetroSync");
            package.Add("MyResource.resources", false);
            Assert.False(package.IsValid);
            Assert.Throws<InvalidOperationException>(() => package.ToList());

            package.Add(new byte[] { 1 }, "sync.exe", true);
            Assert.Throws<ArgumentException>(() => package.Add(new byte[] { 2 }, "sync.exe", false));
            Assert.Throws<InvalidOperationException>(() => package.Add(new byte[] { 3 }, "other.exe", true));

            Assert.Equal(new[] { "MyResource.resources", "sync.exe" }, package.Select(x => x.Filename));
            var resource = new MemoryStream();
            GetType().Assembly.GetManifestResourceStream("Quabetro.Tests.Infrastructure.MyResource.resources").CopyTo(resource);
            Assert.Equal(resource.ToArray(), package.First().Bits);
        }
    }
}
