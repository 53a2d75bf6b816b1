using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Quabetro.Shared.Ipc
{
    /// <summary>
    /// Hosts the service TService for its contract TContract on a named pipe, the way the player and
    /// the shell offer their services to each other. In debug mode faults carry the exception details.
    /// </summary>
    public class NamedPipeServiceHost<TService, TContract> : IDisposable
    {
        private readonly bool _debug;
        private ServiceHost _host;

        public NamedPipeServiceHost(bool debug)
        {
            _debug = debug;
        }

        /// <summary>
        /// Opens the service at the given net.pipe address.
        /// </summary>
        public void StartService(Uri uri)
        {
            _host = new ServiceHost(typeof(TService));
            _host.AddServiceEndpoint(typeof(TContract), new NetNamedPipeBinding(), uri);
            if (_debug)
            {
                var debug = _host.Description.Behaviors.Find<ServiceDebugBehavior>();
                if (debug == null)
                    _host.Description.Behaviors.Add(debug = new ServiceDebugBehavior());
                debug.IncludeExceptionDetailInFaults = true;
            }
            _host.Open();
        }

        public void Dispose()
        {
            if (_host == null)
                return;
            if (_host.State == CommunicationState.Opened)
                _host.Close();
            else
                _host.Abort();
            _host = null;
        }
    }
}
