/*
 * Controls a preview player: starting a file at a position, transport calls, closing, and a loaded
 * event.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	public interface IPreviewPlayer
	{
		void Close();
		void Start(string file, TimeSpan position);
		void Play();
		void Pause();
		void Stop();
		void Seek(TimeSpan postion);
		event EventHandler PreviewLoaded;
	}
}
