/*
 * Drives a settings page for the video player output. It builds a fixed list of output
 * resolutions, seeds missing defaults in the app configuration and loads the stored resolution,
 * logo overlay, overlay-on-static-image and audio level into bound properties. Each of those four
 * setters saves the new value to the configuration and passes it to the player service. When the
 * player signals it is ready, PlayerReady replays all stored settings on a background task, with
 * pauses between calls. A chosen overlay image is checked and handed to the player service off the
 * UI thread, and the preview icon is then re-read from a fixed file beside the executable.
 */
namespace Quabetro.Video.MediaLooks.Configure
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using Quabetro.Core.Contracts;
    using Quabetro.Infrastructure;
    using Quabetro.Model.Contracts;
    using Quabetro.Player.Contracts;
    using Quabetro.Shared;
    using Quabetro.Video.Contracts;

    using Microsoft.Practices.Prism.Commands;

    using Utility = Quabetro.Shared.Utility;

    [Export]
    [ViewExport(RegionName = "MainNavigationRegion", TitleKey = "Quabetro.Video.MediaLooks.Configure.TitleKey", Index = "4", ImageUri = "pack://application:,,,/Quabetro.Video.MediaLooks.Configure;component/Resources/media.png", Id = "631192D6-5CA2-460A-BBC3-70685E09953D")]
    class MediaLooksConfigureViewModel : ViewModel
    {
        [Import]
        private IPlayerService _playerService;

        [Import]
        private IAppConfigController _appConfigController;

        [Import]
        private PlayerReadyEvent _playerReadyEvent;

        [Import]
        private AuxiliaryIntermissionEvent _auxiliaryIntermissionEvent;

        /// <summary>
        /// Configuration keys for each setting. OnImportsDone adds a key only when it is missing,
        /// so saved values persist between runs.
        /// </summary>
        private const string ShowOverlayKey = "ShowOverlayKey";
        private const string IncludeOverlayOnStaticImageKey = "IncludeOverlayOnStaticImageKey";
        private const string PreviousResolutionKey = "PreviousResolutionKey";
        /// <summary>
        /// Its value "AudioVolumeLevel" equals the property name, so
        /// RaisePropertyChanged(AudioVolumeLevelKey) notifies bindings of the AudioVolumeLevel
        /// property.
        /// </summary>
        private const string AudioVolumeLevelKey = "AudioVolumeLevel";
        /// <summary>
        /// Looked up in a Player folder beside the running executable; the full path is built at
        /// the end of OnImportsDone.
        /// </summary>
        private const string OverlayFileName = "overlay_logo.png";

        private readonly DelegateCommand _selectOverlayImageCommand;
        private readonly DelegateCommand _resetAudioCommand;
        /// <summary>
        /// Filled once in OnImportsDone. The startup selection is taken from these instances,
        /// matched by display name.
        /// </summary>
        private readonly ObservableCollection<CResInfo> _videoResolutions = new ObservableCollection<CResInfo>();
        private CResInfo _selectedVideoResolution;

        private string _overlayFilePath;
        private bool _isShowingOverlay;
        private bool _isOverlayAllowedForUpNext;
        private int _audioVolumeLevel;
        private bool _doesHardwareSupportAuxInput;

        public MediaLooksConfigureViewModel()
        {
            _selectOverlayImageCommand = new DelegateCommand(SelectOverlayImage);
            // Goes through the property setter, so a reset saves 0 and sends it to the player, and
            // does nothing when the level is already 0.
            _resetAudioCommand = new DelegateCommand(() => { AudioVolumeLevel = 0; });
        }

        [Import(typeof(MediaLooksConfigure))]
        public override FrameworkElement View { get; set; }

        #region Overriding

        /// <summary>
        /// Seeds missing config keys, loads the stored values into the fields and notifies the
        /// view. The player receives these values only later, in PlayerReady.
        /// </summary>
        protected override void OnImportsDone()
        {
            _playerReadyEvent.Subscribe(PlayerReady, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);

            // Each entry gives width, height, two aspect numbers, frame rate, a MediaLooksPlayout
            // constant and the display name. The name is what gets saved under
            // PreviousResolutionKey, so names must stay unique for a saved choice to restore to
            // the right entry.
            _videoResolutions.Add(new CResInfo(320, 240, 0, 0, 25, MediaLooksPlayout.MLPK_VIDEO, "320x240 QVGA"));
            _videoResolutions.Add(new CResInfo(640, 480, 0, 0, 25, MediaLooksPlayout.MLPK_VIDEO, "640x480 VGA"));
            _videoResolutions.Add(new CResInfo(800, 600, 0, 0, 25, MediaLooksPlayout.MLPK_VIDEO, "800x600 SVGA"));
            _videoResolutions.Add(new CResInfo(1024, 768, 0, 0, 25, MediaLooksPlayout.MLPK_VIDEO, "1024x768 XGA"));
            _videoResolutions.Add(new CResInfo(720, 576, 4, 3, 25, MediaLooksPlayout.MLPK_SDHD_2PASS, "720x576 PAL 4:3"));
            _videoResolutions.Add(new CResInfo(720, 576, 16, 9, 25, MediaLooksPlayout.MLPK_SDHD_2PASS, "720x576 PAL 16:9"));
            _videoResolutions.Add(new CResInfo(720, 480, 4, 3, 29.97, MediaLooksPlayout.MLPK_SDHD_1PASS, "720x480 NTSC (Digital) 4:3"));
            _videoResolutions.Add(new CResInfo(720, 480, 16, 9, 29.97, MediaLooksPlayout.MLPK_SDHD_1PASS, "720x480 NTSC (Digital) 16:9"));
            _videoResolutions.Add(new CResInfo(720, 486, 4, 3, 29.97, MediaLooksPlayout.MLPK_SDHD_1PASS, "720x486 NTSC (Analog) 4:3"));
            _videoResolutions.Add(new CResInfo(720, 486, 16, 9, 29.97, MediaLooksPlayout.MLPK_SDHD_1PASS, "720x486 NTSC (Analog) 16:9"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 23.976, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 23.98p"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 24, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 24p"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 25, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 25p"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 29.97, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 29.97p"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 30f, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 30p"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 50, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 50p"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 59.94, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 59.94p"));
            _videoResolutions.Add(new CResInfo(1280, 720, 16, 9, 60f, MediaLooksPlayout.MLPK_VIDEO, "1280x720 HD720 60p"));
            _videoResolutions.Add(new CResInfo(1440, 1080, 16, 9, 25, MediaLooksPlayout.MLPK_SDHD_2PASS, "1440x1080 HD1080 (HDV)"));
            _videoResolutions.Add(new CResInfo(1920, 1080, 16, 9, 25, MediaLooksPlayout.MLPK_SDHD_2PASS, "1920x1080 HD1080 50i"));
            _videoResolutions.Add(new CResInfo(1920, 1080, 16, 9, 29.97, MediaLooksPlayout.MLPK_SDHD_2PASS, "1920x1080 HD1080 59.94i"));
            _videoResolutions.Add(new CResInfo(1920, 1080, 16, 9, 30, MediaLooksPlayout.MLPK_SDHD_2PASS, "1920x1080 HD1080 60i"));

            // Defaults are added only when absent, so values the user changed survive restarts.
            if (!_appConfigController.Contains(PreviousResolutionKey))
            {
                _appConfigController.Add(PreviousResolutionKey, "720x480 NTSC (Digital) 16:9");
            }

            if (!_appConfigController.Contains(ShowOverlayKey))
            {
                _appConfigController.Add(ShowOverlayKey, bool.FalseString);
            }

            if (!_appConfigController.Contains(IncludeOverlayOnStaticImageKey))
            {
                _appConfigController.Add(IncludeOverlayOnStaticImageKey, bool.FalseString);
            }

            if (!_appConfigController.Contains(AudioVolumeLevelKey))
            {
                _appConfigController.Add(AudioVolumeLevelKey, "0");
            }

            var configResName = _appConfigController[PreviousResolutionKey];
            // A stored name that matches no entry falls back to the 16:9 digital NTSC entry; if
            // that entry is missing as well, the selection stays null.
            _selectedVideoResolution = VideoResolutions.FirstOrDefault(v => v.m_strName == configResName);
            if (_selectedVideoResolution == null)
            {
                _selectedVideoResolution = VideoResolutions.FirstOrDefault(v => v.m_strName == "720x480 NTSC (Digital) 16:9");
            }

            // These assign the fields, not the setters, so loading neither rewrites the config nor
            // calls the player. bool.Parse and int.Parse throw on stored text that is not a valid
            // bool or integer.
            _isShowingOverlay = bool.Parse(_appConfigController[ShowOverlayKey]);
            _isOverlayAllowedForUpNext = bool.Parse(_appConfigController[IncludeOverlayOnStaticImageKey]);
            _audioVolumeLevel = int.Parse(_appConfigController[AudioVolumeLevelKey]);
            // The view is already bound: announce the stored values it shows.
            RaisePropertyChanged("SelectedVideoResolution");
            RaisePropertyChanged("IsShowingOverlay");
            RaisePropertyChanged("IsOverlayAllowedForUpNext");
            RaisePropertyChanged(AudioVolumeLevelKey);

            // The directory comes from the process's main module, so the path follows where the
            // host executable lives, not the current directory.
            _overlayFilePath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"Player", OverlayFileName);
            base.OnImportsDone();
        }

        #endregion

        #region Commands

        public ICommand ResetAudioCommand
        {
            get { return _resetAudioCommand; }
        }

        #endregion

        #region Bindable properties

        /// <summary>
        /// Saves the level, sends it to the player and notifies the view; an unchanged value
        /// returns before any of that. The same level is passed as both arguments of SetAudioLevel.
        /// A player failure is only logged, and the new level stays saved and shown.
        /// </summary>
        public int AudioVolumeLevel
        {
            get { return _audioVolumeLevel; }
            set
            {
                if (_audioVolumeLevel == value)
                {
                    return;
                }

                _audioVolumeLevel = value;
                _appConfigController[AudioVolumeLevelKey] = _audioVolumeLevel.ToString();
                try
                {
                    _playerService.SetAudioLevel(_audioVolumeLevel, _audioVolumeLevel);
                }
                catch (Exception ex)
                {
                    Logger.TraceError("Error setting audio gain {0}", ex);
                }

                RaisePropertyChanged(AudioVolumeLevelKey);
            }
        }

        /// <summary>
        /// Decodes the overlay file on every read and returns its first frame. It returns null when
        /// the file is missing, has no frames or fails to decode. OnLoad caching reads all pixels
        /// before the using block closes the stream, so the file is not kept open. The view
        /// re-reads this property when OnImageSaved raises ImageOverlayIcon.
        /// </summary>
        public BitmapSource ImageOverlayIcon
        {
            get
            {
                try
                {
                    BitmapSource bitmap = null;
                    if (File.Exists(_overlayFilePath))
                    {
                        using (var file = new FileStream(_overlayFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var decoder = new PngBitmapDecoder(file, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                            if (decoder.Frames.Count > 0)
                            {
                                bitmap = decoder.Frames[0];
                            }
                        }
                    }

                    return bitmap;
                }
                catch (Exception ex)
                {
                    Logger.TraceError("Error ImageOverlayIcon get() {0}", ex);
                    return null;
                }
            }
        }

        public ICommand SelectOverlayImageCommand
        {
            get { return _selectOverlayImageCommand; }
        }

        public ObservableCollection<CResInfo> VideoResolutions
        {
            get { return _videoResolutions; }
        }

        public CResInfo SelectedVideoResolution
        {
            get
            {
                return _selectedVideoResolution;
            }

            set
            {
                if (value == _selectedVideoResolution)
                {
                    return;
                }

                // A differing value must not be null, since its name is saved. The setter saves,
                // notifies and then sends the value to the player; an exception from SetResolution
                // is not caught here.
                _selectedVideoResolution = value;
                _appConfigController[PreviousResolutionKey] = _selectedVideoResolution.m_strName;
                RaisePropertyChanged("SelectedVideoResolution");
                _playerService.SetResolution(SelectedVideoResolution);
            }
        }

        public bool IsShowingOverlay
        {
            get
            {
                return _isShowingOverlay;
            }

            set
            {
                if (value == _isShowingOverlay)
                {
                    return;
                }

                // Saves the flag, notifies the view, then tells the player to show or hide the
                // logo.
                _isShowingOverlay = value;
                _appConfigController[ShowOverlayKey] = _isShowingOverlay.ToString();
                RaisePropertyChanged("IsShowingOverlay");
                _playerService.LogoOverlay(_isShowingOverlay);
            }
        }

        public bool DoesHardwareSupportAuxInput
        {
            get
            {
                return _doesHardwareSupportAuxInput;
            }

            set
            {
                // There is no equality check, so every set notifies. PlayerReady sets this from
                // its background task after querying the player.
                _doesHardwareSupportAuxInput = value;
                RaisePropertyChanged("DoesHardwareSupportAuxInput");
            }
        }

        public bool IsOverlayAllowedForUpNext
        {
            get
            {
                return _isOverlayAllowedForUpNext;
            }

            set
            {
                if (value == _isOverlayAllowedForUpNext)
                {
                    return;
                }

                // The player is called before the view is notified. If ApplyLogoOverlayOnImage
                // throws, the field and config already hold the new value and no notification is
                // raised.
                _isOverlayAllowedForUpNext = value;
                _appConfigController[IncludeOverlayOnStaticImageKey] = _isOverlayAllowedForUpNext.ToString();
                _playerService.ApplyLogoOverlayOnImage(_isOverlayAllowedForUpNext);
                RaisePropertyChanged("IsOverlayAllowedForUpNext");
            }
        }

        #endregion

        #region Command handlers

        /// <summary>
        /// Lets the user pick one existing file and shows a translated alert when
        /// Utility.IsFileAnImage rejects its bytes. Otherwise it hands the path to the player
        /// service on a background task while IsBusy is set.
        /// </summary>
        private void SelectOverlayImage()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = false
            };
            var result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool; both null and false mean nothing was chosen.
            if (result == null || result == false)
            {
                return;
            }

            // The whole file is read into memory for this check.
            if (!Utility.IsFileAnImage(File.ReadAllBytes(openFileDialog.FileName), null))
            {
                Alert(Translate("Quabetro_Video_MediaLooks_SelectOverlayImage_NotAnImage"));
                return;
            }

            IsBusy = true;
            // The continuation runs on the synchronization context captured here, the UI thread
            // that ran the command, so OnImageSaved can update bound state.
            Task.Factory.StartNew(() => _playerService.SaveLogoOverlay(openFileDialog.FileName)).ContinueWith(OnImageSaved, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Clears IsBusy on both outcomes. On failure, only the first inner exception of the
        /// AggregateException is logged and the icon is left unchanged. On success, the view is
        /// told to re-read ImageOverlayIcon.
        /// </summary>
        private void OnImageSaved(Task task)
        {
            IsBusy = false;

            if (task.Exception != null)
            {
                Logger.TraceError("We had an error sending logo overlay to player");
                Logger.TraceError("Error was {0}", task.Exception.InnerException);
                return;
            }

            RaisePropertyChanged("ImageOverlayIcon");
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Runs on the UI thread, as subscribed in OnImportsDone. An event with Ready false is
        /// ignored, and each ready event replays the settings again.
        /// </summary>
        private void PlayerReady(object obj)
        {
            if (!_playerReadyEvent.Ready)
            {
                return;
            }

            // Runs off the UI thread because the pauses between calls would freeze the screen; the
            // pauses space the player calls apart, and their order is kept as is. A failing call
            // ends the replay and is logged.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(300);

                // The support result is stored for the view first. The auxiliary intermission
                // event is published, with this view model as payload, only when the player
                // supports aux input.
                var auxInputSupported = _playerService.IsAuxInputSupported();
                DoesHardwareSupportAuxInput = auxInputSupported;

                if (auxInputSupported)
                {
                    _auxiliaryIntermissionEvent.Publish(this);
                }

                // Each property is read when its call runs, so a change made during the pauses is
                // the value that gets replayed.
                _playerService.SetResolution(SelectedVideoResolution);

                Thread.Sleep(100);

                _playerService.LogoOverlay(IsShowingOverlay);

                Thread.Sleep(600);

                _playerService.ApplyLogoOverlayOnImage(IsOverlayAllowedForUpNext);

                Thread.Sleep(300);

                _playerService.SetAudioLevel(AudioVolumeLevel, AudioVolumeLevel);
            }).ContinueWith(x => Logger.TraceError("Error replaying the settings to the player {0}", x.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted);
        }

        #endregion
    }
}
