/*
 * Defines the base play info that every playback kind derives from, two type-test helpers, and the
 * on-demand kind. The on-demand kind reads everything from its content item in the Playing state.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Model.Contracts;
	using Quabetro.Player.Contracts;

	public static class PlayInfoExtensionMethods
	{
		public static bool IsScheduled(this PlayInfo playInfo)
		{
			// True only for ScheduledPlayInfo and its subclasses.
			return playInfo is ScheduledPlayInfo;
		}

		public static bool IsIContentPlayBack(this PlayInfo playInfo)
		{
			return playInfo is IContentPlayBack;
		}
	}

	public abstract class PlayInfo
	{
		public abstract PlayerState PlayerState { get; }

		public abstract string PlayFilename { get; }

		public abstract TimeSpan Duration { get; }

		/// <summary>
		/// Any non-empty text here makes IsError true; null and empty do not.
		/// </summary>
		public string Exception { get; set; }

		public bool IsError
		{
			get { return !string.IsNullOrEmpty(Exception); }
		}
	}
	/// <summary>
	/// Content is read on each access, so a null content makes every content getter throw.
	/// </summary>
	public class OnDemandPlayInfo : PlayInfo, IContentPlayBack
	{
		private readonly IContent _content;

		public OnDemandPlayInfo(IContent content)
		{
			_content = content;
		}

		public IContent Content
		{
			get { return _content; }
		}

		public override PlayerState PlayerState
		{
			get { return PlayerState.Playing; }
		}

		public string Name
		{
			get { return Content.Name; }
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
	}
}
