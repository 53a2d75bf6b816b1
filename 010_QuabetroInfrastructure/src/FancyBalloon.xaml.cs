using System.Windows;
using System.Windows.Media;

using H.NotifyIcon;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Quabetro.Infrastructure
{
    /// <summary>
    /// Interaction logic for FancyBalloon.xaml
    /// </summary>
    public partial class FancyBalloon
    {
        private bool isClosing;

        //make them dependency properties to allow client-side bindings
        public static readonly DependencyProperty BalloonTitleProperty = DependencyProperty.Register("BalloonTitle", 
            typeof(string), typeof(FancyBalloon), new FrameworkPropertyMetadata(""));

        public static readonly DependencyProperty BalloonTextProperty = DependencyProperty.Register("BalloonText",
            typeof (string), typeof (FancyBalloon), new FrameworkPropertyMetadata(""));

       public static readonly DependencyProperty BalloonIconImageSourceProperty = DependencyProperty.Register("IconImageSource",
            typeof (ImageSource), typeof (FancyBalloon));

        /// <summary>
        /// Exposes a Title property to be shown in the balloon.
        /// </summary>
        public string BalloonTitle
        {
            get { return (string) GetValue(BalloonTitleProperty); }
            set { SetValue(BalloonTitleProperty, value); }
        }

        /// <summary>
        /// Exposes a Text property to be shown in the balloon.
        /// </summary>
        public string BalloonText
        {
            get { return (string) GetValue(BalloonTextProperty); }
            set { SetValue(BalloonTextProperty, value); }
        }

        /// <summary>
        /// Exposes an IconSource property to be shown in the balloon.
        /// </summary>
        public ImageSource IconImageSource
        {
            get { return (ImageSource) GetValue(BalloonIconImageSourceProperty); }
            set { SetValue(BalloonIconImageSourceProperty, value); }
        }

        public FancyBalloon()
        {
            InitializeComponent();
            TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);

        }
        /// <summary>
        /// By subscribing to the <see cref="TaskbarIcon.BalloonClosingEvent"/>
        /// and setting the "Handled" property to true, we suppress the popup
        /// from being closed in order to display the custom fade-out animation.
        /// </summary>
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            e.Handled = true; //suppresses the popup from being closed immediately
            isClosing = true;
        }

        /// <summary>
        /// Resolves the <see cref="TaskbarIcon"/> that displayed
        /// the balloon and requests a close action.
        /// </summary>
        private void imgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //the tray icon assigned this attached property to simplify access
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.CloseBalloon();
        }

        /// <summary>
        /// If the users hovers over the balloon, we don't close it.
        /// </summary>
        private void grid_MouseEnter(object sender, MouseEventArgs e)
        {
            //if we're already running the fade-out animation, do not interrupt anymore
            //(makes things look tacky)
            if (isClosing) return;

            //the tray icon assigned this attached property to simplify access
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.ResetBalloonCloseTimer();
        }

        /// <summary>
        /// Closes the popup once the fade-out animation completed.
        /// The assignment to the parent popup is set in XAML.
        /// </summary>
        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            ((Popup) Parent).IsOpen = false;

        }
    }
}
