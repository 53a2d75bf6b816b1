/*
 * Overrides only two names that the inherited ResxTranslationProvider reads, so this module gets
 * its own resource set and file without adding any logic of its own.
 */
namespace Quabetro.ContentLibrary.Localization
{
    internal sealed class TranslationProvider : Quabetro.Shared.ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            // The string must match the embedded resource's full manifest name, namespace
            // included.
            get { return "Quabetro.ContentLibrary.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.ContentLibrary.resources.dll"; }
        }
    }
}
