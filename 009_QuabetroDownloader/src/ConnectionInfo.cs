using System.Configuration;

namespace Quabetro.Downloader
{
    /// <summary>
    /// The downloader's settings: SFTP server and login, staging folder, and who this Quabetro is to the
    /// orders service. Read from the appSettings of Quabetro.Downloader.exe.config.
    /// </summary>
    internal class ConnectionInfo
    {
        public string SftpAddress { get; private set; }
        public int SftpPort { get; private set; }
        public string SftpUsername { get; private set; }
        public string SftpPassword { get; private set; }
        public string StagingPath { get; private set; }
        public int CustomerNumber { get; private set; }
        public int QuabetroId { get; private set; }

        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(SftpAddress) && SftpPort > 0
                       && !string.IsNullOrEmpty(SftpUsername) && !string.IsNullOrEmpty(SftpPassword);
            }
        }

        public static ConnectionInfo Create()
        {
            var settings = ConfigurationManager.AppSettings;
            return new ConnectionInfo
                       {
                           SftpAddress = settings["SftpAddress"],
                           SftpPort = int.Parse(settings["SftpPort"]),
                           SftpUsername = settings["SftpUsername"],
                           SftpPassword = settings["SftpPassword"],
                           StagingPath = settings["StagingPath"],
                           CustomerNumber = int.Parse(settings["CustomerNumber"]),
                           QuabetroId = int.Parse(settings["QuabetroId"])
                       };
        }
    }
}
