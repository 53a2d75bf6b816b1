/*
 * Installs, reinstalls, starts, stops and removes Windows services whose files come from a
 * ServiceComponentManager. Install writes each service's files into its own folder under a fixed
 * root and registers it by running installutil. After installing, it stores a config entry keyed
 * by a prefix plus the service name, holding a hash of all component bytes; GetInstallState
 * recomputes that hash to tell whether the installed files match the current components.
 * Enumerating this class yields the names of services that have such an entry. Install calls
 * UninstallService first, which finds the registered executable through a WMI query.
 */
using System.Collections;

namespace Quabetro.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Security.Cryptography;
    using System.ServiceProcess;
    using System.Text;
    using Model.Contracts;
    using Contracts;
    using Infrastructure;

    [Export(typeof(IWindowsServiceManager))]
    internal class WindowsServiceManager : IWindowsServiceManager, IEnumerable<string>
    {
        /// <summary>
        /// Both Install and UninstallService run this tool, so it must exist at exactly this path.
        /// </summary>
        private const string InstallUtilPath = @"c:\windows\Microsoft.Net\Framework\v4.0.30319\installutil.exe";
        /// <summary>
        /// Each service gets a subfolder named after it here. ServiceInstallDirectory exposes this
        /// path, and SystemArchiver reads its Logs subfolder.
        /// </summary>
        private const string ServiceRootDirectory = @"C:\QuabetroServices";
        [Import]
        private IAppConfigController _appConfig;
        [Import]
        private ILogger _logger;

        /// <summary>
        /// Returns Running or Stopped only when two things hold: the stored hash equals the
        /// recomputed one and the service is registered. A matching hash with no registered service
        /// gives OutOfSync. A missing or different hash gives NotInstalled even if the service is
        /// registered.
        /// </summary>
        public InstallState GetInstallState(ServiceComponentManager serviceComponentManager)
        {
            var installKeyValue = GetInstallKeyValue(serviceComponentManager.Select(x => x.Bits), serviceComponentManager.ServiceName);
            bool dbHashesMatch = _appConfig.Contains(installKeyValue.Key) && _appConfig[installKeyValue.Key] == installKeyValue.Value;
            var serviceController = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == serviceComponentManager.ServiceName);
            if (dbHashesMatch && serviceController != null)
            {
                // Any status other than Stopped, such as StartPending or Paused, is reported as
                // Running.
                var returnValue = serviceController.Status != ServiceControllerStatus.Stopped ? InstallState.Running : InstallState.Stopped;
                serviceController.Dispose();
                return returnValue;
            }
            var rVal = dbHashesMatch ? InstallState.OutOfSync : InstallState.NotInstalled;
            _logger.TraceInformation("InstallState for {0} = {1}", serviceComponentManager.ServiceName, rVal);
            return rVal;
        }

        /// <summary>
        /// Returns true when the service was not registered before, or when it was running and had
        /// to be stopped. It returns false only when an already-stopped registration was replaced.
        /// </summary>
        public bool Install(ServiceComponentManager serviceComponentManager)
        {
            _logger.TraceInformation("Installing service {0}", serviceComponentManager.ServiceName);
            var directoryForService = Path.Combine(ServiceRootDirectory, serviceComponentManager.ServiceName);

            if (!Directory.Exists(directoryForService))
            {
                _logger.TraceWarning("Directory {0} for service {1} does not exist, so going to create", directoryForService, serviceComponentManager.ServiceName);
                Directory.CreateDirectory(directoryForService);
            }

            var serviceController = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == serviceComponentManager.ServiceName);
            var returnValue = serviceController == null;

            if (serviceController != null && serviceController.Status != ServiceControllerStatus.Stopped)
            {
                returnValue = true;
                // ServiceController.Stop only requests the stop, so the Stopped status is awaited
                // (up to 10 seconds, as CleanLogDirectory does) before the files are replaced; a
                // service that does not stop throws here, before any file is touched.
                serviceController.Stop();
                serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
            }

            // First throws if no component has IsService set. That happens after any stop request
            // but before any file is deleted or written.
            var exe = serviceComponentManager.First(x => x.IsService);

            if (serviceController != null)
            {
                // The old registration is removed before its files are overwritten below.
                UninstallService(serviceComponentManager.ServiceName);
                serviceController.Dispose();
            }
            foreach (var serviceComponent in serviceComponentManager)
            {
                var serviceFilePath = Path.Combine(directoryForService, serviceComponent.Filename);
                // File.Delete does nothing when the file is absent, so first installs and
                // reinstalls take the same path.
                File.Delete(serviceFilePath);
                File.WriteAllBytes(serviceFilePath, serviceComponent.Bits);
            }

            using (var process = new Process())
            {
                // installutil gets only the file name, resolved against the service folder set as
                // working directory; its exit code is not examined.
                process.StartInfo = new ProcessStartInfo(InstallUtilPath, exe.Filename) { WorkingDirectory = directoryForService, WindowStyle = ProcessWindowStyle.Hidden };
                process.Start();
                process.WaitForExit();
            }

            // The hash is stored only after installutil exits, so later GetInstallState calls
            // compare against exactly these bytes.
            var installKeyValue = GetInstallKeyValue(serviceComponentManager.Select(x => x.Bits), serviceComponentManager.ServiceName);
            _appConfig.Add(installKeyValue.Key, installKeyValue.Value);
            return returnValue;
        }

        /// <summary>
        /// Returns without doing anything when WMI finds no service of this name. Otherwise it
        /// unregisters the service with installutil -u and deletes the install entry that Install
        /// stored for it.
        /// </summary>
        public void UninstallService(string serviceName)
        {
            _logger.TraceInformation("Uninstalling service {0}", serviceName);
            var servicePath = GetPathOfService(serviceName);

            if (string.IsNullOrEmpty(servicePath)) 
                return;

            using (var process = new Process())
            {
                // The WMI path is split so installutil runs in the executable's own folder with
                // just its file name.
                var directory = Path.GetDirectoryName(servicePath);
                servicePath = Path.GetFileName(servicePath);
                process.StartInfo = new ProcessStartInfo(InstallUtilPath, " -u " + servicePath) { WorkingDirectory = directory, WindowStyle = ProcessWindowStyle.Hidden };
                process.Start();
                process.WaitForExit();
            }
            var key = KeyPrefix + serviceName;
            foreach (var keyValuePair in _appConfig.Where(x => x.ConfigCode == key))
            {
                _appConfig.Delete(keyValuePair.Key);
            }
        }

        public string ServiceInstallDirectory
        {
            get { return ServiceRootDirectory; }
        }


        public bool StartService(string serviceName)
        {
            var service = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == serviceName);
            if (service == null)
            {
                _logger.TraceWarning("WindowsServiceManager -- Service name '{0}' was not found, and could not be started.", serviceName);
                return false;
            }

            _logger.TraceInformation("\t{0} is in a status of {1} ", serviceName, service.Status);
            var isRunning = service.Status == ServiceControllerStatus.Running;
            if (service.Status != ServiceControllerStatus.Running)
            {
                try
                {
                    service.Start();
                    _logger.TraceInformation("\t\t {0} has been started", serviceName);
                    isRunning = true;
                }
                catch (Exception ex)
                {
                    _logger.TraceWarning("Error starting service '{0}' -- Reason: {1}", service.ServiceName, ex);
                }
            }

            service.Dispose();

            return isRunning;
        }

        public bool StopService(string serviceName)
        {
            var service = ServiceController.GetServices().FirstOrDefault(x => x.ServiceName == serviceName);
            if (service == null)
            {
                _logger.TraceWarning("WindowsServiceManager -- Service name '{0}' was not found, and could not be stopped.", serviceName);
                return false;
            }

            _logger.TraceInformation("\t{0} is in a status of {1} ", serviceName, service.Status);
            var isStopped = true;

            if (service.Status == ServiceControllerStatus.Running)
            {
                try
                {
                    service.Stop();
                    _logger.TraceInformation("\t\t {0} has been stopped", serviceName);
                }
                catch (Exception ex)
                {
                    _logger.TraceWarning("Error stopping service '{0}' -- Reason: {1}", service.ServiceName, ex);
                    isStopped = false;
                }
            }

            service.Dispose();

            return isStopped;
        }

        private string GetPathOfService(string serviceName)
        {
            // Returns the PathName of the first matching Win32_Service with double quotes removed,
            // or null when nothing matches.
            using (var searcher = new ManagementObjectSearcher(new WqlObjectQuery(string.Format("SELECT * FROM Win32_Service WHERE Name = '{0}'", EscapeWql(serviceName)))))
            {
                using (var collection = searcher.Get())
                {
                    foreach (var queryObj in collection)
                    {
                        return ((ManagementObject)queryObj).GetPropertyValue("PathName").ToString().Replace("\"", "");
                    }
                }
            }
            return null;
        }

        private static string EscapeWql(string value)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote is not doubled again; a'b becomes a\'b.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// MD5-hashes each component in order and concatenates the hex text of those hashes, then
        /// hashes the ASCII bytes of that text. Changing any byte, or the order of components,
        /// changes the value. The key is the prefix plus the service name, for example "(SERVICE)-"
        /// followed by the name.
        /// </summary>
        private KeyValuePair<string, string> GetInstallKeyValue(IEnumerable<byte[]> code, string serviceName)
        {
            string hashCode;
            using (var md5 = new MD5CryptoServiceProvider())
            {
                var sb = new System.Text.StringBuilder();
                code.Select(md5.ComputeHash).ForEach(x => sb.Append(x.ToHexString()));
                hashCode = md5.ComputeHash(Encoding.ASCII.GetBytes(sb.ToString())).ToHexString();
            }

            return new KeyValuePair<string, string>(KeyPrefix + serviceName, hashCode);
        }

        private const string KeyPrefix = "(SERVICE)-";
        /// <summary>
        /// Yields service names by removing the prefix from the keys of entries whose config code
        /// starts with it.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return _appConfig.Where(x => x.ConfigCode.StartsWith(KeyPrefix)).Select(keyValuePair => keyValuePair.Key.Replace(KeyPrefix, String.Empty)).GetEnumerator();
        }
    
        /// <summary>
        /// Non-generic form forwards to the generic enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
