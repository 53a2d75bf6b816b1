using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace Quabetro.Infrastructure.Events
{
    /// <summary>
    /// Published when a value of the application configuration stored in the database changes
    /// </summary>
    [Export]
    public class AppConfigValueChangedEvent : CompositePresentationEvent<AppConfigValueChangedEvent.AppConfigData>
    {
        public class AppConfigData
        {
            public AppConfigData(string key, string value)
            {
                Key = key;
                Value = value;
            }

            public string Key { get; private set; }

            public string Value { get; private set; }
        }
    }
}
