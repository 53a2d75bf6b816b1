/*
 * Contract for a media player that plays a file or image for a given duration and raises
 * DonePlaying when playback ends. Besides pause, resume, seek and stop, it covers logo overlays,
 * resolution, publishing to a URL and audio levels.
 */
using System;
using Quabetro.Player.Contracts;

namespace Quabetro.Video.Contracts
{
    public interface IMediaPlayer
    {
        void Close();

        void Pause();

        void Play(string file, TimeSpan duration, bool isImage);

        void ResumePlay();

        void Seek(TimeSpan timeSpan);

        void Stop();

        /// <summary>
        /// The type is object, so the contract depends on no particular UI framework.
        /// </summary>
        object UIControl { get; }

        /// <summary>
        /// The arguments repeat the file path and image flag that were passed to Play.
        /// </summary>
        event EventHandler<DonePlayingEventArgs> DonePlaying;

        TimeSpan Position { get; }

        TimeSpan Duration { get; }

        String File { get; }

        Boolean IsImage { get; }

        Boolean IsPaused { get; }

        bool IsAuxInputSupported { get; }

        bool ShowLogoOverlay { get; set; }

        bool ApplyLogoOverlayOnImage { get; set; }

        void SaveLogoOverlay(string imagePath);

        void SetResolution(CResInfo selectedItem);

        void Publish(int bitRate, Uri url, bool publish);

        void SetAudioLevel(int leftChannel, int rightChannel);

        void PlayAuxiliaryInput();
    }
}
