/*
 * Supplies the resource manifest name and the resources DLL filename that the shared
 * ResxTranslationProvider base needs to load this downloader's translated strings.
 */
using Quabetro.Shared;

namespace Quabetro.VersionDownloader.Localization
{
    internal sealed class TranslationProvider : ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            get { return "Quabetro.VersionDownloader.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.VersionDownloader.resources.dll"; }
        }
    }
}
