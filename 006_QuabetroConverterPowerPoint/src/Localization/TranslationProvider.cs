/*
 * Gives the base resx translation provider this module's embedded resource stream name and the
 * file name of its resource assembly.
 */
using Quabetro.Shared;

namespace Quabetro.Converter.PowerPoint.Localization
{
    internal sealed class TranslationProvider : ResxTranslationProvider
    {
        protected override string ManifestStreamName
        {
            get { return "Quabetro.Converter.PowerPoint.Localization.MyResource"; }
        }
        protected override string ResourceFilename
        {
            get { return "Quabetro.Converter.PowerPoint.resources.dll"; }
        }
    }
}
