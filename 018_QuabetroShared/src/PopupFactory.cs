/*
 * Exposes popup creation through MEF as IPopupFactory and passes every call unchanged to
 * PopupContainer's static builders, so callers depend only on the interface.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Quabetro.Infrastructure;

namespace Quabetro.Shared
{
    [Export(typeof(IPopupFactory))]
    internal class PopupFactory:IPopupFactory
    {
        public IPopup CreateAlert(string title, string alertMessage)
        {
            // Alerts take no callback, so the resulting popup's Callback is null.
            return PopupContainer.CreateAlert(title,alertMessage);
        }

        public IPopup CreateCustom(string title, FrameworkElement view, ICloseable closeable, Action<bool?> afterPrompted)
        {
            return PopupContainer.CreateCustom(title,view,closeable, afterPrompted);
        }

        public IPopup CreateConfirm(string title, string message, Action<bool?, object> afterPrompted, object state)
        {
            return PopupContainer.CreateConfirm(title, message, afterPrompted,state);
        }
    }
}
