using System.Collections.Generic;

namespace Quabetro.Infrastructure
{
    public interface IPersistentStorage
    {
        void Delete();

        IEnumerable<string> GetFiles();

        byte[] GetFileContents(string relativeFileName);
    }
}
