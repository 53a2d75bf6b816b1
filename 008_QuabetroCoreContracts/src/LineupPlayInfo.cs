/*
 * Plays one lineup item and keeps the total count and the following item. File, duration and
 * content come from the item's Content.Value on each read.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	public class LineupPlayInfo : PlayInfo, IContentPlayBack
	{
		private readonly ILineup _lineup;
		private readonly int _totalCount;
		/// <summary>
		/// Stored as passed to the constructor, including null; nothing here checks it against the
		/// lineup.
		/// </summary>
		private readonly ILineup _nextLineupItem;

		public ILineup NextLineupItem
		{
			get { return _nextLineupItem; }
		}

		/// <summary>
		/// Stored as given, with no check that it matches the actual lineup length.
		/// </summary>
		public int TotalCount
		{
			get { return _totalCount; }
		}

		public ILineup LineupItem
		{
			get { return _lineup; }
		}

		public LineupPlayInfo(ILineup lineup, int totalCount, ILineup nextLineupItem)
		{
			_lineup = lineup;
			_totalCount = totalCount;
			_nextLineupItem = nextLineupItem;
		}

		public override PlayerState PlayerState
		{
			get { return PlayerState.Lineup; }
		}

		public override string PlayFilename
		{
			get { return _lineup.Content.Value.FilePath; }
		}

		public override TimeSpan Duration
		{
			get { return _lineup.Content.Value.Duration; }
		}

		public IContent Content
		{
			get { return _lineup.Content.Value; }
		}
	}
}
