/*
 * Plays an intermission's content item and is chosen by Make when ContentId is set. Each getter
 * reads Intermission.Content.Value on every access and returns that item's path, duration, id or
 * name.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	public class IntermissionContentPlayInfo : IntermissionPlayInfo, IContentPlayBack
	{
		public IntermissionContentPlayInfo(IIntermission intermission)
			: base(intermission)
		{ }

		public IContent Content
		{
			get { return Intermission.Content.Value; }
		}

		public override string PlayFilename
		{
			get { return Content.FilePath; }
		}

		public override TimeSpan Duration
		{
			get { return Content.Duration; }
		}

		public int ContentId
		{
			get { return Content.ContentId; }
		}

		public string Name
		{
			get { return Content.Name; }
		}
	}
}
