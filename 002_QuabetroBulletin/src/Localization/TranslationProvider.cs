namespace Quabetro.Bulletin.Localization
{
    using Shared;

    /// <summary>
    /// Translation Provider
    /// </summary>
    internal sealed class TranslationProvider : ResxTranslationProvider
    {
        /// <summary>Gets the name of the manifest stream.</summary>
        /// <value>The name of the manifest stream.</value>
        protected override string ManifestStreamName => "Quabetro.Bulletin.Localization.MyResource";

        /// <summary>Gets the name of the resource file.</summary>
        /// <value>The name of the manifest stream.</value>
        protected override string ResourceFilename => "Quabetro.Bulletin.resources.dll";
    }
}
