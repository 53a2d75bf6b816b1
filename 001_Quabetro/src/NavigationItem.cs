/*
 * Builds a navigation entry whose Title comes from the translation service found through the
 * service locator; the constructor translates once, then re-translates on every language change
 * and raises PropertyChanged for Title.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Quabetro.Infrastructure.Localization;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro
{
    public class NavigationItem : INotifyPropertyChanged
    {
        private readonly string _titleKey;
        private readonly Uri _uri;
        private readonly Guid _me;
        private readonly int _index;

        private string _localized;

        public event PropertyChangedEventHandler PropertyChanged;

        public NavigationItem(string titleKey, ICommand command, string uri, Guid me, int index)
        {
            _titleKey = titleKey;

            // A null uri leaves ImagePath null; any other string must parse as an absolute URI, or
            // the Uri constructor throws.
            if (uri != null)
            {
                _uri = new Uri(uri);
            }

            ShowViewCommand = command;

            _me = me;
            _index = index;

            var translationManager = ServiceLocator.Current.GetInstance<ITranslationManager>();
            translationManager.LanguageChanged += (x, y) => Localize(translationManager);

            // The handler only fires on later changes, so this call fills Title now, before any
            // listener exists.
            Localize(translationManager);
        }

        public int Index { get { return _index; } }

        public Guid Me { get { return _me; } }

        public ICommand ShowViewCommand { get; set; }

        public string Title { get { return _localized; } }

        public Uri ImagePath { get { return _uri; } }

        internal void Localize(ITranslationManager translation)
        {
            _localized = (string)translation.Translate(_titleKey);
            // Skips the raise when nothing is subscribed, as in the constructor's first call.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Title"));
        }
    }
}
