/*
 * Installs, starts, stops and removes Windows services and reports their install state; the
 * manager itself is enumerable as strings.
 */
namespace Quabetro.Core.Contracts
{
	using System.Collections.Generic;

	/// <summary>
	/// Each alias shares its partner's value, so NotInstalled equals NotExtant and Enum.ToString
	/// may return either name.
	/// </summary>
	public enum InstallState
	{
		NotExtant,
		Started,
		Stopped,
		Corrupted,
		// The service manager's names for the same states.
		NotInstalled = NotExtant,
		Running = Started,
		OutOfSync = Corrupted
	}

	public interface IWindowsServiceManager : IEnumerable<string>
	{
		InstallState GetInstallState(ServiceComponentManager serviceComponentManager);
		bool Install(ServiceComponentManager serviceComponentManager);
		void UninstallService(string serviceName);
		string ServiceInstallDirectory { get; }
		bool StartService(string serviceName);
		bool StopService(string serviceName);
	}
}
