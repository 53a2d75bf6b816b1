/*
 * Runs one presentation conversion against the WCF service from start to finish on the calling
 * thread. ConvertToWmv enlists with the machine key to get a Manifest, uploads the file to its
 * upload URI, polls the job status once per polling period while it is pending or processing, and
 * on success downloads the video to the temp folder and confirms the download. Each stage is
 * announced through PollEvent. Token comes from Manifest, so Cancel and the later service calls
 * work only after EnlistConversion has returned, and Dispose closes both clients.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Quabetro.Converter.PowerPoint.PowerPointServerConverterService;
using Quabetro.Infrastructure;

namespace Quabetro.Converter.PowerPoint
{
    class PowerPointServiceConverter : IDisposable
    {
        #region Events

        public event EventHandler<PollingEventArgs> PollEvent;

        #endregion
        
		public PowerPointServiceConverter(string powerPointPath, string machineKey, TimeSpan poll, CancellationToken cancellationToken)
        {
            _powerPointPath = powerPointPath;
            _machineKey = machineKey;
            _poll = poll;
            _cancellationToken = cancellationToken;

            // In debug mode, or when the client endpoint points at a particular host, the given
            // machine key is replaced by a fixed one.
            if (DebugMode.Debug || _client.Endpoint.Address.Uri.ToString().Contains("devserver03.example"))
                _machineKey = "MACHINE_KEY_PLACEHOLDER";
        }


        /// <summary>
        /// A one-way call, so it returns without waiting for the service; it does not interrupt the
        /// worker, which stops at its next token check. Before the service has handed out the
        /// manifest there is no job to abort.
        /// </summary>
        public void Cancel()
        {
            if (Manifest != null)
                _client.AbortConversion(Token);
        }

		public string ConvertToWmv()
        {

            if (PollEvent != null) PollEvent(this, new PollingEventArgs("Uploading"));
            
            Manifest = _client.EnlistConversion(_machineKey);
            // The token is never passed to the service or web calls, so each blocking call
            // finishes before cancellation is noticed; these checks sit between the calls and
            // return null.
            if (_cancellationToken.IsCancellationRequested)
                return null;

            _webClient.UploadFile(Manifest.UploadUri, _powerPointPath);
            if (_cancellationToken.IsCancellationRequested)
                return null;

            // The first status is read without an event; the first PollEvent comes only after one
            // sleep.
            ConversionStatus status = _client.GetConversionStatus(Token);
            // Done or Error ends the loop; Error then falls through to return null.
            while (status == ConversionStatus.Pending || status == ConversionStatus.Processing)
            {
                if (_cancellationToken.IsCancellationRequested)
                    return null;

                // The token cannot interrupt this sleep: with a 60 second period a cancel can wait
                // up to 60 seconds here.
                Thread.Sleep(_poll);

                if (_cancellationToken.IsCancellationRequested)
                    return null;

                status = _client.GetConversionStatus(Token);

                // Sends the enum name, such as "Processing", which the subscriber upper-cases.
                if (PollEvent != null) PollEvent(this, new PollingEventArgs(status.ToString()));
            }

            if (status == ConversionStatus.Done)
            {
                if (PollEvent != null) PollEvent(this, new PollingEventArgs("Downloading"));

                if (_cancellationToken.IsCancellationRequested)
                    return null;

                Uri uri = _client.GetDownloadUri(Token);
                // The file is named after the job token, as "<token>.wmv" in the user's temp
                // folder.
                string dest = Path.Combine(Path.GetTempPath(), Token + ".wmv");
                
                if (_cancellationToken.IsCancellationRequested)
                    return null;

                _webClient.DownloadFile(uri, dest);

                if (_cancellationToken.IsCancellationRequested)
                    return null;

                // Tells the service that the result has been fetched.
                _client.Downloaded(Token);
                return dest;
            }
			return null;
        }
        public Guid Token
		{
			get 	{ return Manifest.Token; 	 }
		}
        public Manifest Manifest {get;set;}

        #region IDisposable

        public void Dispose()
        {
            _webClient.Dispose();
            _client.Close();
            // Clearing PollEvent drops all subscribers.
            PollEvent = null;
        }

		#endregion
        #region Nested type: PollingEventArgs

        public class PollingEventArgs : EventArgs
        {
            private readonly string _status;

            public PollingEventArgs(string status)
            {
                _status = status;
            }

            public string Status
            {
                get { return _status; }
            }
        }

        #endregion

		#region Fields

		private readonly WebClient _webClient = new WebClient();
        private readonly PowerPointToWmvServiceClient _client = 
			new PowerPointToWmvServiceClient();

		private readonly string _powerPointPath;
        private readonly string _machineKey;
        private readonly TimeSpan _poll;
        private readonly CancellationToken _cancellationToken;

        #endregion
    }
}
