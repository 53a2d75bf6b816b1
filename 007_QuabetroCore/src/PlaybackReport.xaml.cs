/*
 * One printed-out playback report: the ticked content items and their play records, with the
 * title and range it was made for, shown through a PlaybackReportDataObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Quabetro.Model.Contracts;

namespace Quabetro.Core
{
	public partial class PlaybackReport : UserControl
	{
		public PlaybackReport(DateTime start, DateTime end, string title, IEnumerable<SelectedContent> selectedContent, IEnumerable<IPlayed> playedItems, bool showPlayedDetails)
		{
			InitializeComponent();
			DataContext = new PlaybackReportDataObject(title, start, end, selectedContent.Select(x => x.Content), playedItems, showPlayedDetails);
		}
	}
}
