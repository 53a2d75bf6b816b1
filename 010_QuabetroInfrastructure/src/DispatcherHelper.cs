using System;
using System.Windows;
using System.Windows.Threading;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// Contains helper methods for the dispatcher
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// Stores the object which is used to execute code on the UI thread
        /// </summary>
        public static Dispatcher UIDispatcher { get; private set; }

        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (UIDispatcher.CheckAccess())
                action();
            else
                UIDispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Initializes the helper class
        /// </summary>
        /// <remarks>Call this method from the 
        /// application's main thread</remarks>
        /// <seealso cref="Application" />
        public static void Initialize()
        {
            if (UIDispatcher != null)
                return;

            UIDispatcher = Dispatcher.CurrentDispatcher;
        }
    }
}
