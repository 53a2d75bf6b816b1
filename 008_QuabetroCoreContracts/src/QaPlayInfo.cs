/*
 * Plays content for quality assurance in the QualityAssurance state. File, duration, id and name
 * are read from the content on each access.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	public class QaPlayInfo : PlayInfo, IContentPlayBack
	{
		private readonly IContent _content;

		public IContent Content
		{
			get { return _content; }
		}

		public override PlayerState PlayerState
		{
			get { return PlayerState.QualityAssurance; }
		}

		public override string PlayFilename
		{
			get { return Content.FilePath; }
		}

		public override TimeSpan Duration
		{
			get { return Content.Duration; }
		}

		/// <summary>
		/// The content is stored as given; a null content makes every content getter throw.
		/// </summary>
		public QaPlayInfo(IContent content)
		{
			_content = content;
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
