/*
 * Carries the seek position for a Seeked event, fixed at construction.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	public class SeekedEventArgs : EventArgs
	{
		private readonly TimeSpan _position;

		public SeekedEventArgs(TimeSpan position)
		{
			this._position = position;
		}

		public TimeSpan Position
		{
			get { return _position; }
		}
	}
}
