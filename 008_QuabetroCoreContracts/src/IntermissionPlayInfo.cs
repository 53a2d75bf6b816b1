/*
 * Base for intermission play infos: holds the intermission and reports the Intermission player
 * state, while Make picks the concrete type.
 */
namespace Quabetro.Core.Contracts
{
	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	public abstract class IntermissionPlayInfo : PlayInfo, IPlayingIntermissionPlaylist
	{
		private readonly IIntermission _intermission;

		/// <summary>
		/// ContentId takes precedence over BulletinId. With neither set, a next-up image is built,
		/// and only then must showSynopsisOnNext have a value.
		/// </summary>
		public static PlayInfo Make(IIntermission intermission, bool? showSynopsisOnNext, ISchedule next)
		{
			if (intermission.ContentId != null)
			{
				return new IntermissionContentPlayInfo(intermission);
			}
			else if (intermission.BulletinId != null)
			{
				return new IntermissionBulletinPlayInfo(intermission);
			}
			else
			{
				return new IntermissionNextUpPlayInfo(intermission, showSynopsisOnNext.Value, next);
			}
		}

		protected IntermissionPlayInfo(IIntermission intermission)
		{
			_intermission = intermission;
		}

		public IIntermission Intermission
		{
			get { return _intermission; }
		}

		public override PlayerState PlayerState
		{
			get { return PlayerState.Intermission; }
		}

		/// <summary>
		/// Read through from the intermission on each access.
		/// </summary>
		public int IntermissionId
		{
			get { return _intermission.IntermissionId; }
		}
	}
}
