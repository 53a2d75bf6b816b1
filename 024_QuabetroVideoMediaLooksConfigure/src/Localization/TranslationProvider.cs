/*
 * Names the resource set that holds the texts of the media settings screens; the inherited
 * ResxTranslationProvider does the lookup.
 */
namespace Quabetro.Video.MediaLooks.Configure.Localization
{
    internal sealed class TranslationProvider : Quabetro.Shared.ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            get { return "Quabetro.Video.MediaLooks.Configure.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.Video.MediaLooks.Configure.resources.dll"; }
        }
    }
}
