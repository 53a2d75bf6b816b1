using Quabetro.Shared;

namespace Quabetro.TimeChange.Localization
{
    /// <summary>
    /// Text of the time-change screen, and of its validator in Quabetro.TimeChange.Contracts.
    /// </summary>
    internal sealed class TranslationProvider : ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            get { return "Quabetro.TimeChange.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.TimeChange.resources.dll"; }
        }
    }
}
