/*
 * The playback report screen's model: every content item with a tick box, and the play records of
 * the ticked items (within the range, where one is set), which the view hands to a new
 * PlaybackReport.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;

namespace Quabetro.Core
{
	[ViewExport(Id = "E73D8B30-5548-4B08-B400-C56A71CF633C", RegionName = "MainNavigationRegion", TitleKey = "PlaybackReport_Title", Index = "5")]
	public class PlaybackReportViewModel : ViewModel
	{
		[Import]
		private IContentController _contentController;
		[Import]
		private IPlayedController _playedController;

		private readonly List<IPlayed> _playedItems = new List<IPlayed>();

		[Import(typeof(PlaybackReportView))]
		public override FrameworkElement View { get; set; }

		public string LocalizedReportTitle
		{
			get { return Translate("PlaybackReport_Title"); }
		}

		public DateTime? RangeStart { get; set; }

		public DateTime? RangeEnd { get; set; }

		public bool IncludeReportDetails { get; set; }

		public IEnumerable<SelectedContent> SelectedContent { get; private set; }

		public IEnumerable<IPlayed> PlayedItems
		{
			get { return _playedItems; }
		}

		protected override void OnImportsDone()
		{
			SelectedContent = _contentController.GetAllContent().Select(x => new SelectedContent(x)).ToList();
			RaisePropertyChanged("SelectedContent");
		}

		/// <summary>
		/// A ticked item brings its play records in, an unticked one takes them out.
		/// </summary>
		public void NotifyContentItemToggled(int contentId, bool isSelected)
		{
			_playedItems.RemoveAll(x => x.ContentId == contentId);
			if (isSelected)
			{
				_playedItems.AddRange(_playedController.GetPlayed(contentId, RangeStart, RangeEnd));
			}
		}
	}
}
