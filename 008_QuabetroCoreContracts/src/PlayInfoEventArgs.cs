/*
 * Carries the PlayInfo involved in a playback event, fixed at construction.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	public class PlayInfoEventArgs : EventArgs
	{
		private readonly PlayInfo _playInfo;

		public PlayInfoEventArgs(PlayInfo playInfo)
		{
			_playInfo = playInfo;
		}

		public PlayInfo PlayInfo
		{
			get { return _playInfo; }
		}
	}
}
