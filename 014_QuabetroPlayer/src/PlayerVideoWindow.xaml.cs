/*
 * Hosts the imported media player's control as the window content through the MediaPlayerHost
 * binding. A WinForms control is wrapped in a WindowsFormsHost, and a WPF UserControl is used
 * directly. On load the window fills a non-primary display as a topmost window, unless two
 * configured engines or a failure keep it tiny and hidden on the primary display. ShowQa sizes a
 * popup and starts a pool-thread loop that moves it to a random spot about every 50 seconds. The
 * loop runs until HideQa, called directly or when playback ends, clears _updateQa, or a later
 * ShowQa starts its own loop.
 */
using System.ComponentModel.Composition;
using System.ComponentModel;
using System;
using System.Configuration;
using System.Windows;
using System.Threading;
using Quabetro.Video.Contracts;
using Quabetro.Infrastructure;

namespace Quabetro.Player
{
  [Export]
  public partial class PlayerVideoWindow : IPartImportsSatisfiedNotification, INotifyPropertyChanged
  {
    /// <summary>
    /// Shared by the UI thread and the pool loop, and read and written only under Lock.
    /// </summary>
    private bool _updateQa;
    private int _qaRun;
    private static readonly object Lock = new object();
    private readonly Random _random = new Random();

    public PlayerVideoWindow()
    {
      InitializeComponent();
      DataContext = this;
    }

    [Import] public IMediaPlayer MediaPlayer { get; set; }
    public event PropertyChangedEventHandler PropertyChanged;
    
    public object MediaPlayerHost { get; set; }

    /// <summary>
    /// Each step sleeps 10 s and then checks the flag, and every fifth step moves the popup, so
    /// moves come at about 50 s, 100 s and so on. After HideQa the loop ends on its next wake, up
    /// to 10 s later.
    /// </summary>
    private void SleepAndUpdatePopupLocation(object run) 
    {
      var count = 0;
      while (true)
      {
        Thread.Sleep(10000);
        lock (Lock)
        {
          if (!_updateQa || (int)run != _qaRun)
          {
            break;
          }
        }
        ++count;
        if (count % 5 == 0)
        {
          DispatcherHelper.CheckBeginInvokeOnUI(UpdatePopup);
        }
      }
    }

    private void UpdatePopup()
    {
      // Offsets are picked so that the popup stays inside the window: a window 1920 wide and a
      // popup 480 wide give a horizontal offset in [0, 1440).
      var verticalOffset = _random.Next(0, (int)(ActualHeight - qaPopup.ActualHeight));
      var horizontalOffset = _random.Next(0, (int)(ActualWidth - qaPopup.ActualWidth));

      qaPopup.IsOpen = false;
      qaPopup.HorizontalOffset = horizontalOffset;
      qaPopup.VerticalOffset = verticalOffset;
      qaPopup.IsOpen = true;
    }

    public void ShowQa()
    {
      // Quarter of the window width at 16:9, so a 1920-wide window gives a 480 × 270 popup.
      qaPopup.Width = ActualWidth * .25;
      qaPopup.Height = qaPopup.Width * (9.0F / 16.0F);
      UpdatePopup();
      int run;
      lock (Lock)
      {
        _updateQa = true;
        run = ++_qaRun;
      }
      // The first placement happens at once; the loop then posts later moves back through
      // DispatcherHelper so that the popup is only changed on the UI thread. A loop of an
      // earlier ShowQa ends on its next wake.
      ThreadPool.QueueUserWorkItem(SleepAndUpdatePopupLocation, run);
    }

    /// <summary>
    /// MEF calls this after MediaPlayer is set. A UIControl of any other type leaves
    /// MediaPlayerHost null, and DonePlaying is hooked only when a host was made.
    /// </summary>
    public void OnImportsSatisfied()
    {
      var uiControl = MediaPlayer.UIControl;
      if (uiControl != null)
      {
        var control = uiControl as System.Windows.Forms.UserControl;
        if (control != null)
        {
          MediaPlayerHost = new System.Windows.Forms.Integration.WindowsFormsHost { Child = control };
        }
        else
        {
          var userControl = uiControl as System.Windows.Controls.UserControl;
          if (userControl != null)
          {
            MediaPlayerHost = userControl;
          }
        }

        if (MediaPlayerHost != null)
        {
          MediaPlayer.DonePlaying += (x, y) =>
          {
            DispatcherHelper.CheckBeginInvokeOnUI(HideQa);
          };
        }

        // if there is , when we import this then bind it but if not let it bing null
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("MediaPlayerHost"));
        }
      }
    }


    public void HideQa()
    {
      qaPopup.IsOpen = false;
      lock (Lock)
      {
        // The pool loop sees the cleared flag on its next wake and exits.
        _updateQa = false;
      }
    }


    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      bool test;
      // TryParse leaves test false when the setting is missing or cannot be parsed.
      bool.TryParse(ConfigurationManager.AppSettings["test"], out test);
      if (test)
      {
        Show();
        return;
      }

      var videoOutput = Shared.Utility.GetConfigValue("VideoOutput");
      // For these two configured engines the window is kept 5 × 5, minimized and hidden on the
      // primary display.
      if (videoOutput == "Quabetro.Video.MediaLooks.dll" || videoOutput == "Quabetro.Video.MediaLooks.Mplatform.dll")
      {
        var bounds = Shared.Utility.PrimaryDisplay();
        Left = bounds.Left;
        Top = bounds.Top;
        Width = 5;
        Height = 5;
        WindowState = WindowState.Minimized;
        WindowStyle = WindowStyle.None;
        Visibility = Visibility.Hidden;
        Show();
      }
      else
      {
        try
        {
          // Any exception while getting the non-primary bounds or applying them falls back to the
          // hidden layout on the primary display.
          var bounds = Shared.Utility.NonPrimaryDisplay();
          Left = bounds.Left;
          Top = bounds.Top;
          Width = bounds.Width;
          Height = bounds.Height;
          WindowStyle = WindowStyle.None;
          Topmost = true;
          WindowState = WindowState.Maximized;
          Show();
        }
        catch
        {
          var bounds = Shared.Utility.PrimaryDisplay();
          Left = bounds.Left;
          Top = bounds.Top;
          Width = 5;
          Height = 5;
          WindowState = WindowState.Minimized;
          WindowStyle = WindowStyle.None;
          Visibility = Visibility.Hidden;
          Show();
        }
      }
    }
  }
}
