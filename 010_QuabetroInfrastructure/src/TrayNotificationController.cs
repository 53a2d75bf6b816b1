/*
 * Shows tray balloon notifications through one taskbar icon, which is created in the constructor
 * and kept for the life of the instance. Enable hides or shows the icon and sets a flag that
 * Notify checks before showing anything.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

using H.NotifyIcon;

namespace Quabetro.Infrastructure
{
    [Export(typeof(ITrayNotificationController))]
    internal class TrayNotificationController : ITrayNotificationController
    {
        private readonly TaskbarIcon _taskbarIcon;
        private bool _isEnabled = true;

        private TrayNotificationController()
        {
            _taskbarIcon = new TaskbarIcon
            {
                Icon = Properties.Resources.SYVORIA,
                ToolTipText = "Galtetec Digital Media Player",
            };
            // an icon built in code is only created by ForceCreate; no efficiency mode (it hides the app)
            _taskbarIcon.ForceCreate(false);
        }

        public void Enable(bool isEnabled)
        {
            // Collapsed hides the icon; the flag is stored separately because Notify reads it.
            _taskbarIcon.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
            _isEnabled = isEnabled;
        }

        public bool IsEnabled()
        {
            return _isEnabled;
        }

        public void Notify(string title, string message, bool isError)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The flag is read inside the action passed to the helper, so its value when the
                // action runs decides, not its value at the call.
                if (!_isEnabled)
                {
                    return;
                }
                // show a warning
                string iconUri = isError
                                       ? "pack://application:,,,/Quabetro.Infrastructure;component/Resources/Icons/Error.ico"
                                       : "pack://application:,,,/Quabetro.Infrastructure;component/Resources/Images/GaltetecToast.png";
                // A new balloon is built on each call; isError picks the error icon, otherwise the
                // toast image is used.
                var balloon = new FancyBalloon
                {
                    BalloonTitle = title,
                    BalloonText = message,
                    IconImageSource = new BitmapImage(new Uri(iconUri))
                };
                // The timeout is in milliseconds: the balloon slides in and closes after 10000 ms,
                // unless hovering over it resets the timer.
                _taskbarIcon.ShowCustomBalloon(balloon, PopupAnimation.Slide, 10000); // 10 seconds
            });
        }
    }
}
