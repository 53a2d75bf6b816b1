using System.Collections.Generic;
using System.Globalization;

namespace Quabetro.Infrastructure.Localization
{
    public interface ITranslationProvider
    {
        /// <summary>
        /// The translation of the key in the current language, or null when the provider has none
        /// </summary>
        object Translate(string key);

        IEnumerable<CultureInfo> Languages { get; }
    }
}
