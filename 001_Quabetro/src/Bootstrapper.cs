/*
 * Sets up the application under Prism's MEF bootstrapper: Start constructs it and calls Run, which
 * calls the overrides below. The constructor first moves an updater assembly cached beside the
 * executable to the fixed _updater path, and ConfigureAggregateCatalog later loads that path if a
 * file is there. CreateShell upgrades the database before resolving the Shell, InitializeShell
 * makes the Shell the main window, and InitializeModules publishes ApplicationInitializedEvent
 * once the modules are loaded, which Shell handles by showing the window.
 */
namespace Quabetro
{
	using System.ComponentModel.Composition.Hosting;
	using System.ComponentModel.Composition.Primitives;
	using System.IO;
	using System.Linq;
	using System.Windows;

	using Quabetro.Infrastructure;
	using Quabetro.Infrastructure.Events;
	using Quabetro.Shared;

	using Microsoft.Practices.Prism.MefExtensions;

	internal sealed class Bootstrapper : MefBootstrapper
	{
		private const string _updater = @"F:\70BD02B7-F431-47A8-B338-DF8E560A765B\Quabetro.Updater.dll";

		private Bootstrapper()
		{
			// The cached copy is looked for by the updater's file name in the executing assembly's
			// folder; with no such file the constructor does nothing.
			var updaterCacheLocation = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), Path.GetFileName(_updater));

			if (!File.Exists(updaterCacheLocation))
			{
				return;
			}

			var updaterFolderLocation = Path.GetDirectoryName(_updater);

			if (!Directory.Exists(updaterFolderLocation))
			{
				Directory.CreateDirectory(updaterFolderLocation);
			}

			// Any file already at _updater is removed first, because File.Move will not overwrite
			// an existing target.
			File.Delete(_updater);
			File.Move(updaterCacheLocation, _updater);
		}

		public static void Start()
		{
			new Bootstrapper().Run();
		}

		protected override void InitializeModules()
		{
			base.InitializeModules();
			this.Container.GetExportedValue<ApplicationInitializedEvent>().Publish(this);
		}

		protected override DependencyObject CreateShell()
		{
			this.Container.GetExportedValue<IDbUpgrader>().Upgrade();
			return this.Container.GetExportedValue<Shell>();
		}

		protected override void InitializeShell()
		{
			Application.Current.MainWindow = (Window)this.Shell;
		}

		protected override void ConfigureServiceLocator()
		{
			// Ioc receives the container before the base class sets up the service locator.
			Ioc.Initialize(this.Container);
			base.ConfigureServiceLocator();
		}

		protected override void ConfigureAggregateCatalog()
		{
			base.ConfigureAggregateCatalog();

			this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(this.GetType().Assembly));
			this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ILogger).Assembly));
			this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Shared.IAppConfiguration).Assembly));

			var mode = Quabetro.Shared.Utility.GetApplicationMode();
			var filter = new FilterDirectoryModules();

			// Only the DLLs in the DirectoryModules folder beside the executable that
			// FilterDirectoryModules accepts for the current application mode are added;
			// Directory.EnumerateFiles throws if that folder is missing.
			foreach (var file in Directory.EnumerateFiles(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "DirectoryModules"), "*.dll").Where(file => filter.ShouldLoadModule(Path.GetFileName(file), mode)))
			{
				this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(file));
			}

			if (File.Exists(_updater))
			{
				this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(_updater));
			}
		}

		protected override Microsoft.Practices.Prism.Regions.IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
		{
			var factory = base.ConfigureDefaultRegionBehaviors();
			// The behavior is registered under this key only when no behavior with the key is
			// present yet.
			factory.AddIfMissing("AutoPopulateExportedViewsBehavior", typeof(AutoPopulateExportedViewsBehavior));

			return factory;
		}
	}
}
