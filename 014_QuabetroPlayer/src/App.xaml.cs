/*
 * Starts the player helper from three command-line arguments: the shell's endpoint URI, the parent
 * process id and a debug delay in seconds. OnStartup runs in a fixed order. It finds the parent
 * process and hooks its exit, starts licence renewal when the engine check is true, and validates
 * the endpoint. It then composes the MEF parts so that the imports are filled, shows the imported
 * window, opens the named-pipe service and reports it to the shell. Every shutdown goes through
 * ShutdownManager, and ApplicationExit disposes the pipe host.
 */
#region using directives

using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Quabetro.Infrastructure;
using Quabetro.Player.Contracts;
using Quabetro.Player.Ipc;
using Quabetro.Shared.Ipc;
using Quabetro.Video.Contracts;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;

#endregion

namespace Quabetro.Player
{
  public partial class App
  {
    /// <summary>
    /// These imports stay null until Compose calls ComposeParts on this instance, so nothing may
    /// use them before then.
    /// </summary>
    [Import] private PlayerVideoWindow _playerVideoWindow;
    [Import] private ICoreServiceClient _coreService;
    [Import] private ILogger _logger;
    [Import] private CriticalErrorEvent _criticalErrorEvent;
    
    private NamedPipeServiceHost<PlayerService, IPlayerService> _serviceHost;
    /// <summary>
    /// Comes from the second argument; the Exited handler of this process shuts the player down.
    /// </summary>
    private int _quabetroProcId;
    private Uri _controllersEndpoint;
    private System.Diagnostics.Process _quabetroProc;

    public App()
    {
      // Attaches the handlers App.xaml names (Exit).
      InitializeComponent();
      // The handlers are registered in the constructor so that failures during startup are already
      // logged.
      Logger.Alogger.TraceInformation("Starting Player");
      AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
      Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
      DispatcherHelper.Initialize();
    }
    
    /// <summary>
    /// The static field keeps a reference to the timer for the life of the process, so it is not
    /// garbage collected and keeps firing.
    /// </summary>
    private static Timer MediaLooksLicenseTimer = null;

    protected override void OnStartup(StartupEventArgs e)
    {
      // At least three arguments are required; with fewer, the indexing throws before anything
      // else runs, and int.Parse throws on a non-numeric process id.
      Logger.Alogger.TraceInformation("OnStartup() args = {0}, {1}, {2}", e.Args[0], e.Args[1], e.Args[2]);
      _quabetroProcId = int.Parse(e.Args[1]);
      try
      {
        _quabetroProc = System.Diagnostics.Process.GetProcessById(_quabetroProcId);
      }
      catch (ArgumentException ex)
      {
        // GetProcessById throws ArgumentException when no process with that id is running, for
        // example when the parent has already exited, so startup stops here.
        ShutdownManager.Instance.ShutdownFromError(string.Format("We could not find process id {0} - {1}", _quabetroProcId, ex));
        return;
      }

      if (DebugMode.Debug)
      {
        // Debug-only pause on the UI thread; an argument of 30 sleeps 30000 ms before startup
        // continues.
        var delaySeconds = int.Parse(e.Args[2]);
        if (delaySeconds > 0)
        {
          Thread.Sleep(1000 * delaySeconds);
        }
      }
			
      // Without EnableRaisingEvents the Exited event never fires.
      _quabetroProc.EnableRaisingEvents = true;
      _quabetroProc.Exited += QuabetroExited;

      if (Shared.Utility.IsMediaLooks())
      {
				Logger.Alogger.TraceInformation("We are configured as MediaLooks so we are going to Init License");
				MediaLooksBapLicense.Instance.IntializeProtection();
        MediaLooksMplatformLicense.Instance.InitializeProtection();
        SystemEvents.TimeChanged += (x, y) =>
        {
					MediaLooksBapLicense.Instance.IntializeProtection();
          MediaLooksMplatformLicense.Instance.InitializeProtection();
        };
        // The licence is renewed at startup, on every system clock change and every 22 hours; a
        // due time of TimeSpan.Zero makes the timer run the renewal once more right away on a pool
        // thread.
        MediaLooksLicenseTimer = new Timer(x =>
        {
					MediaLooksBapLicense.Instance.IntializeProtection();
				  MediaLooksMplatformLicense.Instance.InitializeProtection();

        });
        MediaLooksLicenseTimer.Change(TimeSpan.Zero, TimeSpan.FromHours(22));
      }

      // The first argument must be an absolute URI; otherwise the process shuts down before
      // composition.
      if (!Uri.TryCreate(e.Args[0], UriKind.Absolute, out _controllersEndpoint))
      {
        Logger.Alogger.TraceWarning("no valid endpoint on the shell to communicate with, shutting down");
        Current.Shutdown();
        return;
      }
      Logger.Alogger.TraceInformation("going to compose()");
      // Compose must run before the next line, because _logger is one of the imports it fills.
      Compose();

      _logger.TraceInformation("starting player control");

      // The window instance comes from the container, so it can only be assigned after
      // composition.
      Current.MainWindow = _playerVideoWindow;
      Current.MainWindow.Show();

      // IPC starts after the window is shown, so the shell receives the player's endpoint only
      // once the video window exists.
      StartIpc();

      _criticalErrorEvent.Subscribe(
        x =>
        {
          ShutdownManager.Instance.ShutdownFromError(string.Format("We had an unknown serious issue with exception {0}, going to shutdown!", x));
        });

      _logger.TraceInformation("done in OnStartup()");
    }

    /// <summary>
    /// Process.Exited arrives on a pool thread, not on the UI dispatcher. Any exception from Stop
    /// is ignored so that the shutdown still happens.
    /// </summary>
    private void QuabetroExited(Object sender, EventArgs e)
    {
      Logger.Alogger.TraceWarning("We are shutting down, it appears quabetro with procid {0} is gone", _quabetroProcId);

      //need to stop player as we do not use same dispatcher and we cannot access applictopms shutdown
      if (!Shared.Utility.IsMediaLooks())
      {
        try
        {
          _playerVideoWindow.MediaPlayer.Stop();
        }
        catch { }
      }
      ShutdownManager.Instance.Shutdown("Shutdown from QuabetroExited");
    }

    /// <summary>
    /// The catalog holds this assembly, the assemblies that define IConfiguration and IMediaPlayer,
    /// and every DLL in the DirectoryModules folder beside the executable that
    /// FilterDirectoryModules accepts.
    /// </summary>
    private void Compose()
    {
      var catalog = new AggregateCatalog();
      catalog.Catalogs.Add(new AssemblyCatalog(GetType().Assembly));
      catalog.Catalogs.Add(new AssemblyCatalog(typeof(IConfiguration).Assembly));
      catalog.Catalogs.Add(new AssemblyCatalog(typeof(IMediaPlayer).Assembly));

      var filter = new FilterDirectoryModules();
      // The query is lazy: files are enumerated in the foreach, and a missing folder throws
      // DirectoryNotFoundException there.
      var  extraPluginsAssemblyCatalogs = from file in Directory.EnumerateFiles(Path.Combine(Directory.GetParent(ResourceAssembly.Location).FullName, "DirectoryModules"), "*.dll")
                                       where filter.ShouldLoadModule(Path.GetFileName(file))
                                       select new AssemblyCatalog(file);

      foreach (var directoryCatalog in extraPluginsAssemblyCatalogs)
      {
        catalog.Catalogs.Add(directoryCatalog);
      }

      catalog.Catalogs.ForEach(x => { });

      var container = new CompositionContainer(catalog);
      // ComposeParts fills this App's imports; the same container is then exposed through
      // ServiceLocator and Ioc for the other parts.
      AttributedModelServices.ComposeParts(container, this);
      ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));
      Ioc.Initialize(container);
    }

    private void StartIpc()
    {
      _serviceHost = new NamedPipeServiceHost<PlayerService, IPlayerService>(DebugMode.Debug);
      // A new GUID on every start gives each player instance its own pipe address.
      var playerEndpoint = new Uri(string.Format("net.pipe://localhost/Player/{0}", Guid.NewGuid()));
      _logger.TraceInformation("starting IPlayerService on {0}", playerEndpoint);
      _serviceHost.StartService(playerEndpoint);

      // send the endpoints of our service up
      _logger.TraceInformation("starting client CoreService on {0}", _controllersEndpoint);
      // CoreEndpoint must be set before the call below so that the client knows where to send the
      // player's endpoint.
      _coreService.CoreEndpoint = _controllersEndpoint;
      _logger.TraceInformation("sending our service endpoint of {0} up ", playerEndpoint);
      _coreService.PlayerNamedpipeEndpoint(playerEndpoint);
      _logger.TraceInformation("done in StartIpc()");
    }

    private void ApplicationExit(object sender, ExitEventArgs e)
    {
      try
      {
        // _serviceHost is still null when startup ended before StartIpc.
        if (_serviceHost != null)
        {
          _serviceHost.Dispose();
        }
      }
      catch // let us just swallow this
      {
      }
    }
		private static void CurrentDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			// The per-type causes of a ReflectionTypeLoadException are in LoaderExceptions, so
			// each one is logged. Handled is left false, so the exception stays unhandled after
			// logging.
			var typeLoadException = e.Exception as System.Reflection.ReflectionTypeLoadException;
			if (typeLoadException != null)
			{
				foreach (Exception loaderException in typeLoadException.LoaderExceptions)
				{
					Logger.Alogger.TraceError("Loader exception {0}", loaderException);
				}
				return;
        }
      Logger.Alogger.TraceError("Error from CurrentDispatcherUnhandledException {0}", e.Exception);
		}

		private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Only the sender and the exception message are logged, not the stack trace.
			string appNameString = sender.ToString();
			string exceptionMessage = ((Exception)e.ExceptionObject).Message;
			string theMessage = "Application " + appNameString + " [ Exception " + exceptionMessage + " ]";
      Logger.Alogger.TraceError("Error from CurrentDomainUnhandledException {0}", theMessage);
		}
	}
}
