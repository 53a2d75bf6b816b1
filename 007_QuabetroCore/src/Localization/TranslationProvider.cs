/*
 * Names the resource set that holds the texts of the core services (dialog titles, next-up slide
 * texts); the inherited ResxTranslationProvider does the lookup.
 */
namespace Quabetro.Core.Localization
{
    internal sealed class TranslationProvider : Quabetro.Shared.ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            get { return "Quabetro.Core.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.Core.resources.dll"; }
        }
    }
}
