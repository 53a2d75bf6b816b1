/*
 * Frames any closeable view in a titled popup with a close button and turns the inner view's close
 * into the popup's own ClosedDown. The static Create methods build the inner view, then call Init,
 * which stores the callback and subscribes to the inner ClosedDown. The callback is only stored
 * and exposed here. It reads DialogResult when it runs, so it reports the answer given by that
 * time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quabetro.Infrastructure;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro.Shared
{
    public partial class PopupContainer : IPopup
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event EventHandler ClosedDown = delegate { };
        private ICloseable _closeable;
        private Action _callback;

        public PopupContainer()
        {
            InitializeComponent();
        }

        private void Init(string title, FrameworkElement view, ICloseable closeable, Action callback)
        {
            content.Content = view;
            txtTitle.Text = title;
            _closeable = closeable;
            _callback = callback;

            // Init must run before RaiseClose or DialogResult, because both rely on _closeable.
            closeable.ClosedDown += PopupOnClosed;
        }

        public Action Callback
        {
            get { return _callback; }
        }

        public UIElement View
        {
            get
            {
                return this;
            }
        }

        public void RaiseClose()
        {
            _closeable.RaiseClose();
        }

        public bool? DialogResult
        {
            get { return _closeable.DialogResult; }
        }

        /// <summary>
        /// For a confirm: X calls RaiseClose, the Confirm cancels with DialogResult false, and its
        /// ClosedDown then reaches PopupOnClosed.
        /// </summary>
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            RaiseClose();
        }

        /// <summary>
        /// Unsubscribes first, so a second close of the inner view doesn't raise this popup's event
        /// again; the sender is the inner closeable.
        /// </summary>
        private void PopupOnClosed(object sender, EventArgs eventArgs)
        {
            ((ICloseable)sender).ClosedDown -= PopupOnClosed;
            ClosedDown(this, EventArgs.Empty);
        }

        internal static IPopup CreateConfirm(string title, string message, Action<bool?, object> afterPrompted, object state)
        {
            var confirm = ServiceLocator.Current.GetInstance<IConfirm>();
            confirm.ConfirmMessage = message;

            var popup = new PopupContainer();

            Action callback = null;
            // The lambda captures popup, so DialogResult is read when the callback runs, not now.
            if (afterPrompted != null)
                callback = () => afterPrompted(popup.DialogResult, state);

            popup.Init(title, confirm.View, confirm, callback);
            return popup;
        }

        internal static IPopup CreateAlert(string title, string alertMessage)
        {
            var alert = ServiceLocator.Current.GetInstance<IAlert>();
            alert.ConfirmMessage = alertMessage;

            return CreateCustom(title, alert.View, alert, null);
        }

        internal static IPopup CreateCustom(string title, FrameworkElement view, ICloseable closeable, Action<bool?> afterPrompted)
        {  
            Action callback = null;
            var popup = new PopupContainer();

            if (afterPrompted != null) 
                callback = () => afterPrompted(popup.DialogResult);

            popup.Init(title, view, closeable, callback);
            return popup;
        }
    }
}
