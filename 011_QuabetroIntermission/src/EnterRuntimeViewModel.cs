using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.Commands;

namespace Quabetro.Intermission
{
    /// <summary>
    /// Dialog asking for the running time, in minutes, of items that have none of their own
    /// (bulletins, next-up slots) before they go on the playlist; the caller reads the minutes back
    /// from Items.
    /// </summary>
    internal class EnterRuntimeViewModel : DialogViewModel
    {
        private readonly List<RuntimeItem> _items;
        private readonly DelegateCommand _acceptCommand;
        private readonly DelegateCommand _cancelCommand;

        public EnterRuntimeViewModel(IEnumerable<IContent> items)
        {
            _items = items.Select(x => new RuntimeItem(x)).ToList();
            _acceptCommand = new DelegateCommand(() => CloseWindow(true));
            _cancelCommand = new DelegateCommand(() => CloseWindow(false));
        }

        [Import(typeof(EnterRuntimeView))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey { get { return "EnterRuntimeDialogKey"; } }

        public List<RuntimeItem> Items { get { return _items; } }

        public DelegateCommand AcceptCommand { get { return _acceptCommand; } }

        public DelegateCommand CancelCommand { get { return _cancelCommand; } }
    }

    /// <summary>
    /// An item of the dialog: the content the minutes are for, and the minutes.
    /// </summary>
    public class RuntimeItem
    {
        public RuntimeItem(IContent mapBackTo)
        {
            MapBackTo = mapBackTo;
            Runtime = mapBackTo.Duration.TotalMinutes;
        }

        public IContent MapBackTo { get; private set; }

        public double Runtime { get; set; }
    }
}
