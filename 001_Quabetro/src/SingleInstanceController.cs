/*
 * Program entry point. Unless a debugger is attached, it relaunches itself elevated when it is not
 * running as administrator. After that, only the first instance to hold a machine-wide named mutex
 * carries on. That instance shows a splash screen, waits for the MySQL database to accept a
 * connection, runs the WPF App, and releases the mutex when the app returns; later instances close
 * their handle and exit at once.
 */
namespace Quabetro
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Security.Principal;
    using System.Threading;
    using System.Windows;
    using static Quabetro.Logger;

    sealed class SingleInstanceController
    {
        static Mutex _singleInstanceMutex;

        [STAThread]
        public static void Main(string[] args)
        {
            // The non-elevated instance always exits with code 0, whether or not the elevated
            // launch succeeded.
            if (!Debugger.IsAttached && !IsRunningAsAdministrator()) {
                // Restart program and run as admin
                var exeName = Assembly.GetEntryAssembly().CodeBase;

                var startInfo = new ProcessStartInfo(exeName) {UseShellExecute = true, Verb = "runas"};
                try
                {
                    Process.Start(startInfo);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // The user declined the elevation prompt: this instance ends all the same.
                }
                System.Environment.Exit(0);
            }

            bool firstInstance;
            // The mutex is requested as owned; firstInstance is true only when this call created
            // it, and the Global prefix makes it span all sessions.
            _singleInstanceMutex = new Mutex(true, @"Global\4C23E50F-FA3D-4D08-9C48-1CE046E82C84", out firstInstance);
            if (firstInstance)
            {
                Alogger.TraceInformation("Got Quabetro mutex");

                SplashScreen splashScreen = null;
                if (!Debugger.IsAttached)
                {
                    splashScreen = new SplashScreen("splashscreen.png");
                    // The splash screen closes automatically once the app has loaded, and it stays
                    // topmost until then.
                    splashScreen.Show(true, true);
                }

                int count = 0;
                // Polls every 5 seconds. After the 12th failed check and its sleep, about a minute
                // in all, the program logs the failure and quits without starting the app.
                while (!DbAvailable())
                {
                    Alogger.TraceInformation("Db is not available");
                    Thread.Sleep(5000);
                    if (++count >= 12)
                    {
                        Alogger.TraceError("No db connection");
                        _singleInstanceMutex.ReleaseMutex();
                        return;
                    }
                }

                if (splashScreen != null)
                {
                    splashScreen.Close(TimeSpan.FromMilliseconds(1500));
                }

                new App().Run();
                _singleInstanceMutex.ReleaseMutex();
            }

            _singleInstanceMutex.Close();
        }

        private static bool DbAvailable()
        {
            bool dbOpen = false;

            try
            {
                // A failure to open, of any exception type, is logged and reported as false; a
                // successful connection is closed again at once by the using block.
                using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Quabetro.Infrastructure.Constants.ConnectionString))
				{
                    connection.Open();
                    dbOpen = true;
                }
            }
            catch (Exception ex)
            {
                Alogger.TraceError("Exception opening db {0}", ex);
            }

			return dbOpen;
        }

        private static bool IsRunningAsAdministrator()
        {
            // Get current Windows user
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);

            // Return TRUE if user is in role "Administrator"
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
