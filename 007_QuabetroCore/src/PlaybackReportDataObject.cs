/*
 * Holds the inputs of one playback report (title, optional date range, detail flag, content items
 * and play events) and announces scalar changes to bound views through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;

namespace Quabetro.Core
{
	public class PlaybackReportDataObject : INotifyPropertyChanged
	{
		private DateTime? _rangeStart;
		private DateTime? _rangeEnd;
		private string _reportTitle;
		private bool _showPlayedDetails;
        
		/// <summary>
		/// Both collections are created once and are readonly, so Contents and PlayedEvents never
		/// return null and always hand out the same instances. Callers change them only by adding
		/// or removing items.
		/// </summary>
		private readonly ObservableCollection<IContent> _contents = new ObservableCollection<IContent>();
		private readonly ObservableCollection<IPlayed> _playedEvents = new ObservableCollection<IPlayed>();

		public PlaybackReportDataObject()
		{
			
		}

		/// <summary>
		/// The setters run before any handler can subscribe, so building the object raises no
		/// change events. Items are appended in the order the two sequences yield them.
		/// </summary>
		public PlaybackReportDataObject(string reportTitle, DateTime? start, DateTime? end, IEnumerable<IContent> contents, IEnumerable<IPlayed> playedItems, bool showPlayedDetails)
		{
			ReportTitle = reportTitle;
			RangeStart = start;
			RangeEnd = end;
			ShowPlayedDetails = showPlayedDetails;

			Utility.ForEach(contents, x => Contents.Add(x));
			Utility.ForEach(playedItems, x => PlayedEvents.Add(x));
		}

		public ObservableCollection<IContent> Contents
		{
			get { return _contents; }
		}

		public ObservableCollection<IPlayed> PlayedEvents
		{
			get { return _playedEvents; }
		}

		public DateTime? RangeStart
		{
			get { return _rangeStart; }
			// The event is raised on every assignment, even when the value is unchanged, and the
			// other setters follow the same pattern.
			set
			{
				_rangeStart = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("RangeStart"));
				}
			}
		}

		public DateTime? RangeEnd
		{
			get { return _rangeEnd; }
			set
			{
				_rangeEnd = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("RangeEnd"));
				}
			}
		}

		public string ReportTitle
		{
			get { return _reportTitle; }
			set
			{
				_reportTitle = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("ReportTitle"));
				}
			}
		}

		public bool ShowPlayedDetails
		{
			get { return _showPlayedDetails; }
			set
			{
				_showPlayedDetails = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("ShowPlayedDetails"));
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
