using System.Windows;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// A styles dictionary that views merge into their resources
    /// </summary>
    public interface IResourceDictionary
    {
        ResourceDictionary ResourceDictionary { get; }
    }
}
