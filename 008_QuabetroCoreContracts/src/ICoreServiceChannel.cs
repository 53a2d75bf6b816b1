namespace Quabetro.Core.Contracts
{
	using System.ServiceModel;

	/// <summary>
	/// A client channel to the shell's ICoreService (the player's proxy).
	/// </summary>
	public interface ICoreServiceChannel : ICoreService, IClientChannel
	{
	}
}
