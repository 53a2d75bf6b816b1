/*
 * Points the shared resx translation base at this module's embedded resource stream and its
 * satellite resource assembly.
 */
using System.ComponentModel.Composition;
using Quabetro.Shared;

namespace Quabetro.Intermission.Localization
{
    internal sealed class TranslationProvider : ResxTranslationProvider
    { 
        protected override string ManifestStreamName
        {
            get { return "Quabetro.Intermission.Localization.MyResource"; }
        }

        protected override string ResourceFilename
        {
            get { return "Quabetro.Intermission.resources.dll"; }
        }
    }
}
