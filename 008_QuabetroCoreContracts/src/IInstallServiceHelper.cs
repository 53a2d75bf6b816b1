/*
 * Installs the service described by a component manager, optionally setting its logon properties.
 */
namespace Quabetro.Core.Contracts
{
	public interface IInstallServiceHelper
	{
		void InstallService(ServiceComponentManager manager, bool setLogonProperties);
	}
}
