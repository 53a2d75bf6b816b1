using System;
using Quabetro.Shared.Ipc;
using Quabetro.Infrastructure;
using Quabetro.Player.Contracts;
using System.ComponentModel.Composition;
using Quabetro.Core.Contracts;

namespace Quabetro.Player.Ipc
{
    interface ICoreServiceClient : ICoreService
    {
        Uri CoreEndpoint { get; set; }
    }

    [Export(typeof(ICoreServiceClient))]
    class CoreService : ICoreServiceClient
    {
        [Import] ILogger _logger = null;
        Uri _coreEndpoint;

        /// <summary>
        /// Reports to the core that the player "completed" playing this file.
        /// </summary>
        public void ReportDone(string file, bool isImage)
        {
            _logger.TraceInformation("CoreService.ReportDone({0})", file);
            var proxy = ProxyFactory<ICoreServiceChannel>.GetNewProxy();
            try
            {
                proxy.ReportDone(file, isImage);
                proxy.Close();
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error in ReportDone {0}-{1}    -  {2}", file, isImage, ex);
                proxy.Abort();
                throw;
            }
        }

        /// <summary>
        /// this call should be made to the core each time the player restarts in order to report 
        /// the named pipe url we started on
        /// </summary>
        public void PlayerNamedpipeEndpoint(Uri uri)
        {
            _logger.TraceInformation("CoreService.PlayerNamedpipEndpoint({0})", uri);
            var proxy = ProxyFactory<ICoreServiceChannel>.GetNewProxy();
            try
            {
                proxy.PlayerNamedpipeEndpoint(uri);
                proxy.Close();
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error in PlayerNamedpipeEndpoint {0}", ex);
                proxy.Abort();
                throw;
            }
        }

        /// <summary>Where to reach the QUABETRO.Core service.</summary>
        public Uri CoreEndpoint
        {
            get { return _coreEndpoint; }
            set 
            {
                _logger.TraceInformation("CoreService setting endpoint "+value);
                _coreEndpoint = value;
                ProxyFactory<ICoreServiceChannel>.Initialize(_coreEndpoint);
            }
        }
    }
}
