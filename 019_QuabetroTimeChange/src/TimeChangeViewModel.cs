/*
 * Backs the time-change screen of cruise liner mode. It lists the outstanding clock shifts from
 * ITimeChangeController, adds one for the picked date once the hour shift passes
 * TimeChangeCustomValidation, and deletes the rows selected in the view. The list is read again
 * whenever the controller raises TimeChange (after an add, a delete or a processed change).
 */
namespace Quabetro.TimeChange
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;
    using Quabetro.TimeChange.Contracts;

    using Microsoft.Practices.Prism.Commands;

    [Export]
    [ViewExport(Id = "04AE3B5C-13C6-4AFA-B3E8-22D30DE3034C", RegionName = "MainNavigationRegion", TitleKey = "Quabetro.TimeChange.TimeChangeViewModel.TitleKey", Index = "3")]
    internal class TimeChangeViewModel : ViewModel, IDataErrorInfo
    {
        #region Fields

        [Import]
        private ITimeChangeController _timeChangeController;

        private readonly ObservableCollection<ITimeChange> _timeChanges = new ObservableCollection<ITimeChange>();

        private readonly IList<ITimeChange> _selectedItems = new List<ITimeChange>();

        private readonly DelegateCommand _addCommand;

        private readonly DelegateCommand _deleteCommand;

        private DateTime _changeOn = DateTime.Today.AddDays(1);

        private double _hourShift;

        #endregion

        public TimeChangeViewModel()
        {
            this._addCommand = new DelegateCommand(this.Add, () => TimeChangeCustomValidation.IsChangeAmountValid(this._hourShift));
            this._deleteCommand = new DelegateCommand(this.DeleteSelected, () => this._selectedItems.Count > 0);
        }

        [Import(typeof(TimeChange))]
        public override FrameworkElement View { get; set; }

        public ObservableCollection<ITimeChange> TimeChanges
        {
            get { return this._timeChanges; }
        }

        public DateTime ChangeOn
        {
            get { return this._changeOn; }
            set
            {
                this._changeOn = value;
                this.RaisePropertyChanged("ChangeOn");
            }
        }

        [CustomValidation(typeof(TimeChangeCustomValidation), "ValidateRange")]
        public double HourShift
        {
            get { return this._hourShift; }
            set
            {
                this._hourShift = value;
                this.RaisePropertyChanged("HourShift");
                this._addCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand AddCommand
        {
            get { return this._addCommand; }
        }

        public ICommand DeleteCommand
        {
            get { return this._deleteCommand; }
        }

        public void RemoveSelectedItems(IList removedItems)
        {
            foreach (ITimeChange removedItem in removedItems)
            {
                this._selectedItems.Remove(removedItem);
            }

            this._deleteCommand.RaiseCanExecuteChanged();
        }

        public void AddSelectedItems(IList addedItems)
        {
            foreach (ITimeChange addedItem in addedItems)
            {
                this._selectedItems.Add(addedItem);
            }

            this._deleteCommand.RaiseCanExecuteChanged();
        }

        #region IDataErrorInfo

        public string this[string columnName]
        {
            get { return columnName == "HourShift" ? this.Error : null; }
        }

        /// <summary>
        /// The translated failure of the hour shift's validation, or null when it passes.
        /// </summary>
        public string Error
        {
            get
            {
                var results = new List<ValidationResult>();
                return Validator.TryValidateProperty(this._hourShift, new ValidationContext(this, null, null) { MemberName = "HourShift" }, results)
                    ? null
                    : this.Translate(results[0].ErrorMessage);
            }
        }

        #endregion

        protected override void OnImportsDone()
        {
            // The controller raises TimeChange on the thread that changed the store.
            this._timeChangeController.TimeChange += () => DispatcherHelper.CheckBeginInvokeOnUI(this.Reload);
            this.Reload();
            base.OnImportsDone();
        }

        private void Reload()
        {
            this._timeChanges.Clear();
            this._timeChangeController.GetAllOutstandingTimeChanges().ForEach(this._timeChanges.Add);
        }

        private void Add()
        {
            try
            {
                this._timeChangeController.AddTimeChange(this.ChangeOn, this.HourShift);
            }
            catch (BusinessException exception)
            {
                // One change a day: the controller refuses a second with a translation key.
                this.Alert(exception);
            }
        }

        private void DeleteSelected()
        {
            this._timeChangeController.Delete(this._selectedItems.ToArray());
        }
    }
}
