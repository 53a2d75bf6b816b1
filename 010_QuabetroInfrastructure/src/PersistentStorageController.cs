/*
 * Keeps files in isolated storage scoped to the current user and assembly. The store is opened
 * once in the constructor and shared by every method. Writes and single deletes log first; if an
 * exception occurs, they log it and rethrow it, so callers still see the failure. Lookups list the
 * store's file names and match them either by exact name or by a caller's predicate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace Quabetro.Infrastructure
{
    [Export(typeof(IPersistentStorage))]
    internal class PersistentStorageController : IPersistentStorage
    {
        private readonly ILogger _logger;
        private readonly IsolatedStorageFile _store;

        [ImportingConstructor]
        public PersistentStorageController(ILogger logger)
        {
            _logger = logger;
            // Combining the User and Assembly scopes gives each user a store tied to this
            // assembly.
            _store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
        }

        public void Add(string absoluteFileSourceLocation, string relativeDestinationFileName)
        {
            _logger.TraceInformation("Adding to store {0} to {1}", absoluteFileSourceLocation, relativeDestinationFileName);
            try
            {
                // Reads the whole source file into memory, then reuses the byte overload, so the
                // write path and its error logging are shared.
                Add(File.ReadAllBytes(absoluteFileSourceLocation), relativeDestinationFileName);
            }
            catch (Exception e)
            {
                _logger.TraceError("Error adding relative file {0} to isolated storage : {1}", relativeDestinationFileName, e);
                throw;
            }
        }

        public void Add(byte[] sourceFileBytes, string relativeDestinationFileName)
        {
            _logger.TraceInformation("Adding bytes for {0} to isolated storage", relativeDestinationFileName);
            try
            {
                // FileMode.Create replaces an existing file of the same name. Disposing the writer
                // closes the storage stream.
                using (
                    var bw = new BinaryWriter(new IsolatedStorageFileStream(relativeDestinationFileName, FileMode.Create,
                                                                            FileAccess.Write, _store)))
                {
                    bw.Write(sourceFileBytes);
                }
            }
            catch (Exception e)
            {
                _logger.TraceError("Error adding bytes to isolated storage : {1}", relativeDestinationFileName, e);
                throw;
            }
        }

        public void Delete(string relativeFileName)
        {
            _logger.TraceInformation("Deleting from store {0}", relativeFileName);
            try
            {
                _store.DeleteFile(relativeFileName);
            }
            catch (Exception e)
            {
                _logger.TraceError("Error deleting {0} : {1}", relativeFileName, e);
                throw;
            }
        }

        public void Delete()
        {
            // Going through Delete(string) means each removal is logged the same way as a single
            // delete.
            _store.GetFileNames().ForEach(Delete);
        }

        public IEnumerable<string> Delete(Func<string, bool> predicate)
        {
            // The files go at the call, whether or not the caller reads the names.
            var deleted = _store.GetFileNames().Where(predicate).ToList();
            foreach (string relativeUri in deleted)
            {
                _store.DeleteFile(relativeUri);
            }
            return deleted;
        }

        public IEnumerable<string> GetFiles()
        {
            return _store.GetFileNames();
        }
        public IEnumerable<string> GetFiles(Func<string, bool> predicate)
        {
            // Where is deferred, so the predicate runs only when the caller enumerates the result.
            return _store.GetFileNames().Where(predicate);
        }
        //Not sure we need to add another abstraction to check if a file exists. 
        //We don't need abstraction of the concrete IsolatedStorageFile type.
        public bool FileExists(string relativeDestinationFileName)
        {
            // String == is ordinal and case-sensitive, so "A.png" does not match "a.png".
            return GetFiles().Any(x => x == relativeDestinationFileName);
        }

        public bool FileExists(Func<string, bool> predicate)
        {
            return GetFiles().Any(predicate);
        }

        // This is use to return image to build images on the fly to be cached to the store
        public byte[] GetFileContents(string relativeFileName)
        {
            // For a missing file, this returns null, but throws FileNotFoundException while a
            // debugger is attached.
            if (!FileExists(relativeFileName))
            {
                _logger.TraceWarning("Relative file name not found in isolatedstorage: {0}", relativeFileName);
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    throw new FileNotFoundException(relativeFileName);
                }
                return null;
            }
            byte[] contents;
            // Only the reader's BaseStream is read; disposing the reader closes that stream.
            using (var isf = new StreamReader(new IsolatedStorageFileStream(relativeFileName, FileMode.Open, FileAccess.Read,
                                                                            _store)))
            {
                contents = Utility.ReadFully(isf.BaseStream);
            }
            return contents;
        }
    }
}
