/*
 * Shows a boolean as the Yes or No of the current language, as the content list's "custom" column
 * does.
 */
namespace Quabetro.ContentLibrary
{
    using Quabetro.Infrastructure.Localization;

    using Microsoft.Practices.ServiceLocation;

    internal static class BooleanExtensions
    {
        public static string GetLocalizedBoolean(this bool value)
        {
            return ServiceLocator.Current.GetInstance<ITranslationManager>().TranslateString(value ? "Yes" : "No");
        }
    }
}
