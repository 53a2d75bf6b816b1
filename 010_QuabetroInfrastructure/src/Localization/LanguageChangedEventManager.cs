using System;
using System.Windows;

namespace Quabetro.Infrastructure.Localization
{
    internal class LanguageChangedEventManager : WeakEventManager
    {
        public static void AddListener(ITranslationManager source, IWeakEventListener listener)
        {
            LanguageChangedEventManager.CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(ITranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }

        static LanguageChangedEventManager CurrentManager
        {
            get
            {
                var managerType = typeof(LanguageChangedEventManager);
                var m = (LanguageChangedEventManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (m == null)
                {
                    m = new LanguageChangedEventManager();
                    SetCurrentManager(managerType, m);
                }

                return m;
            }
        }

        protected override void StartListening(object source)
        {
            ((ITranslationManager)source).LanguageChanged += OnLanguageChanged;
        }

        protected override void StopListening(object source)
        {
            ((ITranslationManager)source).LanguageChanged -= OnLanguageChanged;
        }
    }
}
