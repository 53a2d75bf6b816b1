using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Quabetro.Infrastructure.Events;
using Quabetro.Infrastructure.Localization;
using Microsoft.Practices.Prism.ViewModel;

namespace Quabetro.Infrastructure
{
    public abstract class ViewModel : NotificationObject, IPartImportsSatisfiedNotification
    {
        #region imports

        [Import]
        protected ILogger Logger { get; private set; }

        [Import]
        private IModal _modal;

        [ImportMany]
        private IEnumerable<IResourceDictionary> ResourceDictionaries { get; set; }

        [Import]
        private ITranslationManager _translationManager;

        [Import]
        private AddSystemMessageEvent _addSystemMessageEvent;

        [Import]
        private SetBusyEvent _setBusyEvent;

        [Import]
        private ApplicationInitializedEvent _applicationInitializedEvent;

        [Import]
        private ApplicationExitedEvent _applicationExitedEvent;
        #endregion

        #region fields

        private bool _isBusy;

        private readonly CommandBindingCollection _commandBindings = new CommandBindingCollection();

        #endregion

        /// <summary>
        /// Command bindings handed to the View once it is set
        /// </summary>
        public CommandBindingCollection CommandBindings
        {
            get { return _commandBindings; }
        }

        /// <summary>
        /// Gets or sets View of the ViewModel.
        /// </summary>
        public virtual FrameworkElement View { get; set; }

        /// <summary>
        /// Перевод представления модели 
        /// </summary>
        /// <param name="key">Ключ перевода</param>        
        /// <returns>Строку представления перевода</returns>
        protected string Translate(string key)
        {
            return TranslationManager.TranslateString(key);
        }

        /// <summary>
        /// Should this view model appear in the navigation tree to the left, 
        /// defaults to true
        /// </summary>
        public virtual bool ShouldIncludeInNavigation
        {
            get { return true; }
        }

        protected ITranslationManager TranslationManager { get { return _translationManager; } }

        /// <summary>
        /// Is ViewModel in the Busy State
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                _setBusyEvent.Publish(new BusyEventArgs(View, _isBusy));
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Logs a message and pops up a snackbar
        /// </summary>
        /// <param name="messageSource"></param>
        /// <param name="severity"></param>
        /// <param name="content"></param>
        protected void AddMessage(SystemMessageSource messageSource, Severity severity, params string[] content)
        {
            _addSystemMessageEvent.Publish(new AddSystemMessageEventArgs(messageSource, severity, content));
        }

        /// <summary>
        /// Показать сообщение
        /// </summary>        
        /// <param name="message">Сообщение</param>
        protected void Alert(string message)
        {
            _modal.Alert(message);
        }
        
        /// <summary>
        /// Показать сообщение и сохранить его в лог
        /// </summary>
        /// <param name="exception">Exception</param>
        protected void Alert(Exception exception)
        {
            Alert((exception is BusinessException) ? Translate(((BusinessException)exception).UserMessage) : exception.ToString());
            Logger.TraceError(exception.ToString());
        }

        /// <summary>
        /// Показать элемент управления как диалоговое окно
        /// </summary>
        /// <param name="viewModel">Модель вида.</param>
        /// <param name="afterPrompted">Действие после закрытия диалога. Возвращает свойство <see cref="DialogViewModel.DialogResult"/>.</param>
        /// <seealso cref="View"/>
        /// <seealso cref="DialogResult"/>
        protected void Prompt(DialogViewModel viewModel, System.Action<bool?> afterPrompted )
        {
            _modal.Prompt(viewModel, afterPrompted);
        }

        /// <summary>
        /// Показать диалог подтверждения действия.
        /// </summary>
        /// <param name="message">Текст сообщения.</param>
        /// <param name="title">Заголовок.</param>
        /// <param name="afterPrompted">Действие после закрытия диалога. Возвращает свойство <see cref="DialogViewModel.DialogResult"/>.</param>
        protected void Confirm(string message, string title, System.Action<bool?, object> afterPrompted, object state = null)
        {
            _modal.Confirm(message, title, afterPrompted, state);
        }
        

        #region IPartImportsSatisfiedNotification Members

        public void OnImportsSatisfied()
        {
            _applicationExitedEvent.Subscribe(x => OnApplicationExiting());
            _applicationInitializedEvent.Subscribe(x => OnApplicationInitializing());

            if (View != null)
            {
                ResourceDictionaries.ForEach(x => this.View.Resources.MergedDictionaries.Add(x.ResourceDictionary));
                View.CommandBindings.AddRange(CommandBindings);
                View.DataContext = this;
            }

            OnImportsDone();
        }
        #endregion

        #region protected methods

        protected virtual void OnImportsDone() { }

        protected virtual void OnApplicationInitializing() { }

        protected virtual void OnApplicationExiting() { }

        #endregion
    }
}
