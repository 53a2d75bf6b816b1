using System;
using System.IO;
using Rebex.Net;

namespace Quabetro.Downloader
{
    internal class SftpDownloader : IDisposable
    {
        private readonly int _portNumber;
        private readonly string _serverName = String.Empty;
        private readonly string _username = String.Empty;
        private readonly string _password = String.Empty;
        private Sftp _client;

        public SftpDownloader(string serverName, int portNumber, string username, string password)
        {
            _serverName = serverName;
            _portNumber = portNumber;
            _username = username;
            _password = password;

            _client = new Sftp
            {
                Options = (SftpOptions) 4
            };
            _client.Connect(_serverName, _portNumber);
            _client.Login(_username, _password);
        }

        public void DownloadFile(string remotePath, string localPath)
        {
            SftpItem file = _client.GetInfo(remotePath, false);
            if (file == null || !file.IsFile)
            {
                return;
            }

            long offset;
            using (Stream stream = GetStream(localPath, remotePath, out offset))
            {
                _client.GetFile(remotePath, stream, offset, -1);
            }
        }

        public SftpItem GetRemoteFileInfo(string remoteFilePath)
        {
            return _client.GetInfo(remoteFilePath, false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_client != null)
            {
                if (_client.State != SftpState.Disconnected)
                    _client.Disconnect();
                _client.Dispose();
                _client = null;
            }
        }

        #endregion

        private Stream GetStream(string localPath, string remotePath, out long offset)
        {
            offset = 0;
            if (!File.Exists(localPath))
            {
                return File.Create(localPath);
            }

            offset = _client.GetFileLength(remotePath);
            Stream stream;
            if (new FileInfo(localPath).Length < offset)
            {
                stream = File.OpenWrite(localPath);
                stream.Seek(0, SeekOrigin.End);
                offset = stream.Position;
            }
            else
            {
                File.Delete(localPath);
                offset = 0;
                stream = File.Create(localPath);
            }
            return stream;
        }
    }
}
