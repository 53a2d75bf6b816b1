namespace Quabetro.Infrastructure
{
    public interface IConfiguration
    {
        void Add(string key, object value);

        object Get(string key);

        bool TryGetValue(string key, out object value);

        object this[string key] { get; set; }

        bool ContainsKey(string key);

        bool ContainsValue(object value);
    }
}
