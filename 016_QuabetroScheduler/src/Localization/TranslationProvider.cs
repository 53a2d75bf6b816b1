using Quabetro.Shared;

namespace Quabetro.Scheduler.Localization
{
    /// <summary>
    /// Points the shared resx lookup at the scheduler's embedded resources and satellite assembly.
    /// </summary>
    internal sealed class TranslationProvider : ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            get { return "Quabetro.Scheduler.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.Scheduler.resources.dll"; }
        }
    }
}
