/*
 * Dialog that edits the name of one content row. The view edits the item itself, so its own
 * validation (IDataErrorInfo) shows at once; cancel puts the name back, and accept is offered only
 * while the item reports no error for the name, which is what the controller's Update requires.
 */
namespace Quabetro.ContentLibrary
{
    using System.ComponentModel.Composition;
    using System.Windows;

    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;

    using Microsoft.Practices.Prism.Commands;

    internal class EditRowViewModel : DialogViewModel
    {
        private readonly DelegateCommand _acceptCommand;

        private readonly DelegateCommand _cancelCommand;

        private readonly string _originalName;

        public EditRowViewModel(IContent itemToEdit)
        {
            this.ItemToEdit = itemToEdit;
            this._originalName = itemToEdit.Name;
            this._cancelCommand = new DelegateCommand(this.Cancel);
            this._acceptCommand = new DelegateCommand(() => this.CloseWindow(true), () => this.ItemToEdit["Name"] == null);
            itemToEdit.PropertyChanged += (sender, e) => this._acceptCommand.RaiseCanExecuteChanged();
        }

        [Import(typeof(EditRowView))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey
        {
            get { return "EditRowViewModel.Title"; }
        }

        public IContent ItemToEdit { get; private set; }

        public DelegateCommand AcceptCommand
        {
            get { return this._acceptCommand; }
        }

        public DelegateCommand CancelCommand
        {
            get { return this._cancelCommand; }
        }

        private void Cancel()
        {
            this.ItemToEdit.Name = this._originalName;
            this.CloseWindow(false);
        }
    }
}
