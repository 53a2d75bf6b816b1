/*
 * Names the resource set that holds the texts the shell itself shows by key (the alert title);
 * the inherited ResxTranslationProvider does the lookup.
 */
namespace Quabetro.Localization
{
	internal sealed class TranslationProvider : Quabetro.Shared.ResxTranslationProvider
	{
		protected override string ManifestStreamName
		{
			get { return "Quabetro.Localization.MyResource"; }
		}

		protected override string ResourceFilename
		{
			get { return "Quabetro.resources.dll"; }
		}
	}
}
