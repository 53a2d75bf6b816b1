/*
 * Backs the dialog that asks for the name under which a bulletin is saved. The list of existing
 * bulletins is fetched once, after MEF has satisfied the imports. The accept command stays enabled
 * only while the trimmed name matches none of them, ignoring case. Each assignment to Name
 * re-raises the command's CanExecute check, and the two commands close the window with true or
 * false.
 */
namespace Quabetro.Bulletin
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    /// save RTF ViewModel
    /// </summary>
    [Export]
    internal class SaveRtfDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Bulletin Controller.
        /// </summary>
        [Import]
        private IBulletinController _bulletinController;

        /// <summary>
        /// Current Bulletins.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IBulletin> _currentBulletins;

        /// <summary>
        /// Accept Command.
        /// </summary>
        private readonly DelegateCommand _acceptCommand;

        /// <summary>
        /// Cancel Command.
        /// </summary>
        private readonly DelegateCommand _cancelCommand;
        
        /// <summary>
        /// Name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveRtfDialogViewModel" /> class.
        /// </summary>
        public SaveRtfDialogViewModel()
        {
            // Cancel has no CanExecute check and is always enabled; accept passes true and is
            // gated by CanSave.
            _cancelCommand = new DelegateCommand(() => CloseWindow(false));
            _acceptCommand = new DelegateCommand(() => CloseWindow(true), this.CanSave);
        }

        /// <summary>
        /// Called when Imports required by an Export are satisfied.
        /// </summary>
        protected override void OnImportsDone()
        {
            // The snapshot is taken once, so bulletins added later are not part of the uniqueness
            // check; CanSave relies on this having run.
            this._currentBulletins = this._bulletinController.GetBulletins();
        }

        /// <summary>
        /// Determines whether this instance can save bulletin..
        /// </summary>
        private bool CanSave()
        {
            // empty/ws
            if (String.IsNullOrEmpty(this.Name) || String.IsNullOrWhiteSpace(this.Name))
            {
                return false;
            }

            // Example: with an existing bulletin named Weekly, typing ' weekly ' trims to
            // 'weekly', matches under the invariant ignore-case comparison and disables accept,
            // while 'Weekly 2' is accepted.
            var trimmedName = this.Name.Trim();

            return !this._currentBulletins.Any(x => x.Name.Equals(trimmedName, StringComparison.InvariantCultureIgnoreCase));
        }

        #region public properties

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public DelegateCommand CancelCommand => this._cancelCommand;

        /// <summary>
        /// Gets the accept command.
        /// </summary>
        /// <value>
        /// The accept command.
        /// </value>
        public DelegateCommand AcceptCommand => this._acceptCommand;

        public override string TitleKey => "SaveRtfDialogViewModel.Title";

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        /// <value>The view.</value>
        [Import(typeof(SaveRtfDialogView))]
        public override FrameworkElement View { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set 
            { 
                this._name = value;
                // CanSave is re-evaluated on every assignment, so a bound accept button is enabled
                // or disabled as the name changes.
                this.AcceptCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion
    }
}
