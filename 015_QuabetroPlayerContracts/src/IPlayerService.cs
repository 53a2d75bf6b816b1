/*
 * Defines the WCF operations a client uses to drive a player: start from a PlayMetaData, pause,
 * resume, stop, seek and query state. It also sets output format, logo overlay, publishing and
 * audio levels. Transport and query calls return a Status snapshot.
 */
using System;
using System.ServiceModel;

namespace Quabetro.Player.Contracts
{
    [ServiceContract(Namespace = "http://Quabetro.Player.Contracts")]
    public interface IPlayerService
    {
        [OperationContract]
        Status Play(PlayMetaData playMetaData);

        [OperationContract]
        Status Pause();

        [OperationContract]
        Status Stop();

        [OperationContract]
        Status ResumePlay();

        [OperationContract]
        Status Seek(System.TimeSpan position);

        [OperationContract]
        Status ReportStatus();

        [OperationContract]
        DateTime ReportStatusLite();

        /// <summary>
        /// This call is one-way, so the client gets no reply and no fault and cannot learn whether
        /// Kill took effect.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Kill();

        [OperationContract]
        void SetResolution(CResInfo cResInfo);

        [OperationContract]
        void SaveLogoOverlay(string imagePath);

        [OperationContract]
        void LogoOverlay(bool show);

        [OperationContract]
        void ApplyLogoOverlayOnImage(bool show);

        [OperationContract]
        void Publish(int bitRate, Uri url, bool publish);

        [OperationContract]
        void SetAudioLevel(int leftChannel, int rightChannel);

        [OperationContract]
        bool IsAuxInputSupported();
    }
}
