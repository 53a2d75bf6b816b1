/*
 * The shell's ICoreService, hosted on a named pipe for the player process (WCF creates it, so its
 * partners come from the service locator). The player reports where it listens, which hands the
 * endpoint to the player client, and reports each finished item, which completes it in the media
 * governor. The governor is taken first, so it is listening before the endpoint is announced.
 */
using System;
using System.ServiceModel;
using Microsoft.Practices.ServiceLocation;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;

namespace Quabetro.Core.Ipc
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
                     ConcurrencyMode = ConcurrencyMode.Multiple,
                     UseSynchronizationContext = false)]
    public class CoreService : ICoreService
    {
        private readonly ILogger _logger;
        private readonly IMediaGovernor _mediaGovernor;
        private readonly IPlayerServiceClient _playerServiceClient;

        public CoreService()
        {
            _logger = ServiceLocator.Current.GetInstance<ILogger>();
            _mediaGovernor = ServiceLocator.Current.GetInstance<IMediaGovernor>();
            _playerServiceClient = ServiceLocator.Current.GetInstance<IPlayerServiceClient>();
        }

        public void ReportDone(string file, bool isImage)
        {
            _logger.TraceInformation("CoreService.ReportDone({0}, {1})", file, isImage);
            _mediaGovernor.SetCompleted(file, isImage);
        }

        public void PlayerNamedpipeEndpoint(Uri uri)
        {
            _logger.TraceInformation("CoreService.PlayerNamedpipeEndpoint({0})", uri);
            _playerServiceClient.SetEndpoint(uri);
        }
    }
}
