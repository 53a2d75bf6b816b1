/*
 * Plays an intermission bulletin as an image rendered when the object is built. The constructor
 * looks up the bulletin by id, renders its RTF at 1280 by 720 over the bulletin's background, and
 * keeps the file name and duration.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	using Microsoft.Practices.ServiceLocation;

	public class IntermissionBulletinPlayInfo : IntermissionPlayInfo, IDynamicContent
	{
		private readonly string _playFilename;
		private readonly TimeSpan _duration;

		public IntermissionBulletinPlayInfo(IIntermission intermission)
			: base(intermission)
		{
			var bulletinController = (IBulletinController)ServiceLocator.Current.GetInstance(typeof(IBulletinController));
			// Assumes BulletinId has a value; IntermissionPlayInfo.Make picks this type only when
			// it does.
			var bulletin = bulletinController.GetBulletin(intermission.BulletinId.Value);

			var bulletinMaker = ServiceLocator.Current.GetInstance<IMakeBulletin>();
			_playFilename = bulletinMaker.GenerateBulletinFromRtf(
				bulletin.PathToRtf,
				1280,
				720,
			    bulletin.Background);
			// A null NextUpDurationInSeconds gives a zero duration; 15 gives 15 seconds.
			_duration = TimeSpan.FromSeconds(intermission.NextUpDurationInSeconds ?? default(int));
			Name = bulletin.Name;
		}

		public override string PlayFilename
		{
			get { return _playFilename; }
		}

		public override TimeSpan Duration
		{
			get { return _duration; }
		}

		public string Name { get; private set; }
	}
}
