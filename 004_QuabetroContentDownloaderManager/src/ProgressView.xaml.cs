/*
 * Code-behind for a user control whose markup is one empty list box named lbxDownloads; Export
 * lets MEF supply the view by its own type, and the constructor only loads that markup.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Quabetro.Shared;
using Quabetro.Shared.Entities;
using Quabetro.Core.Contracts;
using System.Windows;
using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.Events;
using Quabetro.Infrastructure;
using Quabetro.Shared.FilmContent;

namespace Quabetro.Content.Downloader.Manager
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    [Export]
    public partial class ProgressView : UserControl
    {
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
