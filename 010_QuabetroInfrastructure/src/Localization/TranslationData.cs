/*
 * Wraps one translation key as a bindable value that re-reads its text whenever the language
 * changes. The constructor fetches the shared ITranslationManager from the service locator and
 * registers this instance with LanguageChangedEventManager. The manager's LanguageChanged event
 * then reaches ReceiveWeakEvent, which raises PropertyChanged for Value so bound targets call
 * Translate again. Dispose unregisters the listener.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro.Infrastructure.Localization
{
    /// <summary>
    /// Encapsulate every language change into a separate data.
    /// When the language change the UI objects referening that
    /// data will be notfied via PropertyChanged Event since
    /// they are binded to Value property of this class
    /// </summary>
    public class TranslationData : IWeakEventListener, INotifyPropertyChanged, IDisposable
    {
        private readonly ITranslationManager _translationManager;
        private readonly string _key;

        public TranslationData(string key)
        {
            _key = key;
            try
            {
                // If no manager can be resolved, the exception is caught and the object is left
                // with no manager and no listener; Value is then null.
                _translationManager =ServiceLocator.Current.GetInstance<ITranslationManager>();
                LanguageChangedEventManager.AddListener(_translationManager, this);
            }
            catch 
            {
                // LanguageManger is not defined Yet!
            }
        }

        ~TranslationData()
        {
            Dispose(false);
        }

        public object Value
        {
            // Translation runs on every read instead of being cached, so a read after a language
            // change yields the new text.
            get { return _translationManager?.Translate(_key); }
        }

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // It is no different storing event handler instance (which is expected to be LanguageChangedEventManager)
            // so we don't care provided we received LanguageChangedEventManager 
            if (managerType == typeof(LanguageChangedEventManager))
            {
                // Raising PropertyChanged with the name "Value" makes bindings call the getter
                // again.
                OnLanguageChanged();
                // Returning true tells the weak event manager the event was handled; any other
                // manager type gets false.
                return true;
            }

            return false;
        }

        private void OnLanguageChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    
        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose call removes the listener; the finalizer passes false and
            // does nothing here.
            if (disposing)
                LanguageChangedEventManager.RemoveListener(_translationManager, this);
        }

        public void Dispose()
        {
            Dispose(true);
            // The listener is already removed at this point, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
