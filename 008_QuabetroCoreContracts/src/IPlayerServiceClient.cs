/*
 * Player service client whose endpoint Uri is supplied at run time through SetEndpoint.
 */
namespace Quabetro.Core.Contracts
{
	using System;

	using Quabetro.Player.Contracts;

	public interface IPlayerServiceClient : IPlayerService
	{
		void SetEndpoint(Uri uri);
		event EventHandler EndpointInitialized;
	}
}
