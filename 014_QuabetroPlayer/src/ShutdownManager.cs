/*
 * Process-wide singleton that logs a shutdown reason and then starts application shutdown, at most
 * once. ShutdownFromError logs the reason as an error and Shutdown logs it as a warning. After
 * that, both share the same guard, so only the first caller queues Application.Current.Shutdown.
 * Later calls still log their message.
 */
using System.Windows;
using System.Windows.Threading;
using Quabetro.Infrastructure;

namespace Quabetro.Player
{
    internal class ShutdownManager
    {
        private bool _shuttingDown;
        public static ShutdownManager Instance { get; private set; }
        static ShutdownManager()
        {
            Instance = new ShutdownManager();
        }
        private readonly object _lock = new object();
        private readonly ILogger _logger;

        ShutdownManager()
        {
            _logger = Logger.Alogger;
        }

        public void ShutdownFromError(string message)
        {
            _logger.TraceError(message);

            lock (_lock)
            {
                // The check and the set happen inside one lock, so two threads can't both pass.
                // The property's own lock on the same object is re-entrant, so it doesn't
                // deadlock.
                if (ShuttingDown){return;}
                ShuttingDown = true;
            }

            // Queued outside the lock so the flag is not held while the shutdown call is
            // dispatched.
            DispatcherHelper.CheckBeginInvokeOnUI(() => Application.Current.Shutdown());
        }

        public void Shutdown(string message)
        {
            _logger.TraceWarning(message);

            lock (_lock)
            {
                if (ShuttingDown) {return;}
                ShuttingDown = true;
            }

            DispatcherHelper.CheckBeginInvokeOnUI(() => Application.Current.Shutdown());
        }
        /// <summary>
        /// The lock makes each read or write of the flag visible across threads; the callers hold
        /// it across their check and set.
        /// </summary>
        private bool ShuttingDown
        {
            get
            {
                lock(_lock)
                { return _shuttingDown; }
            }
            set
            {
                lock (_lock)
                { _shuttingDown = value; }
            }
        }
    }
}
//EOF
