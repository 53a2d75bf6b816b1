/*
 * Exported through MEF as the IConfiguration part, it keeps settings in one dictionary that the
 * constructor seeds with every appSettings entry. Later values can be added or overwritten at run
 * time.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;

namespace Quabetro.Infrastructure
{
    [Export(typeof(IConfiguration))]
    public class Configuration : IConfiguration
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Configuration()
        {
            ConfigurationManager.AppSettings.AllKeys.ForEach(x => Add(x, ConfigurationManager.AppSettings[x]));
        }

        public void Add(string key, object value)
        {
            // Throws if the key already exists, including any key loaded from appSettings; use the
            // indexer setter to overwrite instead.
            _values.Add(key, value);
        }

        public object Get(string key)
        {
            // A missing key throws KeyNotFoundException; TryGetValue is the lookup that does not
            // throw.
            return _values[key];
        }

        public bool TryGetValue(string key, out object value)
        {
            return _values.TryGetValue(key, out value);
        }

        public object this[string key]
        {
            get
            {
                return _values[key];
            }
            set
            {
                _values[key] = value;
            }
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public bool ContainsValue(object value)
        {
            return _values.ContainsValue(value);
        }
    }
}
