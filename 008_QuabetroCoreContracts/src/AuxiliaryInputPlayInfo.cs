/*
 * Describes auxiliary input playback as an intermission with a fixed feed name and a zero
 * duration.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Player.Contracts;

	public class AuxiliaryInputPlayInfo : PlayInfo
	{
		public override PlayerState PlayerState
		{
			get { return PlayerState.Intermission; }
		}

		public override string PlayFilename
		{
			get { return "AuxInputFeed"; }
		}

		public override TimeSpan Duration
		{
			get { return TimeSpan.Zero; }
		}
	}
}
