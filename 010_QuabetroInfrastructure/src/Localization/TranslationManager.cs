/*
 * Acts as the exported ITranslationManager that passes key lookups to every imported translation
 * provider. MEF injects the logger and the provider set. Translate asks the providers in sequence
 * and returns the first non-null value, falling back to a marked key with a logged warning or
 * error. CurrentLanguage reads and writes the calling thread's UI culture and raises
 * LanguageChanged only on a real change, which TranslationData instances listen for. Languages
 * merges the providers' cultures once and keeps that list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Quabetro.Infrastructure.Localization
{
    /// <summary>
    /// Single entry point for localization formats and strings
    /// for a given language. This class doesn't actually know how
    /// to localize the given keys but it relies on one or more
    /// TranslationProvider instances doing the actual work
    /// </summary>
    [Export(typeof(ITranslationManager))]
    internal sealed class TranslationManager : ITranslationManager
    {
        [Import]private ILogger _logger;
        [ImportMany(AllowRecomposition = true)]private IEnumerable<ITranslationProvider> _translationProviders;
        private List<CultureInfo> _cultures; 
         
        private TranslationManager()
        {
            
        }

        #region ITranslationManager Members

        public event EventHandler LanguageChanged;

        public CultureInfo CurrentLanguage
        {
            get 
            { 
                return Thread.CurrentThread.CurrentUICulture; 
            }
            set
            {
                // Setting the same culture again returns early, so LanguageChanged is not raised.
                if (value == Thread.CurrentThread.CurrentUICulture)
                    return;
                // Only the current thread's UI culture changes; other threads keep theirs.
                Thread.CurrentThread.CurrentUICulture = value;
                OnLanguageChanged();
            }
        }

        public IEnumerable<CultureInfo> Languages
        {
            get
            {
                // The list is built on the first access and reused on later reads.
                if (_cultures == null)
                {
                    _cultures = new List<CultureInfo>();
                    // The Where filter runs lazily while items are being added, so each culture is
                    // checked against those already collected. If two providers both offer
                    // "fr-FR", only the first provider's instance is kept.
                    foreach (CultureInfo cultureInfo in _translationProviders.SelectMany(translationProvider => 
                        translationProvider.Languages.Where(cultureInfo => !_cultures.Exists(x=>x.Name == cultureInfo.Name))))        
                    {
                        _cultures.Add(cultureInfo);
                    }
                }

                return _cultures;
            }
        }

        public object Translate(string key)
        {
            try
            {
                // Provider order decides precedence: the first provider that returns a non-null
                // value wins.
                foreach(ITranslationProvider translationProvider in _translationProviders)
                {
                    object val = translationProvider.Translate(key);
                    if (val != null)
                        return val;
                }

                _logger.TraceWarning("could not localize " + key + " for language " + CurrentLanguage.TwoLetterISOLanguageName);
                // For a key "Save" that no provider matches, the caller gets "!Save!", which makes
                // untranslated text visible on screen.
                return string.Format("!{0}!", key);
            }
            catch (Exception ex)
            {
                _logger.TraceError("Error calling Translate({0}) for Language {1} >>>> {2}", key, CurrentLanguage.TwoLetterISOLanguageName, ex);
                // Any exception from a provider yields the same marker instead of propagating to
                // the caller.
                return string.Format("!{0}!", key);
            }
        }

        /// <summary>
        /// The cast requires the found value to be a string; the marker fallback is always a
        /// string.
        /// </summary>
        public string TranslateString(string key) { return (string)Translate(key); }  

        #endregion

        private void OnLanguageChanged()
        {
            if (LanguageChanged != null)
                LanguageChanged(this, EventArgs.Empty);
        }
    }
}
