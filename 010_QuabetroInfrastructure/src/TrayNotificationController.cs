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
        private readonly TaskbarIcon _tb;
        private bool _isEnabled = true;

        private TrayNotificationController()
        {
            _tb = new TaskbarIcon
            {
                Icon = Properties.Resources.SYVORIA,
                ToolTipText = "Galtetec Digital Media Player",
            };
            // an icon built in code is only created by ForceCreate; no efficiency mode (it hides the app)
            _tb.ForceCreate(false);
        }

        public void Enable(bool isEnabled)
        {
            _tb.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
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
                if (!_isEnabled)
                {
                    return;
                }
                // show a warning
                string icon = isError
                                       ? "pack://application:,,,/Quabetro.Infrastructure;component/Resources/Icons/Error.ico"
                                       : "pack://application:,,,/Quabetro.Infrastructure;component/Resources/Images/GaltetecToast.png";
                var ctrl = new FancyBalloon
                {
                    BalloonTitle = title,
                    BalloonText = message,
                    IconImageSource = new BitmapImage(new Uri(icon))
                };
                _tb.ShowCustomBalloon(ctrl, PopupAnimation.Slide, 10000); // 10 seconds
            });
        }
    }
}
