using System;
using System.IO;

namespace Quabetro.Tests
{
    public static class ConfiguredDomain
    {
        /// <summary>
        /// Runs the callback in an AppDomain of its own whose config file holds the one setting (as a
        /// program has its own), and returns what the callback left in that domain's data under the name.
        /// </summary>
        public static object Run(string key, string value, CrossAppDomainDelegate callback, string name)
        {
            var configFile = Path.GetTempFileName();
            File.WriteAllText(configFile, "<configuration><appSettings><add key=\"" + key + "\" value=\"" + value + "\" /></appSettings></configuration>");
            var domain = AppDomain.CreateDomain(key, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile });
            try
            {
                domain.DoCallBack(callback);
                return domain.GetData(name);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(configFile);
            }
        }
    }
}
