/*
 * Dialog that names a custom content file before it is added to the library. It shows the file
 * and its measured duration, and accepts once a name with some non-whitespace text is entered.
 */
namespace Quabetro.ContentLibrary
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;

    using Quabetro.Infrastructure;

    using Microsoft.Practices.Prism.Commands;

    internal class AddUserContentViewModel : DialogViewModel
    {
        private readonly DelegateCommand _acceptCommand;

        private readonly DelegateCommand _cancelCommand;

        private string _filmName;

        public AddUserContentViewModel(string fileName, TimeSpan duration)
        {
            this.Filename = fileName;
            this.Duration = duration;
            this._cancelCommand = new DelegateCommand(() => this.CloseWindow(false));
            this._acceptCommand = new DelegateCommand(() => this.CloseWindow(true), () => !string.IsNullOrWhiteSpace(this.FilmName));
        }

        [Import(typeof(AddUserContentView))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey
        {
            get { return "AddUserContentViewModel.Title"; }
        }

        public string Filename { get; private set; }

        public TimeSpan Duration { get; private set; }

        public string FilmName
        {
            get
            {
                return this._filmName;
            }

            set
            {
                this._filmName = value;
                this.RaisePropertyChanged("FilmName");
                this._acceptCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand AcceptCommand
        {
            get { return this._acceptCommand; }
        }

        public DelegateCommand CancelCommand
        {
            get { return this._cancelCommand; }
        }
    }
}
