/*
 * Base for value converters that need translated text; each call looks up the ITranslationManager
 * through the service locator.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Quabetro.Infrastructure;
using Quabetro.Infrastructure.Localization;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro.Shared
{
    public abstract class LocalizableConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        protected string TranslateString(string key)
        {
            return (string) Translate(key);
        }

        protected object Translate(string key)
        {
            // In the designer no lookup is made and null is returned, so derived converters must
            // handle a null result.
            return !Utility.InDesignMode ? ServiceLocator.Current.GetInstance<ITranslationManager>().Translate(key) : null;
        }
    }
}
