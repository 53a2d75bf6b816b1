using System;
using System.Collections.Generic;

namespace Quabetro.Infrastructure
{
    public interface IPersistentStorage
    {
        void Add(string absoluteFileSourceLocation, string relativeDestinationFileName);

        void Add(byte[] sourceFileBytes, string relativeDestinationFileName);

        void Delete(string relativeFileName);

        void Delete();

        IEnumerable<string> Delete(Func<string, bool> predicate);

        IEnumerable<string> GetFiles();

        IEnumerable<string> GetFiles(Func<string, bool> predicate);

        bool FileExists(string relativeDestinationFileName);

        bool FileExists(Func<string, bool> predicate);

        byte[] GetFileContents(string relativeFileName);
    }
}
