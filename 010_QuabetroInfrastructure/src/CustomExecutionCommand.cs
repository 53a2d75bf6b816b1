using System;
using System.ComponentModel.Composition;
using Quabetro.Infrastructure.Events;

namespace Quabetro.Infrastructure
{
	public abstract class CustomExecutionCommand : ICustomExecution, IPartImportsSatisfiedNotification
	{
		#region fields

		[Import]
		ILogger _logger;

		[Import]
		private AddSystemMessageEvent _addSystemMessageEvent;

		#endregion

		/// <summary>
		/// возвращает функцию, которую нужно выполнить при запуске приложения
		/// предполагается, что это обязательно должна быть функция, обертка вокруг метода приложения
		/// </summary>
		public abstract Func<bool> Function { get; }

		/// <summary>
		/// определяет порядок исполнения
		/// </summary>
		/// <remarks>с точки зрения пользователя, чем выше, тем раньше должно быть выполнены функции</remarks>
		public virtual int Order
		{
			get { return int.MaxValue; }
		}

		/// <summary>
		/// возвращает, нужно ли прерывать исполнение приложения при возникновении ошибке при выполнении
		/// </summary>
		public virtual bool StopsAppOnFail
		{
			get { return false; }
		}

		/// <summary>
		/// исключение, которые мог возникнуть при отработке функции
		/// </summary>
		/// <seealso cref="StopsAppOnFail"/>
		/// <seealso cref="Function"/>
		public Exception Exception { get; protected set; }

		/// <summary>
		/// имя задачи, которую выполняет протокольная функция
		/// </summary>
		public virtual string Name
		{
			get { return GetType().Name; }
		}

		public void OnImportsSatisfied()
		{
			OnImportsDone();
		}

		protected ILogger Logger { get { return _logger; } }

		protected virtual void OnImportsDone() { }

		/// <summary>
		/// Raises the system message.
		/// </summary>
		/// <param name="source">
		/// The source.
		/// </param>
		/// <param name="severity">
		/// The severity.
		/// </param>
		/// <param name="contents">
		/// The contents.
		/// </param>
		protected void RaiseSystemMessage(SystemMessageSource source, Severity severity, params string[] contents)
		{
			_addSystemMessageEvent.Publish(new AddSystemMessageEventArgs(source, severity, contents));
		}
	}
}
