/*
 * Base window for notification toasts that hide themselves after a delay and position themselves
 * beside the launcher or the taskbar. A DispatcherTimer hides the toast when it ticks, after four
 * seconds unless DisplayTime changes it. Show starts the timer, Hide stops it, and it pauses while
 * the mouse is over the window. Content set through ToastContent has its OK and Cancel events
 * wired, but these end the window only when it runs as a dialog. On load the window positions
 * itself using its actual size, and it detaches from system power events when it closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using ObsaDex.Jing.Engine;
using ObsaDex.Win32Interop;
using Microsoft.Win32;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Abstract base class for toast windows. Toasts are notification popups that
	/// are usually displayed for a match amount of time in order to notify the
	/// user of events that have occurred in the program.
	/// </summary>
    public abstract class ToastBase : Window
    {
        /// <summary>
        /// Set to true by ShowDialog and back to false by the next Show. It blocks the timer
        /// restart on mouse leave and decides whether content events set DialogResult.
        /// </summary>
        bool _isModal;
        bool _wasOpen;
        DispatcherTimer _hideTimer;

		#region Constructor
		/// <summary>
		/// Constructor. Initializes new <see cref="ToastBase"/> instance.
		/// </summary>
        public ToastBase()
        {
            _isModal = false;
            _hideTimer = new DispatcherTimer();
            _hideTimer.Interval = TimeSpan.FromSeconds(4);
            _hideTimer.Tick += HideTimerTick;  
            
            // SystemEvents is static and keeps this window reachable until OnClosing removes the
            // handler.
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

			// Positioning waits for Loaded because it needs ActualWidth and ActualHeight, which
			// are zero before layout.
			Loaded += OnLoaded;
        }
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the amount of time that the toast is displayed.
		/// </summary>
		/// <value>The display time elapsed for the toast.</value>
        public TimeSpan DisplayTime
        {
            get { return _hideTimer.Interval; }
            set { _hideTimer.Interval = value; }
        }

		/// <summary>
		/// Sets the content contained inside the toast window.
		/// </summary>
		/// <remarks>This is the mechanism that programmers will use to change the toasts
		/// content. Derived classes should override the <see cref="OnSetContent"/> method
		/// to handle this correctly in a derived class.</remarks>
		/// <value>The content panel for the toast window.</value>
        public Panel ToastContent
        {
            set { OnSetContent(value); }
        }
		#endregion

		#region Event handlers
		public void OnLoaded(Object sender, RoutedEventArgs args)
		{
			PositionWindow();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Resets the toast as a non-model window and displays it.
		/// </summary>
        public void Show()
        {
            _isModal = false;
            // Show, ShowDialog and Hide hide Window's methods with new, so the timer handling
            // applies only when they are called through a ToastBase-typed reference.
            _hideTimer.Start();
            base.Show();
        }

		/// <summary>
		/// Displays the toast as a dialog.
		/// </summary>
		/// <returns><see langword="true"/> if <see cref="DialogResult"/> was set to <see langword="true"/>,
		/// <see langword="false"/> if the result of <see cref="DialogResult"/> is <see langword="false"/>,
		/// otherwise <see langword="null"/>.</returns>
        public new bool? ShowDialog()
        {
            // No timer is started here, so a modal toast stays until its content or the caller
            // sets DialogResult.
            _isModal = true;
            return base.ShowDialog();
        }

		/// <summary>
		/// Hides the toast window after stopping the toast display timer.
		/// </summary>
        public void Hide()
        {
            _hideTimer.Stop();
            base.Hide();
        }
		#endregion

		#region Protected methods
		/// <summary>
		/// Sets the content for the toast window. This method handles the <see cref="CancelEvent"/>
		/// and the <see cref="OKEvent"/> toast events. This is a protect method that derived classes may override.
		/// </summary>
		/// <param name="content">The content panel.</param>
        protected virtual void OnSetContent(Panel content)
        {
            if(content != null)
            {
                // Content that does not implement IToastDialogContent is accepted but gets no
                // event wiring. The base method does not put the panel into the window.
                IToastDialogContent toastContent = content as IToastDialogContent;
                if(toastContent != null)
                {
                    toastContent.CancelEvent += OnToastDlgContentCancelled;
                    toastContent.OKEvent += OnToastDlgContentOK;
                }
            }
        }

		/// <summary>
		/// Handles the <see cref="DispatcherTimer.Tick"/> event.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event args.</param>
        protected virtual void HideTimerTick(object sender, EventArgs e)
        {
            Hide();
        }
		#endregion

		#region Private methods
		void PositionWindow()
		{
			// The toast goes near the launcher when it is visible, and otherwise (or before the
			// launcher exists) into a corner of the work area by the taskbar.
			Launcher launcher = Program.Instance.LauncherWindow;
                
			if( launcher != null && launcher.Visibility == Visibility.Visible) {
				PositionNearLauncher();
			}
			else {
				PositionNearTaskBar();
			}
		}

		void PositionNearLauncher()
		{
			Point center = Program.Instance.LauncherWindow.CenterOfSun;
			Size size = Program.Instance.LauncherWindow.Size;
			DockSite edge = Program.Instance.LauncherWindow.Location.Edge;

			Size selfSize = new Size(ActualWidth, ActualHeight);
			Point location = new Point();

			// Along the docked edge the toast is centred on CenterOfSun. Across it, the toast sits
			// half a launcher in from the edge on the screen side: above for Bottom, below for
			// Top, left for Right and right for Left. For Bottom with centre (500, 700), launcher
			// height 100 and a 200 by 80 toast, it goes to (400, 570).
			switch( edge )
			{
				case DockSite.Bottom:
					location.X = center.X - 0.5 * selfSize.Width;
					location.Y = center.Y - 0.5 * size.Height - selfSize.Height;
					break;
				case DockSite.Top:
					location.X = center.X - 0.5 * selfSize.Width;
					location.Y = center.Y + 0.5 * size.Height;
					break;
				case DockSite.Right:
					location.X = center.X - 0.5 * size.Width - selfSize.Width;
					location.Y = center.Y - 0.5 * selfSize.Height;
					break;
				case DockSite.Left:
					location.X = center.X + 0.5 * size.Width;
					location.Y = center.Y - 0.5 * selfSize.Height;
					break;
			}

			Left = location.X;
			Top = location.Y;
		}

		void PositionNearTaskBar()
		{
			APPBARDATA barData = new APPBARDATA();
			// Asks the shell which screen edge the taskbar is on; only uEdge of the reply is used.
			Shell32.SHAppBarMessage(Shell32.AppBarMessage.GetTaskbarPos, ref barData);
			Rect workArea = SystemParameters.WorkArea;
			const double offset = 3.0;
			Shell32.TaskBarEdge edge = (Shell32.TaskBarEdge)barData.uEdge;

			// Each case keeps the toast 3 units inside a work area corner next to the taskbar, and
			// an unlisted edge leaves Left and Top unchanged. For a bottom taskbar, a 1920 by 1040
			// work area and a 300 by 100 toast, it goes to (1617, 937).
			switch( edge )
			{
				case Shell32.TaskBarEdge.ABE_LEFT:			// left
					Left = workArea.Left + offset;
					Top = workArea.Bottom - ActualHeight - offset;
					break;
				case Shell32.TaskBarEdge.ABE_RIGHT:			// right
					Left = workArea.Right - ActualWidth - offset;
					Top = workArea.Bottom - ActualHeight - offset;
					break;
				case Shell32.TaskBarEdge.ABE_TOP:			// top
					Left = workArea.Right - ActualWidth - offset;
					Top = workArea.Top + offset;
					break;
                case Shell32.TaskBarEdge.ABE_BOTTOM:		// bottom
					Left = workArea.Right - ActualWidth - offset;
					Top = workArea.Bottom - ActualHeight - offset;
					break;
			}
		}
		#endregion

		#region Protected event handlers
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            // The countdown pauses while the pointer is over the toast. Leaving restarts it from
            // the full interval, but never for a modal toast.
            _hideTimer.Stop();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            if (_isModal == false)
            {
                _hideTimer.Start();
            }
            base.OnMouseLeave(e);
        }

		/// <summary>
		/// Handles the <see cref="Window.Closing"/> event.
		/// </summary>
		/// <param name="e">The event args.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            _hideTimer.Stop();
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            base.OnClosing(e);
        }

        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            // On suspend, a visible toast is hidden, which also stops its timer.
            if (e.Mode == PowerModes.Suspend)
            {                
                if (IsVisible == true)
                {
                    _wasOpen = true;
                    Hide();
                }
            }
            else if (e.Mode == PowerModes.Resume)
            {
                if (_wasOpen == true && IsVisible == false)
                {
                    _wasOpen = false;
                    if (_isModal)
                    {
                        ShowDialog();
                    }
                    else
                    {
                        Show();
                    }
                }
            }
        }

		/// <summary>
		/// Handles the <see cref="IToastDialogContent.CancelEvent"/>.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event arguments.</param>
        void OnToastDlgContentCancelled(object sender, EventArgs e)
        {
            // Setting DialogResult on a window not shown with ShowDialog throws
            // InvalidOperationException, so non-modal toasts ignore the content's OK and Cancel
            // events.
            if (_isModal)
                DialogResult = false;
        }

		/// <summary>
		/// Handles the <see cref="IToastDialogContent.OKEvent"/>.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event arguments.</param>
        void OnToastDlgContentOK(object sender, EventArgs e)
        {
            if (_isModal)
                DialogResult = true;
        }
		#endregion
    }
}
