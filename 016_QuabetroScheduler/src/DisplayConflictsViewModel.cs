/*
 * Dialog model that shows a list of conflict descriptions with a single Accept that closes the
 * dialog with false. The standard Copy command is bound both on the class and on this instance.
 * When run, it puts every conflict's GenerateStringForClipboard text on the clipboard, one line
 * for each conflict.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.Commands;

namespace Quabetro.Scheduler
{
    public class DisplayConflictsViewModel : DialogViewModel
    {
        private readonly IEnumerable<IConflictDescription> _conflicts;
        private readonly DelegateCommand _acceptCommand;

        [Import(typeof(DisplayConflicts))]
        public override FrameworkElement View { get; set; }

        public DisplayConflictsViewModel(IEnumerable<IConflictDescription> conflicts)
        {
            // An empty or null list throws only while a debugger is attached; otherwise it is
            // stored as given.
            if (conflicts.IsNullOrEmpty() && Debugger.IsAttached) throw new Exception("Should not be calling this with no conflicts");
            _conflicts = conflicts;
            _acceptCommand = new DelegateCommand(() => CloseWindow(false));

            // CanExecute is always true, so Copy stays available whatever is selected.
            var commandBinding = new CommandBinding(ApplicationCommands.Copy, CopyExecuted, (x, y) => { y.CanExecute = true; });
            CommandManager.RegisterClassCommandBinding(GetType(), commandBinding);
            CommandBindings.Add(commandBinding);
        }

        public IEnumerable<IConflictDescription> Conflicts
        {
            get { return _conflicts; }
        }

        public ICommand AcceptCommand { get { return _acceptCommand; } }

        public override string TitleKey { get { return "DisplayConflictsTitleKey"; } }

        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var sb = new StringBuilder();
            Conflicts.ForEach(x =>
            {
                sb.AppendLine(x.GenerateStringForClipboard());
            });
            // Replaces the clipboard text with all conflict lines joined by line breaks.
            Clipboard.SetText(sb.ToString());
        }
    }
}
