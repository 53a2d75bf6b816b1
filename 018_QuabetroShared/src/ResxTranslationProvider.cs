using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using Quabetro.Infrastructure.Localization;

namespace Quabetro.Shared
{
    /// <summary>
    /// Translates keys from a module's resx: the neutral (English) resources embedded in the module's assembly
    /// under <see cref="ManifestStreamName"/>, and the satellite assemblies named <see cref="ResourceFilename"/>
    /// in the culture folders beside it. Every subclass is exported as an <see cref="ITranslationProvider"/>.
    /// </summary>
    [InheritedExport(typeof(ITranslationProvider))]
    public abstract class ResxTranslationProvider : ITranslationProvider
    {
        private ResourceManager _resourceManager;

        /// <summary>
        /// Full name of the embedded resources, without ".resources"
        /// </summary>
        protected abstract string ManifestStreamName { get; }

        /// <summary>
        /// File name of the module's satellite resource assemblies
        /// </summary>
        protected abstract string ResourceFilename { get; }

        public object Translate(string key)
        {
            if (_resourceManager == null)
                _resourceManager = new ResourceManager(ManifestStreamName, GetType().Assembly);

            return _resourceManager.GetObject(key);
        }

        public IEnumerable<CultureInfo> Languages
        {
            get
            {
                var folder = Path.GetDirectoryName(GetType().Assembly.Location);
                return new[] { CultureInfo.GetCultureInfo("en") }.Concat(
                    Directory.GetDirectories(folder)
                             .Where(x => File.Exists(Path.Combine(x, ResourceFilename)))
                             .Select(x => CultureInfo.GetCultureInfo(Path.GetFileName(x))));
            }
        }
    }
}
