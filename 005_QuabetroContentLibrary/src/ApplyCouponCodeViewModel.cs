/*
 * Dialog in which a coupon code is entered. Its caller opens it with no callback and nothing in
 * the program takes a coupon code, so the code entered goes nowhere: accept and cancel only close
 * the dialog.
 */
namespace Quabetro.ContentLibrary
{
    using System.ComponentModel.Composition;
    using System.Windows;

    using Quabetro.Infrastructure;

    using Microsoft.Practices.Prism.Commands;

    internal class ApplyCouponCodeViewModel : DialogViewModel
    {
        private readonly DelegateCommand _acceptCommand;

        private readonly DelegateCommand _cancelCommand;

        private string _couponCode;

        public ApplyCouponCodeViewModel()
        {
            this._cancelCommand = new DelegateCommand(() => this.CloseWindow(false));
            this._acceptCommand = new DelegateCommand(() => this.CloseWindow(true));
        }

        [Import(typeof(ApplyCouponCodeView))]
        public override FrameworkElement View { get; set; }

        public override string TitleKey
        {
            get { return "ApplyCouponCodeViewModel.Title"; }
        }

        public string CouponCode
        {
            get
            {
                return this._couponCode;
            }

            set
            {
                this._couponCode = value;
                this.RaisePropertyChanged("CouponCode");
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
