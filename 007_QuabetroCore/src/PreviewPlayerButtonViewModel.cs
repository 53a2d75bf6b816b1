/*
 * Supplies the preview button shown in PreviewRegion. Its command opens a preview dialog and is
 * enabled only while the media governor has a current item. Enablement is re-checked whenever
 * playback starts, stops or finishes. That wiring happens in OnImportsDone because the governor is
 * imported after construction.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Shared;

namespace Quabetro.Core
{
    [ViewExport(RegionName = "PreviewRegion")]
    internal class PreviewPlayerButtonViewModel : ViewModel
    {
        [Import]
        private IMediaGovernor _mediaGovernor;

        private readonly ICommand _showPreview;

        public PreviewPlayerButtonViewModel()
        {
            // CanShowPreview reads the imported governor, so can-execute results are meaningful
            // only after imports are done.
            _showPreview = new Microsoft.Practices.Prism.Commands.DelegateCommand(ShowPreview, CanShowPreview);
        }

        protected override void OnImportsDone()
        {
            // The field is typed ICommand, hence the cast; RaiseCanExecuteChanged makes bound
            // buttons call CanShowPreview again.
            _mediaGovernor.DonePlaying += (x, y) => ((Microsoft.Practices.Prism.Commands.DelegateCommand)_showPreview).RaiseCanExecuteChanged();
            _mediaGovernor.StoppedPlaying += (x, y) => ((Microsoft.Practices.Prism.Commands.DelegateCommand)_showPreview).RaiseCanExecuteChanged();
            _mediaGovernor.StartedPlaying += (x, y) => ((Microsoft.Practices.Prism.Commands.DelegateCommand)_showPreview).RaiseCanExecuteChanged();

            base.OnImportsDone();
        }

        [Import(typeof(PreviewPlayerButtonView))]
        public override FrameworkElement View { get; set; }

        public ICommand PreviewCommand { get { return _showPreview; } }

        private bool CanShowPreview()
        {
            return _mediaGovernor.Current != null;
        }

        private void ShowPreview()
        {
            Logger.TraceInformation("Preview window opening");

            // Each click creates and starts a new preview dialog model, which is then shown
            // through Prompt.
            var previewDialogModel = new ShowPreviewViewModel();
            previewDialogModel.Start();

            Prompt(previewDialogModel, null);
            
        }
    }
}
