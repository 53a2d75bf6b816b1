/*
 * Decides whether a module should load by matching its file name exactly against the VideoOutput
 * config value, which is read once at construction.
 */
using System.ComponentModel.Composition;

namespace Quabetro.Player
{
    internal sealed class FilterDirectoryModules
    {
        private readonly string _videoFile;
        public FilterDirectoryModules()
        {
            _videoFile = Shared.Utility.GetConfigValue("VideoOutput");
        }
        public bool ShouldLoadModule(string fileName)
        {
            return _videoFile == fileName;
        }
    }
}
//EOF
