using System;
using System.Globalization;

namespace Quabetro.Infrastructure.Localization
{
    public interface ITranslationManager
    {
        event EventHandler LanguageChanged;

        CultureInfo CurrentLanguage { get; set; }

        object Translate(string key);

        string TranslateString(string key);
    }
}
