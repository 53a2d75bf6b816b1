// Stand-in for the Rebex SFTP client (Rebex.Net.Sftp): the members the downloader calls, handed on to SSH.NET.
using System;
using System.IO;
using Renci.SshNet;

namespace Rebex.Net
{
    /// <summary>Options of a session; kept, not interpreted by this stand-in.</summary>
    [Flags]
    public enum SftpOptions
    {
    }

    public enum SftpState
    {
        Connected = 1,
        Disconnected = 2
    }

    /// <summary>What the server tells about one remote path.</summary>
    public class SftpItem
    {
        public bool IsFile { get; internal set; }
        public long Size { get; internal set; }
    }

    /// <summary>An SFTP session: Connect names the server, Login opens the session.</summary>
    public class Sftp : IDisposable
    {
        private string _serverName;
        private int _serverPort;
        private SftpClient _client;

        public SftpOptions Options { get; set; }

        public SftpState State
        {
            get { return _client != null && _client.IsConnected ? SftpState.Connected : SftpState.Disconnected; }
        }

        public void Connect(string serverName, int serverPort)
        {
            _serverName = serverName;
            _serverPort = serverPort;
        }

        public void Login(string userName, string password)
        {
            _client = new SftpClient(_serverName, _serverPort, userName, password);
            _client.Connect();
        }

        /// <summary>The remote path's details, or null when it does not exist (unless failIfNotFound).</summary>
        public SftpItem GetInfo(string remotePath, bool failIfNotFound)
        {
            if (!_client.Exists(remotePath))
            {
                if (failIfNotFound)
                {
                    throw new FileNotFoundException("Remote path not found.", remotePath);
                }
                return null;
            }
            var attributes = _client.GetAttributes(remotePath);
            return new SftpItem { IsFile = attributes.IsRegularFile, Size = attributes.Size };
        }

        public long GetFileLength(string remotePath)
        {
            return _client.GetAttributes(remotePath).Size;
        }

        /// <summary>Copies the remote file from remoteOffset on (length bytes, or all when negative) into output.</summary>
        public long GetFile(string remotePath, Stream outputStream, long remoteOffset, long length)
        {
            using (var input = _client.OpenRead(remotePath))
            {
                input.Seek(remoteOffset, SeekOrigin.Begin);
                var buffer = new byte[81920];
                long copied = 0;
                int read;
                while ((length < 0 || copied < length) &&
                       (read = input.Read(buffer, 0, length < 0 ? buffer.Length : (int) Math.Min(buffer.Length, length - copied))) > 0)
                {
                    outputStream.Write(buffer, 0, read);
                    copied += read;
                }
                return copied;
            }
        }

        public void Disconnect()
        {
            _client.Disconnect();
        }

        public void Dispose()
        {
            if (_client != null)
            {
                _client.Dispose();
                _client = null;
            }
        }
    }
}
