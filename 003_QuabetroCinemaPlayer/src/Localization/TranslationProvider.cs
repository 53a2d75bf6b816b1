/*
 * Overrides only two names that the inherited ResxTranslationProvider reads, so this module gets
 * its own resource set and file without adding any logic of its own.
 */
namespace Quabetro.CinemaPlayer.Localization
{
   internal sealed class TranslationProvider : Quabetro.Shared.ResxTranslationProvider
   {
      protected override string ManifestStreamName
      {
         get { return "Quabetro.CinemaPlayer.Localization.MyResource"; }
      }

      protected override string ResourceFilename
      {
         get { return "Quabetro.CinemaPlayer.resources.dll"; }
      }
   }
}
