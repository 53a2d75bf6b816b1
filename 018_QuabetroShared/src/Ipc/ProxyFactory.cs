using System;
using System.ServiceModel;

namespace Quabetro.Shared.Ipc
{
    /// <summary>
    /// Makes the client channels of one contract to the named-pipe address it was initialized with;
    /// each caller closes (or aborts) the proxy it got.
    /// </summary>
    public static class ProxyFactory<TChannel>
    {
        private static ChannelFactory<TChannel> _factory;

        public static void Initialize(Uri uri)
        {
            _factory = new ChannelFactory<TChannel>(new NetNamedPipeBinding(), new EndpointAddress(uri));
        }

        public static TChannel GetNewProxy()
        {
            return _factory.CreateChannel();
        }
    }
}
