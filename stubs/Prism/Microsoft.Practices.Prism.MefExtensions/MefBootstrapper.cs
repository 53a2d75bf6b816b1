// Stand-in for Prism 4's MefBootstrapper (Microsoft.Practices.Prism.MefExtensions). Run(): catalog, container
// (holding the region manager), service locator, region behaviours, shell and its regions, modules; each step a
// virtual that the application may override.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public abstract class MefBootstrapper
    {
        protected AggregateCatalog AggregateCatalog { get; set; }

        protected CompositionContainer Container { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();

            Container = new CompositionContainer(AggregateCatalog);
            var regionManager = new RegionManager();
            Container.ComposeExportedValue<IRegionManager>(regionManager);

            ConfigureServiceLocator();
            regionManager.BehaviorFactory = ConfigureDefaultRegionBehaviors();

            Shell = CreateShell();
            if (Shell != null)
            {
                regionManager.UpdateRegions();
                InitializeShell();
            }

            InitializeModules();
        }

        protected virtual void ConfigureAggregateCatalog()
        {
        }

        protected virtual void ConfigureServiceLocator()
        {
            var locator = new MefServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        protected virtual IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            return new RegionBehaviorFactory();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules()
        {
            foreach (var module in Container.GetExportedValues<IModule>())
                module.Initialize();
        }
    }
}
