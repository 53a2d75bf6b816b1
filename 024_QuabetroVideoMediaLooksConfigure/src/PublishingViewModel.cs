/*
 * Keeps the publish flag, stream URL and bit rate for a publishing settings page, which appears in
 * navigation only when Utility.IsMediaLooksPublishing() returns true. These values live in the app
 * configuration, seeded as on, empty and 512. Setting Publish while the player is ready saves the
 * flag and starts a background task that pauses three seconds and then tells the player service to
 * start or stop publishing. FinishPublishUi then clears the busy state and turns the flag off on
 * failure. PlayerReady reassigns Publish so the stored state reaches the player once it is ready.
 */
namespace Quabetro.Video.MediaLooks.Configure
{
    using System.ComponentModel.Composition;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Quabetro.Core.Contracts;
    using Quabetro.Infrastructure;
    using Quabetro.Intermission.Contracts;
    using Quabetro.Model.Contracts;
    using Quabetro.Player.Contracts;
    using Quabetro.Shared;

    using Utility = Quabetro.Shared.Utility;

    [Export]
    [ViewExport(RegionName = "MainNavigationRegion", TitleKey = "Quabetro.Video.MediaLooks.Configure.Publish.TitleKey", Index = "1", Id = "60BB3651-6241-42BD-A1FB-035E936FA6EF", ParentId = "631192D6-5CA2-460A-BBC3-70685E09953D")]
    public class PublishingViewModel : ViewModel
    {
        [Import]
        private IPlayerService _playerService;

        [Import]
        private IAppConfigController _appConfig;

        [Import]
        private PlayerReadyEvent _playerReadyEvent;

        [Import]
        private IIntermissionManager _intermissionManager;

        private string _url;
        private int _bitRate;
        private bool _publish;

        [Import(typeof(Publishing))]
        public override FrameworkElement View { get; set; }

        /// <summary>
        /// Evaluated on every read. When it is false, OnImportsDone seeds no config, loads nothing
        /// and does not subscribe to PlayerReadyEvent.
        /// </summary>
        public override bool ShouldIncludeInNavigation
        {
            get
            {
                return Utility.IsMediaLooksPublishing();
            }
        }

        protected override void OnImportsDone()
        {
            if (ShouldIncludeInNavigation)
            {
                if (!_appConfig.Contains("Publish"))
                {
                    _appConfig.Add("Publish", bool.TrueString);
                }

                if (!_appConfig.Contains("PublishUrl"))
                {
                    _appConfig.Add("PublishUrl", string.Empty);
                }

                if (!_appConfig.Contains("BitRate"))
                {
                    _appConfig.Add("BitRate", 512.ToString());
                }

                // Url and BitRate are set before Publish, so a player that is already ready gets
                // the saved stream at once; otherwise PlayerReady reapplies it.
                BitRate = int.Parse(_appConfig["BitRate"]);
                Url = _appConfig["PublishUrl"];
                Publish = bool.Parse(_appConfig["Publish"]);
                _playerReadyEvent.Subscribe(PlayerReady, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
            }

            base.OnImportsDone();
        }

        /// <summary>
        /// Cleared by every Publish assignment that passes the publishing check. It is set to a
        /// message when the URL fails to parse or the player task faults.
        /// </summary>
        public string ErrorPublish { get; private set; }

        public string Url
        {
            get
            {
                return _url;
            }

            set
            {
                // There is no equality check, so every set notifies Url and the derived ValidUrl
                // and writes the config, including during startup loading.
                _url = value;
                RaisePropertyChanged("Url");
                RaisePropertyChanged("ValidUrl");
                _appConfig["PublishUrl"] = value;
            }
        }

        public bool ValidUrl
        {
            get
            {
                // True for any non-empty text that parses as a relative or absolute URI; plain
                // text such as "abc" parses as relative and so counts as valid.
                System.Uri parsed;
                return !string.IsNullOrEmpty(Url) && System.Uri.TryCreate(Url, System.UriKind.RelativeOrAbsolute, out parsed);
            }
        }

        public int BitRate
        {
            get
            {
                return _bitRate;
            }

            set
            {
                // The bit rate is only saved and notified here. The player receives it with the
                // next Publish call, read when that task runs after its pause.
                _bitRate = value;
                RaisePropertyChanged("BitRate");
                _appConfig["BitRate"] = value.ToString();
            }
        }

        public bool Publish
        {
            get
            {
                return _publish;
            }

            set
            {
                if (!Utility.IsMediaLooksPublishing())
                {
                    return;
                }

                // The field changes even when the player is not ready, but the config is written
                // and the player called only once it is ready; PlayerReady later reassigns the
                // value to send it.
                _publish = value;

                ErrorPublish = string.Empty;
                RaisePropertyChanged("ErrorPublish");
                if (_playerService != null && _playerReadyEvent != null && _playerReadyEvent.Ready)
                {
                    if (!value)
                    {
                        // Stopping saves false at once, then calls the player with no URI after
                        // the pause. IsBusy is set from the background task.
                        _appConfig["Publish"] = bool.FalseString;
                        Task.Factory.StartNew(() =>
                        {
                            IsBusy = true;
                            Thread.Sleep(3000);
                            _playerService.Publish(BitRate, null, false);
                        }).ContinueWith(FinishPublishUi, TaskScheduler.FromCurrentSynchronizationContext());
                        return;
                    }

                    System.Uri uri;
                    try
                    {
                        // new Uri(string) accepts only absolute URIs, so relative text such as
                        // "abc", which ValidUrl accepts, ends here and turns publishing off.
                        uri = new System.Uri(Url);
                    }
                    catch (System.Exception ex)
                    {
                        Logger.TraceError("Error Publishing - due to the url ({0}) - {1}", Url, ex);
                        ErrorPublish = "Url is not valid";
                        RaisePropertyChanged("ErrorPublish");
                        _publish = false;
                        _appConfig["Publish"] = bool.FalseString;
                        RaisePropertyChanged("Publish");
                        return;
                    }

                    // True is saved before the player is called, and FinishPublishUi resets it to
                    // false if the task faults.
                    _appConfig["Publish"] = bool.TrueString;
                    RaisePropertyChanged("Publish");

                    Task.Factory.StartNew(() =>
                    {
                        IsBusy = true;
                        Thread.Sleep(3000);
                        _playerService.Publish(BitRate, uri, true);
                    }).ContinueWith(FinishPublishUi, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        /// <summary>
        /// Continuation of both the start and stop tasks, run on the UI context captured when
        /// Publish was set.
        /// </summary>
        private void FinishPublishUi(Task task)
        {
            IsBusy = false;

            // A player that fails to start or stop the stream is reported, and publishing is
            // shown and saved as off.
            if (task.IsFaulted)
            {
                Logger.TraceError("Error Publishing - {0}", task.Exception.InnerException);
                ErrorPublish = task.Exception.InnerException.Message;
                RaisePropertyChanged("ErrorPublish");
                _publish = false;
                _appConfig["Publish"] = bool.FalseString;
                RaisePropertyChanged("Publish");
                return;
            }

            // The note is shown only for the aux-input-with-publish intermission mode, after a start.
            if (!_publish || _intermissionManager.IntermissionType != IntermissionType.AUX_INPUT_WITH_WMS_PUBLISH)
            {
                return;
            }

            Alert(Translate("Quabetro_Intermission_AuxInputWithWmsPublish_Note"));
        }

        private void PlayerReady(object obj)
        {
            // Assigning the property to itself reruns the setter, which has no equality check, so
            // the current flag is sent to the now-ready player; the setter checks Ready itself.
            Publish = Publish;
        }
    }
}
