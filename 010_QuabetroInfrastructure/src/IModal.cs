using System;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// Shows popups over the main window
    /// </summary>
    public interface IModal
    {
        void Alert(string message);

        void Prompt(DialogViewModel viewModel, Action<bool?> afterPrompted = null);

        void Confirm(string message, string title, Action<bool?, object> afterPrompted, object state = null);

        void RaiseClose();
    }
}
