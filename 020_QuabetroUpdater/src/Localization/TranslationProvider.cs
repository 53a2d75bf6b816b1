using Quabetro.Shared;

namespace Quabetro.Updater.Localization
{
	/// <summary>
	/// Localization string provider via corresponding .resx file
	/// </summary>
	internal sealed class TranslationProvider : ResxTranslationProvider
	{
		/// <summary>
		/// Must match the embedded resource's full manifest name, or the text lookup finds nothing.
		/// </summary>
		protected override string ManifestStreamName
		{
			get { return "Quabetro.Updater.Localization.MyResource"; }
		}

		protected override string ResourceFilename
		{
			// File name of the bundled resource assembly holding the translated text.
			get { return "Quabetro.Updater.resources.dll"; }
		}
	}
}
