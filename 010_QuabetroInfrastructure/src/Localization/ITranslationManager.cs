using System;
using System.Collections.Generic;
using System.Globalization;

namespace Quabetro.Infrastructure.Localization
{
    public interface ITranslationManager
    {
        event EventHandler LanguageChanged;

        CultureInfo CurrentLanguage { get; set; }

        IEnumerable<CultureInfo> Languages { get; }

        object Translate(string key);

        string TranslateString(string key);
    }
}
