namespace Quabetro.Infrastructure
{
    public interface IConfiguration
    {
        object this[string key] { get; }

        bool ContainsKey(string key);
    }
}
