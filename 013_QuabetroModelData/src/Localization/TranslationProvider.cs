/*
 * Names the resource set that holds the texts 013 shows by key (validation, time-change and
 * schedule-conflict messages); the inherited ResxTranslationProvider does the lookup.
 */
namespace Quabetro.Model.Data.Localization
{
    internal sealed class TranslationProvider : Quabetro.Shared.ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            get { return "Quabetro.Model.Data.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.Model.Data.resources.dll"; }
        }
    }
}
