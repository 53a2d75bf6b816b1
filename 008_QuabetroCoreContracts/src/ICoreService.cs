/*
 * WCF contract that the core service exposes; both operations are one-way, so callers neither wait
 * for a reply nor receive faults.
 */
namespace Quabetro.Core.Contracts
{
	using System;
	using System.ServiceModel;

	[ServiceContract(Namespace = "http://Quabetro.Core.Contracts")]
	public interface ICoreService
	{
		[OperationContract(IsOneWay = true)]
		void ReportDone(string file, bool isImage);

		[OperationContract(IsOneWay = true)]
		void PlayerNamedpipeEndpoint(Uri uri);		
	}
}
