/*
 * Sets culture-aware element language, wires logging for unhandled errors from the dispatcher, the
 * app domain and background tasks, then runs Bootstrapper.Start before normal WPF startup
 * proceeds.
 */
using System;
using System.Linq;
using System.Windows;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Markup;

namespace Quabetro
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Runs once before any App instance exists, so every element created later defaults to the
        /// user's culture for formatting instead of WPF's en-US default.
        /// </summary>
        static App()
        {
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                            new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }

        public App()
        {
            InitializeComponent();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
            Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerUnobservedTaskException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Runs before base.OnStartup, so Bootstrapper.Start has finished before any Startup
            // event handlers run.
            Bootstrapper.Start();
            base.OnStartup(e);
        }

        private void ApplicationSessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // The event is never cancelled, so the session keeps ending after logging.
            Logger.Alogger.TraceWarning("Application shutdown {0}", e.ReasonSessionEnding);
        }

        private static void TaskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Logger.Alogger.TraceError("Unhandled exception " + e.Exception);
            // Marks the failure handled; on .NET 4.0 it would otherwise end the process when the
            // task is finalized.
            e.SetObserved();
        }

        private static void CurrentDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Handled stays false, so WPF still treats the exception as unhandled.
            Logger.Alogger.TraceError("Error from CurrentDispatcherUnhandledException {0}", e.Exception);
        }

        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Alogger.TraceError("Error from CurrentDomainUnhandledException {0}", e.ExceptionObject);
        }
    }
}
