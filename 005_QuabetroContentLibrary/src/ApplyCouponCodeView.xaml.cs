/*
 * The coupon code dialog's content: the code, with OK and Cancel.
 */
namespace Quabetro.ContentLibrary
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ApplyCouponCodeView.xaml
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ApplyCouponCodeView : UserControl
    {
        public ApplyCouponCodeView()
        {
            this.InitializeComponent();
        }
    }
}
