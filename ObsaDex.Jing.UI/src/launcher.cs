/*
 * Docks a small window at a saved spot on one screen edge, stored as a screen index, an edge and a
 * ratio along that edge, and converts that into window coordinates and back. Mouse entry expands
 * the launcher through storyboards from the window's resources. A timer collapses it once the
 * pointer leaves; during the collapse the window triggers are removed, and the Completed callback
 * restores them and then opens the chosen feature. Dragging moves the native window in device
 * pixels, then hands the final rectangle to DockManager to snap it to an edge. After load, the
 * window hooks its message loop for the capture hotkey, adds a tray icon and queues the startup
 * checks on the dispatcher, while three converters place the ray lines drawn during a drag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using FlickrNet;
using Microsoft.Win32;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.Recorder;
using ObsaDex.Jing.UI.Properties;
using ObsaDex.Jing.Util;
using ObsaDex.Win32Interop;
using Application=System.Windows.Application;
using Binding=System.Windows.Data.Binding;
using ContextMenu=System.Windows.Controls.ContextMenu;
using Cursors=System.Windows.Input.Cursors;
using DataFormats=System.Windows.DataFormats;
using DragDropEffects=System.Windows.DragDropEffects;
using DragEventArgs=System.Windows.DragEventArgs;
using Image=System.Windows.Controls.Image;
using MenuItem=System.Windows.Controls.MenuItem;
using MessageBox=System.Windows.MessageBox;
using MouseEventArgs=System.Windows.Input.MouseEventArgs;
using Path=System.Windows.Shapes.Path;
using Point=System.Windows.Point;
using Rectangle=System.Drawing.Rectangle;
using Size=System.Windows.Size;
using ToolTip=System.Windows.Controls.ToolTip;

namespace ObsaDex.Jing.UI
{
   public partial class Launcher : Window
   {
      #region Convenience Property
      /// <summary>
      /// Fixed at 150 by 150 window units; all placement math uses this value rather than the
      /// rendered size.
      /// </summary>
      public Size Size
      {
         get { return _size; }
      }

      public LauncherSettings Settings
      {
         get { return _launcherImpl.Settings; }
      }

      /// <summary>
      /// Forwards to the sun element; the tray and sun hover handlers read it to decide whether to
      /// show the progress window.
      /// </summary>
      public bool IsUploadingFile
      {
         get { return Sun.IsUploadingFile; }
         set { Sun.IsUploadingFile = value; }
      }

      /// <summary>
      /// The panel's current edge, used for layout; the persisted edge is Settings.DockAt, which
      /// the Location setter writes.
      /// </summary>
      internal DockSite DockAt
      {
         get { return LauncherPanel.DockAt; }
         set { LauncherPanel.DockAt = value; }
      }
      #endregion

      #region Public Properties which are also settings
      /// <summary>
      /// Rebuilds the sun's anchor point on the docked edge from the saved screen index and ratio.
      /// For example, docked Left on a working area with Top 40 and Height 1000 and a ratio of
      /// 0.25: X is the area's left edge and Y is 40 + 0.25 × 1000 = 290, before the conversion at
      /// the end.
      /// </summary>
      public Point CenterOfSun
      {
         get
         {
            Screen screen;
            try
            {
               screen = ScreenHelper.DesktopScreenFromIndex(Settings.ScreenIndex);
            }
            catch (OutOfDesktopBoundsException)
            {
               screen = Screen.PrimaryScreen;
            }

            double ratio = Settings.RelativeCenter;
            Point loc = new Point();
            switch (Settings.DockAt)
            {
               case DockSite.Left:
                  loc.X = screen.WorkingArea.Left;
                  loc.Y = screen.WorkingArea.Top + ratio * screen.WorkingArea.Height;
                  break;
               case DockSite.Right:
                  loc.X = screen.WorkingArea.Right;
                  loc.Y = screen.WorkingArea.Top + ratio * screen.WorkingArea.Height;
                  break;
               case DockSite.Top:
                  loc.X = screen.WorkingArea.Left + ratio * screen.WorkingArea.Width;
                  loc.Y = screen.WorkingArea.Top;
                  break;
               case DockSite.Bottom:
                  loc.X = screen.WorkingArea.Left + ratio * screen.WorkingArea.Width;
                  loc.Y = screen.WorkingArea.Bottom;
                  break;
            }

            // Working-area values are in Windows Forms screen coordinates; this converts the point
            // into the window's units, as the drag code does for cursor positions.
            ScaleUI.DownScalePoint(ref loc);
            return loc;
         }
      }

      /// <summary>
      /// The getter places the window so that the sun anchor sits at the middle of the docked side.
      /// With the 150 size, Right docking and an anchor at (1920, 500), the top-left is (1770,
      /// 425). The setter is the inverse and writes Settings, so assigning a position also persists
      /// it.
      /// </summary>
      public DockPosition Location
      {
         get
         {
            Point centerOfSun = CenterOfSun;
            Point tl = new Point();
            switch (Settings.DockAt)
            {
               case DockSite.Left:
                  tl.X = centerOfSun.X;
                  tl.Y = centerOfSun.Y - 0.5 * Size.Height;
                  break;
               case DockSite.Right:
                  tl.X = centerOfSun.X - Size.Width;
                  tl.Y = centerOfSun.Y - 0.5 * Size.Height;
                  break;
               case DockSite.Top:
                  tl.X = centerOfSun.X - 0.5 * Size.Width;
                  tl.Y = centerOfSun.Y;
                  break;
               case DockSite.Bottom:
                  tl.X = centerOfSun.X - 0.5 * Size.Width;
                  tl.Y = centerOfSun.Y - Size.Height;
                  break;
            }
            return new DockPosition{TopLeft = tl, Edge = Settings.DockAt};
         }
         set
         {
            // The screen is the one containing the whole window rectangle, so a window spanning
            // two screens is stored against one of them.
            Rect loc = new Rect(value.TopLeft, Size);
            Screen screen = ScreenHelper.ScreenContaining(loc);
            Settings.ScreenIndex = ScreenHelper.GetScreenIndexFromScreen(screen);
            Point topLeft = value.TopLeft;
            Rectangle rect = ScaleUI.TranslateDownScaleRectangle(screen.WorkingArea);
            Rect workingArea = new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
            Settings.DockAt = value.Edge;
            switch (value.Edge)
            {
               case DockSite.Top:
               case DockSite.Bottom: 
                  // Stores the centre as a fraction of the working area: a top-left X of 885 on a
                  // 1920-wide area starting at 0 gives a centre of 960 and a ratio of 0.5. Top and
                  // Bottom use the X axis; Left and Right use the Y axis.
                  double centerX = topLeft.X + 0.5*Size.Width;
                  Settings.RelativeCenter = (centerX - workingArea.Left)/workingArea.Width;
                  break;
               case DockSite.Left:
               case DockSite.Right:
                  double centerY = topLeft.Y + 0.5*Size.Height;
                  Settings.RelativeCenter = (centerY - workingArea.Top)/workingArea.Height;
                  break;
            }
         }
      }

      /// <summary>
      /// Shows or hides the launcher according to the settings.
      /// </summary>
      public void ShowLauncher()
      {
         if (Settings.ShowLauncher)
            Show();
         else
            Hide();
      }
      #endregion

      #region Private Fields, etc.
      Size _size = new Size(150, 150);

      /// <summary>
      /// Zero until OnLoaded reads the real handle; the drag code passes it to Win32.
      /// </summary>
      IntPtr _hwnd = IntPtr.Zero;

      // For uploading animations
      private DoubleAnimation _rotateUploadIconAnim = new DoubleAnimation();

      /// <summary>
      /// The collapse storyboard last looked up; the launch callbacks unsubscribe from it.
      /// </summary>
      Storyboard _inactive;
      /// <summary>
      /// Created in OnLoaded; it runs only while the launcher is expanded and is started by
      /// OnNormalStateCompleted.
      /// </summary>
      DispatcherTimer _collapseTimer;
      /// <summary>
      /// A copy of the window's XAML triggers, taken on the first clear so that RestoreTriggers can
      /// put them back.
      /// </summary>
      TriggerBase[] _triggers;
      /// <summary>
      /// The window's content bounds in its own coordinates, taken at load; the collapse timer
      /// tests the pointer against it.
      /// </summary>
      Rect _boundingBox;
      /// <summary>
      /// Window position in device pixels during a drag; it accumulates drag deltas and is passed
      /// to SetWindowPos.
      /// </summary>
      int _moveLeft;
      int _moveTop;
      /// <summary>
      /// Last known taskbar rectangle; a preference change that alters it causes the launcher to be
      /// repositioned.
      /// </summary>
      RECT _taskbarPos;

      private readonly ILauncherImpl _launcherImpl;
      /// <summary>
      /// When set, closing this window leaves the history window open and the application running.
      /// </summary>
      internal bool DisplaySettingsChanged;
      private NotifyIcon _trayIcon;
      #endregion

      #region Constructors
      /// <summary>
      /// Position and size come from the saved settings before the window is shown. The
      /// SystemEvents subscriptions are static and are removed in OnClosing.
      /// </summary>
      public Launcher(ILauncherImpl launcherImpl)
      {
         _launcherImpl = launcherImpl;
         InitializeComponent();
         DockManager.Initialize(_size);
         Left = Location.TopLeft.X;
         Top = Location.TopLeft.Y;
         Width = _size.Width;
         Height = _size.Height;
         LauncherPanel.DockAt = Location.Edge;

         _captureButton.ToolTipClosing += OnCaptureButtonToolTipClosing;
         _captureButton.ToolTipOpening += OnCaptureButtonToolTipOpening;
         // Records the taskbar rectangle so that OnSystemEventsUserPreferenceChanged can tell
         // whether the taskbar has moved.
         APPBARDATA appBarData = new APPBARDATA();
         Shell32.SHAppBarMessage(Shell32.AppBarMessage.ABM_GETTASKBARPOS, ref appBarData);
         _taskbarPos = appBarData.rc;
         SystemEvents.PowerModeChanged += OnSystemEventsPowerModeChanged;
         SystemEvents.UserPreferenceChanged += OnSystemEventsUserPreferenceChanged;
      }
      #endregion

      #region Private Methods
      /// <summary>
      /// Starts the collapse animation and runs collapseCompleted when it finishes. The window
      /// triggers are removed first so that the sun's mouse-enter and press triggers cannot restart
      /// the expand or drag storyboards mid-collapse. Each callback must unsubscribe itself and
      /// call RestoreTriggers.
      /// </summary>
      private void CollapseLauncher(EventHandler collapseCompleted)
      {
         _collapseTimer.Stop();

         ClearTriggers();

         // WPF resources are shared by default, so this is the same storyboard each time, and
         // handlers added to Completed stay on it until they are removed.
         _inactive = (Storyboard)TryFindResource("_inactiveState");
         if (_inactive !=null)
         {
            _inactive.Completed += collapseCompleted;
            BeginStoryboard(_inactive);
         }
      }

      private void ClearTriggers()
      {
         // The copy is taken only while the collection is still full; a later clear finds it empty
         // and keeps the earlier copy.
         if (_triggers == null && Triggers.Count > 0)
         {
            _triggers = new TriggerBase[Triggers.Count];
            Triggers.CopyTo(_triggers, 0);
         }
         Triggers.Clear();
      }

      private void RestoreTriggers()
      {
         // Re-adds the triggers only when the collection is empty, so repeated calls never add
         // them twice.
         if (Triggers.Count <= 0)
         {
            foreach (TriggerBase trigger in _triggers)
            {
               Triggers.Add(trigger);
            }
         }
      }

      private void OnCaptureButtonToolTipOpening(object sender, ToolTipEventArgs e)
      {
         _captureButtonTooltip.Visibility = Visibility.Visible;
      }
      
      private void OnCaptureButtonToolTipClosing(object sender, ToolTipEventArgs e)
      {
         _captureButtonTooltip.Visibility = Visibility.Hidden;
      }

      /// <summary>
      /// Launches capture at once without collapsing, unlike the history and preferences buttons;
      /// WndProc also calls it for the hotkey.
      /// </summary>
      public void OnCaptureClick(object sender, RoutedEventArgs args)
      {
         Program.Instance.LaunchCapture();
      }

      /// <summary>
      /// Collapses first; OnLaunchMediaManager opens the history window once the animation
      /// completes.
      /// </summary>
      public void OnViewCapturesClick(object sender, RoutedEventArgs args)
      {
         CollapseLauncher(OnLaunchMediaManager);
      }

      public void OnPreferencesClick(object sender, RoutedEventArgs args)
      {
         CollapseLauncher(OnLaunchPreferences);
      }

      /// <summary>
      /// Callback function to launch capture after the launcher is collapsed.
      /// </summary>
      private void OnLaunchCapture(object sender, EventArgs e)
      {
         _inactive.Completed -= OnLaunchCapture;

         RestoreTriggers();

         Program.Instance.LaunchCapture();
      }

      /// <summary>
      /// Callback function to launch media manager after the launcher is collapsed.
      /// </summary>
      private void OnLaunchMediaManager(object sender, EventArgs e)
      {
         // Unsubscribing keeps this handler from firing again the next time the shared collapse
         // storyboard completes, for example after a drag.
         _inactive.Completed -= OnLaunchMediaManager;

         RestoreTriggers();

         Program.Instance.LaunchMediaManager();
      }

      /// <summary>
      /// Callback function to launch preferences after the launcher is collapsed.
      /// </summary>
      private void OnLaunchPreferences(object sender, EventArgs e)
      {
         _inactive.Completed -= OnLaunchPreferences;

         RestoreTriggers();

         Program.Instance.LaunchPreferences();
      }

      /// <summary>
      /// Callback function to restore triggers when we've returned to
      /// inactive state. This is when we're canceling out of the expanded
      /// launcher state.
      /// </summary>
      private void OnInactiveStateCompleted(object sender, EventArgs e)
      {
         // Reached from the collapse timer when the pointer has left; it only restores the
         // triggers and opens nothing.
         _inactive.Completed -= OnInactiveStateCompleted;
         RestoreTriggers();
      }

      /// <summary>
      /// Runs when the expand storyboard ends; the check avoids restarting a timer that is already
      /// counting.
      /// </summary>
      private void OnNormalStateCompleted(object sender, EventArgs e)
      {
         if (!_collapseTimer.IsEnabled)
         {
            _collapseTimer.Start();
         }
      }

      /// <summary>
      /// Fires every 1.5 seconds while expanded: it collapses the launcher if the pointer has left,
      /// otherwise it checks again on the next tick.
      /// </summary>
      private void OnCollapseTimerTick(object sender, EventArgs e)
      {
         _collapseTimer.Stop();

         // First see if we're still in the launcher, if so we're done, start 
         // the timer again.  Otherwise collapse the launcher.
         Point loc = Mouse.GetPosition(this);
         // Mouse.GetPosition(this) is in window coordinates, which matches _boundingBox from
         // GetDescendantBounds.
         if (!_boundingBox.Contains(loc))
         {
            CollapseLauncher(OnInactiveStateCompleted);
         }
         else
         {
            _collapseTimer.Start();
         }
      }

      #region Mouse Move and Drag and Drop Events
      /// <summary>
      /// Completed handler of the drag storyboard, which starts when the sun is pressed; the button
      /// test skips the case where the press ended before the storyboard did.
      /// </summary>
      private void OnBeginDrag(object sender, EventArgs e)
      {
         if (Mouse.LeftButton == MouseButtonState.Pressed)
         {
            _collapseTimer.Stop();

            POINT pt = new POINT();
            User32.GetCursorPos(ref pt);
            // Centres the window on the cursor: GetCursorPos gives device pixels, which are
            // converted to window units, minus half the 150 size.
            Left = ScaleUI.DownScaleX(pt.x) - Width/2.0;
            Top = ScaleUI.DownScaleY(pt.y) - Height/2.0;
            // Seeds the device-pixel accumulator that OnMoveWindow adds deltas to.
            _moveLeft = (int) ScaleUI.UpScaleX(Left);
            _moveTop = (int) ScaleUI.UpScaleY(Top);
            _sunrays.Visibility = Visibility.Visible;
            Sun.Cursor = Cursors.None;
         }
      }

      /// <summary>
      /// Moves the native window directly from the accumulated device pixels instead of through
      /// Left and Top. Each delta is scaled up and rounded to the nearest pixel, the same way in
      /// both directions.
      /// </summary>
      private void OnMoveWindow(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
      {
         _moveLeft += (int)Math.Round(ScaleUI.UpScaleX(e.HorizontalChange));
         _moveTop += (int)Math.Round(ScaleUI.UpScaleY(e.VerticalChange));

         // NoSize makes SetWindowPos keep the current size, so the width and height passed below
         // are ignored.
         User32.SetWindowPosFlags flags =
            User32.SetWindowPosFlags.NoSize;

         User32.SetWindowPos(_hwnd, IntPtr.Zero, _moveLeft, _moveTop,
                             (int)ScaleUI.UpScaleX(Width),
                             (int)ScaleUI.UpScaleY(Height), flags);

         // Converts back to window units so that the rays are drawn against the window's current
         // position.
         Rect newLocation = new Rect(ScaleUI.DownScaleX(_moveLeft),
                                     ScaleUI.DownScaleY(_moveTop),
                                     Width, Height);
         _sunrays.AdjustRays(newLocation);
      }

      /// <summary>
      /// Reads the native window rectangle, because the drag moved the window without updating Left
      /// and Top, and asks DockManager for the nearest dock. If there is no result, or the spot
      /// lies outside the desktop, the launcher returns to its saved location.
      /// </summary>
      private void OnEndDrag(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
      {
         Sun.Cursor = Cursors.Arrow;
         _sunrays.Visibility = Visibility.Hidden;
         RECT windowBounds = new RECT();
         User32.GetWindowRect(_hwnd, ref windowBounds);
         Rect windowLocation = new Rect(
            ScaleUI.DownScaleX(windowBounds.Left),
            ScaleUI.DownScaleY(windowBounds.Top),
            ScaleUI.DownScaleX(windowBounds.Width),
            ScaleUI.DownScaleY(windowBounds.Height));
         DockPosition destination;
         try
         {
            destination = DockManager.DockLauncherAt(windowLocation);
            if (destination == DockPosition.Empty)
            {
               destination = Location;
            }
         }
         catch (OutOfDesktopBoundsException)
         {
            destination = Location;
         }

         // Persists the screen, edge and ratio through the Location setter before moving the WPF
         // window.
         Location = destination;

         Left = destination.TopLeft.X;
         Top = destination.TopLeft.Y;
         DockAt = destination.Edge;

         // Returns the launcher to its collapsed look after the drag.
         Storyboard inactiveState = (Storyboard)TryFindResource("_inactiveState");
         if (inactiveState != null)
         {
            BeginStoryboard(inactiveState);
         }
      }
      #endregion

      #region Global Hooks
      /// <summary>
      /// Hooked in OnLoaded. Only a WM_HOTKEY that matches the saved capture gesture is handled;
      /// other messages and other hotkeys leave handled false, so normal processing continues.
      /// </summary>
      private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
      {
         switch ((User32.WindowMessage) msg)
         {
            case User32.WindowMessage.WM_HOTKEY:
               if (HotKey.DoesMatchLParam(Settings.CaptureHotKey, lParam))
               {
                  OnCaptureClick(this, new RoutedEventArgs());
                  handled = true;
               }
               break;
         }

         return IntPtr.Zero;
      }
      #endregion

      #region Events from the Tray menu
      /// <summary>
      /// Opens the WPF tray menu from the Windows Forms icon, after activating the application's
      /// main window.
      /// </summary>
      private void TrayIcon_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         Application.Current.MainWindow.Activate();
         ContextMenu menu = (ContextMenu)Resources["TrayMenu"];
         menu.IsOpen = true;
      }

      /// <summary>
      /// While an upload or an update download is in progress, hovering over the tray icon shows
      /// the progress window.
      /// </summary>
      private void TrayIcon_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
      {
         if(IsUploadingFile || Program.Instance.UpdateChecker.UpdateStatus == UpdateChecker.UpdateDownloadStatus.Downloading)
         {
            Program.Instance.ProgressWindow.Show();
         }
      }


      /// <summary>
      /// Closes the menu and defers capture to its Closed event, so the menu is off screen before
      /// capture starts.
      /// </summary>
      private void OnMenuCaptureClick(object sender, RoutedEventArgs args)
      {
         ContextMenu menu = (ContextMenu)Resources["TrayMenu"];
         menu.Closed += OnMenuCaptureClosed;
         menu.IsOpen = false;
      }

      private void OnMenuCaptureClosed(object sender, RoutedEventArgs args)
      {
         ContextMenu menu = (ContextMenu)sender;
         // Removes itself so that a later close through another item does not start a capture.
         menu.Closed -= OnMenuCaptureClosed;
         Program.Instance.LaunchCapture();
      }

      private void OnMenuHistoryClick(object sender, RoutedEventArgs args)
      {
         Program.Instance.LaunchMediaManager();
      }

      private void OnMenuMoreClick(object sender, RoutedEventArgs args)
      {
         Program.Instance.LaunchPreferences();
      }

      private void OnMenuUpdateClick(object sender, RoutedEventArgs args)
      {
         Program.Instance.CheckForUpdate();
      }

      private void OnMenuQuitClick(object sender, RoutedEventArgs args)
      {
         Application.Current.Shutdown();
      }
      #endregion

      #region Events from Sun for Progress Window
      /// <summary>
      /// Keeps the progress window open while the pointer is on the sun during an upload or update
      /// download; leaving lets the window close after 4 seconds.
      /// </summary>
      private void OnSunMouseEnter(object sender, MouseEventArgs args)
      {
         if (IsUploadingFile || Program.Instance.UpdateChecker.UpdateStatus == UpdateChecker.UpdateDownloadStatus.Downloading)
         {
            Program.Instance.ProgressWindow.StayOpen = true;
            Program.Instance.ProgressWindow.Show();
         }
      }

      private void OnSunMouseLeave(object sender, MouseEventArgs args)
      {
         if (IsUploadingFile || Program.Instance.UpdateChecker.UpdateStatus == UpdateChecker.UpdateDownloadStatus.Downloading)
         {
            Program.Instance.ProgressWindow.StayOpen = false;
            Program.Instance.ProgressWindow.DisplayTime = TimeSpan.FromSeconds(4.0);
         }
      }
      #endregion

      #region Events from System Monitoring
      /// <summary>
      /// Fires for many kinds of preference change, but only a change in the taskbar rectangle
      /// causes work. The drag zones are rebuilt, and the window is placed again from the saved
      /// screen, edge and ratio against the new working area.
      /// </summary>
      private void OnSystemEventsUserPreferenceChanged(object sender,
                                                       UserPreferenceChangedEventArgs e)
      {
         APPBARDATA pData = new APPBARDATA();
         Shell32.SHAppBarMessage(Shell32.AppBarMessage.ABM_GETTASKBARPOS, ref pData);
         if (_taskbarPos.ToRectangle() != pData.rc.ToRectangle())
         {
            DockManager.RefreshDragZones();
            DockPosition location = Location;
            Left = location.TopLeft.X;
            Top = location.TopLeft.Y;
            DockAt = location.Edge;
            _taskbarPos = pData.rc;
         }
      }

      /// <summary>
      /// Hides on suspend; on resume it shows the launcher again only if the ShowLauncher setting
      /// allows it. Other modes are ignored.
      /// </summary>
      private void OnSystemEventsPowerModeChanged(object sender,
                                                  PowerModeChangedEventArgs e)
      {
         if (e.Mode == PowerModes.Suspend)
         {
            Hide();
         }
         else if (e.Mode == PowerModes.Resume)
         {
            ShowLauncher();
         }
      }
      #endregion

      #region Events from Window
      /// <summary>
      /// Runs once the window exists. The handle is only available now, so the message hook, the
      /// hotkey registration and the drag seed all happen here. The hook is added before the hotkey
      /// so that WM_HOTKEY reaches WndProc, and the startup checks are queued on the dispatcher so
      /// the launcher is shown before their dialogs.
      /// </summary>
      public void OnLoaded(object sender, RoutedEventArgs args)
      {
         _collapseTimer = new DispatcherTimer();
         _collapseTimer.Interval = TimeSpan.FromSeconds(1.5);
         _collapseTimer.Tick += OnCollapseTimerTick;
         // Taken once; later layout changes are not reflected in it.
         _boundingBox = VisualTreeHelper.GetDescendantBounds(this);
         _hwnd = new WindowInteropHelper(this).Handle;
         HwndSource source = HwndSource.FromHwnd(_hwnd);
         source.AddHook(WndProc);
         SetCaptureHotKey(Settings.CaptureHotKey);

         _trayIcon = new NotifyIcon();
         _trayIcon.Icon = Properties.Resources.Drasazo;
         _trayIcon.MouseUp += TrayIcon_MouseUp;
         _trayIcon.MouseMove += TrayIcon_MouseMove;
         _trayIcon.Text = JingDefines.ProductName;
         _trayIcon.Visible = true;

         _rotateUploadIconAnim.Duration = new Duration(TimeSpan.FromSeconds(1.0));
         _rotateUploadIconAnim.To = -180;
         _rotateUploadIconAnim.RepeatBehavior = RepeatBehavior.Forever;

         ShowLauncher();

         _moveLeft = (int) ScaleUI.UpScaleX(Left);
         _moveTop = (int) ScaleUI.UpScaleY(Top);
         Dispatcher.BeginInvoke(
            DispatcherPriority.Normal,
            new System.Threading.ThreadStart(
               delegate
               {
                  Program application = Program.Instance;

                  // check for updates
                  bool foundUpdate = false;
                  // Retries the update check. A proxy sign-in retries with the new credentials, a
                  // cancelled sign-in warns and stops, any other exception stops, and success
                  // leaves through the final break.
                  while (true)
                  {
                     try
                     {
                        foundUpdate = application.UpdateChecker.
                           CheckForUpdates(true);
                     }
                     catch (ProxyAuthenticationException)
                     {
                        // get the proxy credentials from the user and try again
                        Uri proxyUri = WebRequest.DefaultWebProxy.GetProxy(
                           new Uri("http://www.vendor.example"));
                        // Shows the proxy address resolved for the update server, so the prompt
                        // names the server whose credentials are being asked for.
                        ProxyLoginPrompt prompt = new ProxyLoginPrompt();
                        prompt.ProxyServer = proxyUri.ToString();
                        prompt.ShowDialog();
                        if (prompt.DialogResult == true)
                        {
                           // The credentials are set on the process-wide default proxy, so later
                           // web requests use them too.
                           WebRequest.DefaultWebProxy.Credentials =
                              new NetworkCredential(
                              prompt.UserName,
                              prompt.Password);
                           continue;
                        }
                        // if the user cancels then we warn and proceed
                        else
                        {
                           SimpleWarningToastContent content = new SimpleWarningToastContent();
                           content.MessageText = App.GetResourceString("CanceledProxyLogin");
                           Toaster.ShowDialog(App.GetResourceString("WarningHeader"), content);
                           break;
                        }
                     }
                     catch (Exception)
                     {
                        // eat every other exception
                        break;
                     }
                     break;
                  }
                  if (foundUpdate)
                  {
                     application.DisableSharingAndPromptForUpdate();
                  }

                  // The usage, sign-up and account steps run only when no update download is under
                  // way.
                  if (application.UpdateChecker.UpdateStatus ==
                      Engine.UpdateChecker.UpdateDownloadStatus.NotDownloading)
                  {
                     // prompt for usage data
                     if (application.AllowUsageTracking == null)
                     {
                        // AllowUsageTracking is a nullable bool, and null means the user was never
                        // asked, so the prompt appears once and its answer is saved.
                        UsageStatsPermission usagePrompt = new UsageStatsPermission();
                        usagePrompt.ShowDialog();
                        application.AllowUsageTracking = usagePrompt.AllowUsageTracking;

                        // set start date for usage data
                        if (application.AllowUsageTracking == true &&
                            application.AllowUsageTracking != null)
                        {
                           application.UsageData.InitStartDate();
                           application.UsageData.Save();
                        }
                        else // remove usage data file, if it exists
                        {
                           System.IO.File.Delete(UsageData.UsageDataFile);
                        }

                        application.SaveSettings();
                     }

                     // Without a sign-up, the application exits and the account check does not
                     // run.
                     if (!Program.Instance.HasSignedUpForScreencast())
                     {
                        Application.Current.Shutdown();
                        return;
                    }
                    // check our master account status
                    bool needLogin = true;
                    // Repeats until CheckStatus succeeds; each AuthenticationException shows the
                    // login prompt before the next try.
                    while (needLogin)
                    {
                        try
                        {
                            application.AccountStatusChecker.CheckStatus();
                            needLogin = false;
                        }
                        catch (AuthenticationException)
                        {
                            LoginManager.PromptForMasterScreencastLogin();
                        }
                    }

                    // if free user, remind them for upsell
                    if (application.AccountStatusChecker.AccountStatus !=
                        AccountStatus.Pro)
                    {
                        // Shows the dialog only on exactly the third start, and only for accounts
                        // that are not Paid; the launcher owns the dialog.
                        bool show = application.StartupCount == 3;
                        if (show)
                        {
                           GoProStartupDialog goProStartupDialog = new GoProStartupDialog
                              {Owner = this};
                                goProStartupDialog.ShowDialog();
                        }
                    }
                  }
               }));
      }

      /// <summary>
      /// SystemEvents are static and keep their handlers, so the handlers are removed here.
      /// </summary>
      protected override void OnClosing(CancelEventArgs e)
      {
         SystemEvents.PowerModeChanged -= OnSystemEventsPowerModeChanged;
         SystemEvents.UserPreferenceChanged -= OnSystemEventsUserPreferenceChanged;
         _collapseTimer.Stop();
         if (!DisplaySettingsChanged)
         {
            Program.Instance.HistoryWindow.Close();
         }
         base.OnClosing(e);
      }

      /// <summary>
      /// Disposing the tray icon removes it from the notification area; the shutdown is skipped
      /// when DisplaySettingsChanged is set.
      /// </summary>
      protected override void OnClosed(EventArgs e)
      {
         base.OnClosed(e);
         if (_trayIcon != null)
         {
            _trayIcon.Dispose();
         }

         if (!DisplaySettingsChanged)
         {
            Application.Current.Shutdown();
         }
      }
      #endregion

      #region Capture hot key
      /// <summary>
      /// Unregisters first so that the same id, 100, can be registered again. Key.None leaves no
      /// hotkey registered and shows no warning; a failed registration shows the HotkeyBindError
      /// warning.
      /// </summary>
      public void SetCaptureHotKey(KeyGesture hotKeyGesture)
      {
         UnregisterCaptureKey();
         if ((hotKeyGesture.Key != Key.None) &&
             !(HotKey.RegisterHotkey(hotKeyGesture, this, 100)))
         {
            System.Windows.Forms.MessageBox.Show((string) TryFindResource("HotkeyBindError"),
                            App.GetResourceString("WarningHeader"),
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
         }
      }

      /// <summary>
      /// Uses the same id, 100, as SetCaptureHotKey.
      /// </summary>
      public void UnregisterCaptureKey()
      {
         HotKey.UnRegisterHotkey(this, 100);
      }
      #endregion
      #endregion
   }

   /// <summary>
   /// Gives the first endpoint of a ray line. It starts at the sun centre and moves back by the
   /// window's distance from the sun divided by 2.5: along X for Top or Bottom, along Y for Left or
   /// Right. The values are the sun centre, a window boundary point and the edge. For example, sun
   /// (100, 100), boundary (100, 350) and Left give a length of 250 / 2.5 = 100 and a start of
   /// (100, 0).
   /// </summary>
   public class SunRayStartConverter : IMultiValueConverter
   {

      #region IMultiValueConverter Members

      public object Convert(object[] values, Type targetType,
                                    object parameter, System.Globalization.CultureInfo culture)
      {
         if (targetType != typeof(Point))
            throw new InvalidOperationException("TargetType must be a Point!");

         Point sunCenter = (Point)values[0];
         Point windowBoundaryPos = (Point)values[1];
         DockSite dockAt = (DockSite)values[2];

         // The length of the ray will be the distance
         // the window is currently from the sun,
         // divided by 2.5.
         double length = (windowBoundaryPos - sunCenter).Length/2.5;

         double retX = sunCenter.X;
         double retY = sunCenter.Y;
         switch(dockAt)
         {
            case DockSite.Top:
            case DockSite.Bottom:
               retX -= length;
               break;
            case DockSite.Left:
            case DockSite.Right:
               retY -= length;
               break;
         }

         return (new Point(retX, retY));
      }

      public object[] ConvertBack(object value,
                                                Type[] targetTypes,
                                                object parameter,
                                                System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }
      #endregion
   }

   /// <summary>
   /// Mirror of SunRayStartConverter, moving forward by the same length; the same example gives
   /// (100, 200), so the line is centred on the sun.
   /// </summary>
   public class SunRayEndConverter : IMultiValueConverter
   {
      #region IMultiValueConverter Members

      public object Convert(object[] values, Type targetType,
                                    object parameter, System.Globalization.CultureInfo culture)
      {
         if (targetType != typeof(Point))
            throw new InvalidOperationException("TargetType must be a Point!");

         Point sunCenter = (Point)values[0];
         Point windowBoundaryPos = (Point)values[1];
         DockSite dockAt = (DockSite) values[2];

         // The length of the ray will be the distance
         // the window is currently from the sun,
         // divided by 2.5.
         double length = (windowBoundaryPos - sunCenter).Length / 2.5;

         double retX = sunCenter.X;
         double retY = sunCenter.Y;
         switch (dockAt)
         {
            case DockSite.Top:
            case DockSite.Bottom:
               retX += length;
               break;
            case DockSite.Left:
            case DockSite.Right:
               retY += length;
               break;
         }

         return (new Point(retX, retY));
      }

      public object[] ConvertBack(object value,
                                                Type[] targetTypes,
                                                object parameter,
                                                System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }
      #endregion
   }

   /// <summary>
   /// Gives the point halfway between the sun centre and the window boundary point: (100, 100) and
   /// (100, 350) give (100, 225).
   /// </summary>
   public class MidpointConverter : IMultiValueConverter
   {
      #region IMultiValueConverter Members

      public object Convert(object[] values, Type targetType,
                                    object parameter, System.Globalization.CultureInfo culture)
      {
         if (targetType != typeof(Point))
            throw new InvalidOperationException("Target Type must be a Point!");
         
         Point sunCenter = (Point)values[0];
         Point windowBoundaryPos = (Point) values[1];

         return (new Point
         {
            X = 0.5 * (sunCenter.X + windowBoundaryPos.X),
            Y = 0.5 * (sunCenter.Y + windowBoundaryPos.Y)
         });
      }

      public object[] ConvertBack(object value,
                                                Type[] targetTypes,
                                                object parameter,
                                                System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }
      #endregion
   }
}
