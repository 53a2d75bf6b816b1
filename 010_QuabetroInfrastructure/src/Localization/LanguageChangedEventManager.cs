/*
 * Relays an ITranslationManager's LanguageChanged event to IWeakEventListener objects through the
 * WPF weak event pattern, so the source does not keep subscribers alive. AddListener and
 * RemoveListener both go through the one manager instance that CurrentManager creates on first
 * use. WPF calls StartListening and StopListening, which hook the source's event to
 * OnLanguageChanged, and each raise is then passed to DeliverEvent.
 */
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
                var manager = (LanguageChangedEventManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new LanguageChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }

        /// <summary>
        /// WeakEventManager calls this when a source gets its first listener; the cast assumes
        /// every source passed in is an ITranslationManager.
        /// </summary>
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
