using System;
using System.Windows;
using Quabetro.Infrastructure;

namespace Quabetro.Shared
{
    /// <summary>
    /// A popup the shell shows modally; Callback runs once it is closed
    /// </summary>
    public interface IPopup : ICloseable
    {
        UIElement View { get; }

        Action Callback { get; }
    }

    public interface IPopupFactory
    {
        IPopup CreateAlert(string title, string alertMessage);

        IPopup CreateCustom(string title, FrameworkElement view, ICloseable closeable, Action<bool?> afterPrompted);

        IPopup CreateConfirm(string title, string message, Action<bool?, object> afterPrompted, object state);
    }

    /// <summary>
    /// A message with an OK button
    /// </summary>
    public interface IAlert : ICloseable
    {
        string ConfirmMessage { set; }

        FrameworkElement View { get; }
    }

    /// <summary>
    /// A question with OK and Cancel buttons
    /// </summary>
    public interface IConfirm : ICloseable
    {
        string ConfirmMessage { set; }

        FrameworkElement View { get; }
    }
}
