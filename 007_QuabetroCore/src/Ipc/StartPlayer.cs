/*
 * Startup command of the shell: hosts ICoreService at a new named-pipe address and starts the
 * player (setting "Player") with that address, this process id and no debug delay, the three
 * arguments the player reads. The player answers with its own endpoint through ICoreService.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using Quabetro.Core.Contracts;
using Quabetro.Infrastructure;
using Quabetro.Shared;
using Quabetro.Shared.Ipc;

namespace Quabetro.Core.Ipc
{
    internal class StartPlayer : StartupExecutionCommand
    {
        [Import]
        private IAppConfiguration _appConfiguration = null;

        private NamedPipeServiceHost<CoreService, ICoreService> _serviceHost;

        public override Func<bool> Function
        {
            get
            {
                return () =>
                {
                    var coreEndpoint = new Uri(string.Format("net.pipe://localhost/Core/{0}", Guid.NewGuid()));
                    Logger.TraceInformation("starting ICoreService on {0}", coreEndpoint);
                    _serviceHost = new NamedPipeServiceHost<CoreService, ICoreService>(DebugMode.Debug);
                    _serviceHost.StartService(coreEndpoint);

                    Logger.TraceInformation("starting player {0}", _appConfiguration.PlayerFilename);
                    Process.Start(_appConfiguration.PlayerFilename, string.Format("{0} {1} 0", coreEndpoint.AbsoluteUri, Process.GetCurrentProcess().Id));
                    return true;
                };
            }
        }
    }
}
