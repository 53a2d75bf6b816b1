/*
 * Code-behind for the report screen: it forwards checkbox toggles to the view model by content id,
 * and the button places a new PlaybackReport built from view-model state in the report panel.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quabetro.Model.Contracts;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Core
{
	[Export]
	public partial class PlaybackReportView : UserControl
	{
		public PlaybackReportView()
		{
			InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			for (var i = pnlReportControlArea.Children.Count - 1; i >= 0; i--)
			{
				var child = pnlReportControlArea.Children[i];
				pnlReportControlArea.Children.Remove(child);
			}

			// DataContext must be a PlaybackReportViewModel, or this cast throws.
			var vm = (PlaybackReportViewModel)DataContext;
			var title = vm.LocalizedReportTitle;
			var defaultDate = new System.DateTime(2000, 1, 1);
            // A missing start or end falls back to one fixed date, and only items whose IsSelected
            // is true are passed.
            pnlReportControlArea.Children.Add(new PlaybackReport(vm.RangeStart ?? defaultDate, vm.RangeEnd ?? defaultDate, title, vm.SelectedContent.Where(x => x.IsSelected), vm.PlayedItems, vm.IncludeReportDetails));
		}

		private void CheckBox_Changed(object sender, RoutedEventArgs e)
		{
            var cb = e.OriginalSource as CheckBox;
		    if (cb == null)
			{
				if(Debugger.IsAttached)
					Debugger.Break();
				return;
			}

			// The template binds Tag to the whole item, so it holds this box's SelectedContent.
			// Unexpected senders or tags pause an attached debugger and are then ignored.
			var sc = cb.Tag as SelectedContent;
			if (sc == null)
			{
				if(Debugger.IsAttached)
					Debugger.Break();
				return;
			}

			var id = sc.Content.ContentId;
			var isSelected = sc.IsSelected;
			if (!isSelected)
			{
				if(Debugger.IsAttached)
					Debugger.Break();	
			}
			

			var vm = (PlaybackReportViewModel)DataContext;
			vm.NotifyContentItemToggled(id, isSelected);
		}
	}
}
