// Stand-in for Prism 4's DelegateCommand (Microsoft.Practices.Prism.Commands): an ICommand over an action and an
// optional can-execute test; CanExecuteChanged reaches each handler on the thread (context) that added it.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;
        private readonly List<KeyValuePair<EventHandler, SynchronizationContext>> _handlers =
            new List<KeyValuePair<EventHandler, SynchronizationContext>>();

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
                throw new ArgumentNullException("executeMethod");

            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged
        {
            add { lock (_handlers) _handlers.Add(new KeyValuePair<EventHandler, SynchronizationContext>(value, SynchronizationContext.Current)); }
            remove { lock (_handlers) _handlers.RemoveAll(x => x.Key == value); }
        }

        public void Execute()
        {
            _executeMethod();
        }

        public bool CanExecute()
        {
            return _canExecuteMethod();
        }

        public void RaiseCanExecuteChanged()
        {
            KeyValuePair<EventHandler, SynchronizationContext>[] handlers;
            lock (_handlers)
                handlers = _handlers.ToArray();

            foreach (var handler in handlers)
            {
                var h = handler.Key;
                if (handler.Value == null || handler.Value == SynchronizationContext.Current)
                    h(this, EventArgs.Empty);
                else
                    handler.Value.Post(state => h(this, EventArgs.Empty), null);
            }
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }
    }
}
