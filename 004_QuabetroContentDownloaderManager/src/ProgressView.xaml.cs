/*
 * Code-behind for a user control whose markup is one list box named lbxDownloads; it is placed in the
 * shell's SummaryRegion and shows the downloads of its ProgressViewModel.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Quabetro.Shared;
using Quabetro.Core.Contracts;
using System.Windows;
using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.Events;
using Quabetro.Infrastructure;

namespace Quabetro.Content.Downloader.Manager
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    [ViewExport(RegionName = "SummaryRegion")]
    public partial class ProgressView : UserControl
    {
        [ImportingConstructor]
        internal ProgressView(ProgressViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
