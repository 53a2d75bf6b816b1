/*
 * Main window, exported both as itself and as IModal. After MEF fills its imports,
 * OnImportsSatisfied runs the startup services and subscribes to application events:
 * ApplicationInitializedEvent shows the window with the main navigation, and the navigation items
 * that modules announce become the top menu. Alerts, prompts and confirmations pass through one
 * queue, so only one modal popup is open at a time, with the window disabled beneath it. A
 * window-message hook turns volume arrivals and removals into DriveNotificationEvent. Before the
 * window closes, every shutdown prompt that wants to warn is shown to the user.
 */
namespace Quabetro
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Composition;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Interop;
	using System.Windows.Media.Imaging;

	using Quabetro.Infrastructure;
	using Quabetro.Infrastructure.Events;
	using Quabetro.Infrastructure.Localization;
	using Quabetro.Shared;

	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.Events;
	using Microsoft.Practices.Prism.Regions;
	using Microsoft.Practices.ServiceLocation;

	using DeviceEvent = Quabetro.Infrastructure.Events.DeviceEvent;
	using Utility = Quabetro.Shared.Utility;

	[Export]
	[Export(typeof(IModal))]
	public partial class Shell : Window, IPartImportsSatisfiedNotification, IModal
	{
		[Import]
		private ITranslationManager _translationManager;

		[Import]
		private DriveNotificationEvent _driveNotificationEvent;

		[Import]
		private IRegionManager _regionManager;

		[Import]
		private ApplicationInitializedEvent _applicationInitializedEvent;

		[Import]
		private ILogger _logger;

		[Import]
		private MainNavigation _mainNavigation;

		[Import]
		private MainNavigationViewChanged _mainNavigationViewChanged;

		[Import]
		private IServiceExecuter _serviceExecuter;

		[Import]
		private RequestShutdownEvent _requestShutdownEvent;

		[Import]
		private InjectMainNavigationItemEventDone _injectMainNavigationItemEventDone;

		[Import]
		private ApplicationExitedEvent _applicationExitedEvent;

		[Import]
		private AppConfigValueChangedEvent _appConfigValueChangedEvent;

		[Import]
		private IPopupFactory _popupFactory;

		/// <summary>
		/// Every export of IRequestShutdownPrompt; WindowClosing asks the ones whose
		/// ShouldNotifyShutdown is true before it lets the window close.
		/// </summary>
		[ImportMany(typeof(IRequestShutdownPrompt))]
		public IEnumerable<IRequestShutdownPrompt> RequestShutdownObjects { get; private set; }

		/// <summary>
		/// Popups waiting their turn; _currentPopup is the one on screen, or null when none is
		/// showing.
		/// </summary>
		private readonly Queue<IPopup> _popupQueue = new Queue<IPopup>();

		private IPopup _currentPopup;

		public Shell()
		{
			this.InitializeComponent();
			DispatcherHelper.Initialize();

			// In client mode the header shows a different logo.
			if (Shared.Utility.GetApplicationMode() == ApplicationMode.Client)
			{
				this.logoHeader.Source = new BitmapImage(new Uri("pack://application:,,,/Quabetro;component/Resources/onboardlogo.png"));
			}
		}

		public void OnImportsSatisfied()
		{
			_serviceExecuter.ExecuteStartup();
			// All of these handlers run on the publisher's thread, so a publisher off the UI
			// thread calls them there.
			_applicationInitializedEvent.Subscribe(this.AppLoaded, ThreadOption.PublisherThread);
			_mainNavigationViewChanged.Subscribe(this.MainNavigationViewChanged, ThreadOption.PublisherThread);
			_requestShutdownEvent.Subscribe(this.Shutdown, ThreadOption.PublisherThread);
			_injectMainNavigationItemEventDone.Subscribe(this.OnMainNavDoneLoading, ThreadOption.PublisherThread);
			// Keeps the alias text in step with the configuration value stored under
			// "QuabetroAliasKey"; other keys are ignored.
			_appConfigValueChangedEvent.Subscribe((AppConfigValueChangedEvent.AppConfigData x) =>
				{
					if (x.Key == "QuabetroAliasKey")
					{
						this.txtQuabetroAlias.Text = x.Value;
					}
				}, ThreadOption.PublisherThread);
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			var source = PresentationSource.FromVisual(this) as HwndSource;

			// Without an HwndSource no hook is added, and drive changes are never published.
			if (source != null)
			{
				source.AddHook(this.HwndSourceHook);
				return;
			}

			_logger.TraceWarning("we could not wire up for windows messages");
		}

		private void OnMainNavDoneLoading(NavigationItemArgs obj)
		{
			if (Infrastructure.Utility.IsNullOrEmpty(obj.Items))
			{
				return;
			}

			// Items are taken in Index order, and those with no Parent become top-level entries.
			// For example, A (Index 2, Me 1, no parent) and B (Index 1, Parent 1) give one entry,
			// A, whose submenu lists A first and then B.
			var orderedItems = obj.Items.OrderBy(x => x.Index);
			foreach (var args in orderedItems.Where(x => !x.Parent.HasValue))
			{
				var menuItem = new MenuItem();
				var binding = new Binding("Value") { Source = new TranslationData(args.Name) };
				menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, binding);
				this.rootMenu.Items.Add(menuItem);
				
				var root = args;

				// Because Parent must be non-null, a root's children are exactly the items whose
				// Parent equals root.Me.
				var items = orderedItems.Where(
					x =>
					{
						return x.Parent != null && (x.Parent.HasValue == false || x.Parent == root.Me);
					}).ToArray();

				if (items.None())
				{
					// no children, need subview
					// just create a selector that changes to the view
					var command = new DelegateCommand(
						() =>
						{
							// A root without children clears the sub navigation region before it
							// shows its own view.
							this._regionManager.GetRegion("SubNavigationRegion").ShowInRegion(null);
							this._regionManager.GetRegion("MainNavigationRegion").ShowInRegion(root.UiElement, root.Name);
						});

					menuItem.Command = command;
				}
				else
				{
					// children, we need to create submenu
					var submenu = new SubNaviagationMenu();
					var command = new DelegateCommand(() => this._regionManager.GetRegion("MainNavigationRegion").ShowInRegion(root.UiElement, root.Name));
					// The root itself is the submenu's first entry, so its own view stays
					// reachable from the submenu.
					submenu.Items.Add(new NavigationItem(root.Name, command, root.ImageUri, root.Me, root.Index));
					foreach (var child in items)
					{
						// Each command captures its own item, so clicking a child shows that
						// child's view.
						var childItem = child;
						command = new DelegateCommand(
							() => { this._regionManager.GetRegion("MainNavigationRegion").ShowInRegion(childItem.UiElement, childItem.Name); });
						submenu.Items.Add(new NavigationItem(childItem.Name, command, childItem.ImageUri, childItem.Me, childItem.Index));
					}

					command = new DelegateCommand(
						() =>
						{
							this._regionManager.GetRegion("SubNavigationRegion").ShowInRegion(submenu);
							this._regionManager.GetRegion("MainNavigationRegion").ShowInRegion(root.UiElement, root.Name);
						});

					menuItem.Command = command;
				}
			}
		}

		private void MainNavigationViewChanged(MainNavigationViewChangedArgs args)
		{
			// The back button and the top menu are hidden only while the main navigation view
			// itself is shown.
			this.btnGoBack.Visibility = args.View == this._mainNavigation ? Visibility.Hidden : Visibility.Visible;
			this.rootMenu.Visibility = this.btnGoBack.Visibility;
			this.viewTitle.Text = string.IsNullOrEmpty(args.Title)
				                      ? string.Empty
				                      : this._translationManager.TranslateString(args.Title);
		}

		private void AppLoaded(object obj)
		{
			// Runs on the event that Bootstrapper.InitializeModules publishes; MainWindow is this
			// Shell, set in InitializeShell.
			Application.Current.MainWindow.Show();
			((SingleActiveRegion)this._regionManager.Regions["MainNavigationRegion"]).ShowInRegion(this._mainNavigation);
			this.txtBuildNumber.Text = Utility.GetVersion().ToString();
		}

		private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			var screenSize = Shared.Utility.PrimaryDisplay();

			// The window's top-left corner is placed at the primary display's top-left corner.
			this.Left = screenSize.Left;
			this.Top = screenSize.Top;
		}

		private void WindowClosing(object sender, CancelEventArgs e)
		{
			var requestClose = RequestShutdownObjects.Where(x => x.ShouldNotifyShutdown);

			if (!requestClose.IsNullOrEmpty())
			{
				var view = ServiceLocator.Current.GetInstance<CloseWindowPrompt>();
				view.Owner = this;
				view.WindowStartupLocation = WindowStartupLocation.CenterOwner;

				var messages = requestClose.Select(x => x.LocalizedWarningMessage);

				view.SetMessages(messages);

				// An open modal popup is closed and the window re-enabled so the close prompt can
				// be used; if the close is cancelled, the popup is reopened and the window
				// disabled again.
				var modal = _currentPopup != null;

				if (modal)
				{
					this.modalPopup.IsOpen = false;
					this.IsEnabled = true;
				}

				// Any result other than true, including dismissing the dialog, cancels the
				// window's closing.
				e.Cancel = view.ShowDialog() != true;

				if (e.Cancel)
				{
					if (modal)
					{
						this.modalPopup.IsOpen = true;
						this.IsEnabled = false;
					}

					return;
				}
			}

			this._logger.TraceInformation("Shell WindowClosing()");

			// Reached only when no prompt cancelled the close: listeners hear of the exit before
			// the shutdown services run.
			this._applicationExitedEvent.Publish(this);

			this._serviceExecuter.ExecuteShutdown();
		}

		private void Shutdown(object obj)
		{
			this._logger.TraceWarning("Request to shutdown from {0}", obj);
			// Close goes through WindowClosing, so shutdown prompts can still refuse the request.
			this.Close();
		}
		private IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
		{
			// listen for drive mount/unmount
			if (msg == DeviceVolumeMonitor.WM_DEVICECHANGE)
			{
				// Only volume arrivals and completed removals are handled. lparam is first read as
				// the common header, and read again as the volume record only when that header
				// marks a volume; the record's unit mask gives the drive path.
				var @event = (DeviceVolumeMonitor.DeviceEvent)wparam.ToInt32();

				if (@event == DeviceVolumeMonitor.DeviceEvent.Arrival || @event == DeviceVolumeMonitor.DeviceEvent.RemoveComplete)
				{
					var header = (DeviceVolumeMonitor.BroadcastHeader)Marshal.PtrToStructure(lparam, typeof(DeviceVolumeMonitor.BroadcastHeader));

					if (header.Type == DeviceVolumeMonitor.DeviceType.Volume)
					{
						var volume = (DeviceVolumeMonitor.Volume)Marshal.PtrToStructure(lparam, typeof(DeviceVolumeMonitor.Volume));
						var letter = DeviceVolumeMonitor.MaskToLogicalPaths(volume.Mask);
						var driveEvent = @event == DeviceVolumeMonitor.DeviceEvent.Arrival ? DeviceEvent.Inserted : DeviceEvent.Removed;

						this._driveNotificationEvent.Publish(new DriveNotificationEventArgs(letter, driveEvent));
					}
				}
			}

			// handled is left untouched and zero is returned, so WPF still processes every
			// message.
			return IntPtr.Zero;
		}


		public void Alert(string message)
		{
			// Alerts get a translated standard title, while Confirm passes its title through
			// untranslated.
			this.ShowPopup(this._popupFactory.CreateAlert(this._translationManager.TranslateString("AlertTitleKey"), message));
		}

		public void Prompt(DialogViewModel viewModel, Action<bool?> afterPrompted = null)
		{
			// A dialog's view is bound in the base constructor, before the dialog's own constructor
			// has set its commands and bindings: bind it again now that the view model is complete
			// (only a view bound to its dialog; one such as the preview player binds itself).
			if (viewModel.View.DataContext == viewModel)
			{
				viewModel.View.DataContext = null;
				viewModel.View.DataContext = viewModel;
			}
			// The dialog's command bindings are copied to its view, skipping any that are already
			// there, so showing the same dialog again does not add them twice.
			foreach (System.Windows.Input.CommandBinding binding in viewModel.CommandBindings)
			{
				if (!viewModel.View.CommandBindings.Contains(binding)) viewModel.View.CommandBindings.Add(binding);
			}
			this.ShowPopup(this._popupFactory.CreateCustom(this._translationManager.TranslateString(viewModel.TitleKey), viewModel.View, viewModel, afterPrompted));
		}

		public void Confirm(string message, string title, Action<bool?, object> afterPrompted, object state = null)
		{
			this.ShowPopup(this._popupFactory.CreateConfirm(title, message, afterPrompted, state));
		}

		public void RaiseClose()
		{
			// Only valid while a popup is showing; _currentPopup is null otherwise.
			this._currentPopup.RaiseClose();
		}

		private void ShowPopup(IPopup popup)
		{
			// Callers on any thread go through DispatcherHelper.CheckBeginInvokeOnUI before the
			// queue is touched.
			Infrastructure.DispatcherHelper.CheckBeginInvokeOnUI(
				() =>
					{
						this._popupQueue.Enqueue(popup);
						this.ShowPopup();
					});
		}

		private void ShowPopup()
		{
			// While a popup is showing, or when the queue is empty, nothing changes; a new popup
			// waits for PopupClosed. For example, with three alerts in a row the first shows, two
			// wait, and each close brings up the next.
			if (this._currentPopup != null || !this._popupQueue.Any())
			{
				return;
			}

			this._currentPopup = this._popupQueue.Dequeue();

			var current = this._currentPopup;

			current.ClosedDown += this.PopupClosed;

			this.modalPopup.Child = current.View;

			this.modalPopup.IsOpen = true;

			this.IsEnabled = false;
		}

		private void PopupClosed(object sender, EventArgs eventArgs)
		{
			this.modalPopup.Child = null;

			this.modalPopup.IsOpen = false;

			this.IsEnabled = true;

			// The handler is detached before the callback runs. A popup that the callback requests
			// cannot open while _currentPopup is still set; the final ShowPopup call then shows
			// the next queued one.
			this._currentPopup.ClosedDown -= this.PopupClosed;

			if (this._currentPopup.Callback != null)
			{
				this._currentPopup.Callback();
			}

			this._currentPopup = null;

			this.ShowPopup();
		}
	}
}
