using System.ServiceModel;
using Quabetro.Core.Contracts;

namespace Quabetro.Shared.Ipc
{
    /// <summary>
    /// A client channel to the shell's ICoreService.
    /// </summary>
    public interface ICoreServiceChannel : ICoreService, IClientChannel
    {
    }
}
