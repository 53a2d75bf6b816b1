using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// Base Class for a ViewModel which is shown in a Dialog
    /// </summary>
    public abstract class DialogViewModel : ViewModel, ICloseable
    {
        private static readonly DependencyObject DesignObject = new DependencyObject();

        /// <summary>
        /// if <see cref="DialogResult"/> is <value>true</value> then take Result
        /// else <see cref="ViewModel{T}.View"/> is not shown.
        /// </summary>
        public bool? DialogResult { get; private set; }

        protected DialogViewModel()
        {
            if (!DesignerProperties.GetIsInDesignMode(DesignObject))
                Ioc.SatisfyImportsOnce(this);
        }

        public event EventHandler ClosedDown;

        /// <summary>
        /// Raise the <see cref="CloseWindow"/> with it <see cref="DialogResult">value</see> set to <value>false</value>.
        /// </summary>
        /// <seealso cref="DialogResult"/>
        public void RaiseClose()
        {
            CloseWindow(false);
        }

        /// <summary>
        /// Raise the <see cref="ClosedDown"/> event which will bring down the dialog.
        /// </summary>
        /// <param name="dialogResult">sets <see cref="DialogResult"/></param>
        protected void CloseWindow(bool? dialogResult)
        {
            DialogResult = dialogResult;

            if (ClosedDown != null)
                ClosedDown(this, EventArgs.Empty);
        }

        public abstract string TitleKey { get; }
    }
}
