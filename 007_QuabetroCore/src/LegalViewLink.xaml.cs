/*
 * A control exported into the BottomLeft1 region; its command opens the imported legal dialog
 * model through the imported modal service.
 */
namespace Quabetro.Core
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Commands;
    using Infrastructure;

    [ViewExport(RegionName = "BottomLeft1")]
    public partial class LegalViewLink : UserControl
    {
        private readonly DelegateCommand _showViewCommand;
        [Import]
        private LegalViewModel _legalViewDialogModel;
        [Import]
        private IModal _modal;

        public LegalViewLink()
        {
            InitializeComponent();
            // Binding to itself lets the XAML reach ShowViewCommand directly on this control.
            DataContext = this;

            _showViewCommand = new DelegateCommand(ShowView);

        }

        public DelegateCommand ShowViewCommand { get { return _showViewCommand; } }


        private void ShowView()
        {
            // Both fields are filled by MEF after construction, so the command works only once
            // composition has run.
            _modal.Prompt(_legalViewDialogModel);
        }

    }
}
