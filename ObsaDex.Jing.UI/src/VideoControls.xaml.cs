/*
 * Drives a screen-recording session from a small toolbar window and forwards the user's commands
 * to the injected IVideoCapturer. The constructor crops the first frame and subscribes to the
 * capturer's events. OnLoaded then registers the window hook and hotkeys, places the toolbar,
 * initializes the capturer and shows a VideoRecordingHighlight. Capture starts only when that
 * highlight raises CountDownCompleteEvent. Before that point, _isRecording is false and the
 * buttons cancel or restart the countdown; after it, they pause, resume, stop, restart or abort
 * the capture. Any end-of-capture event closes the window, and closing restores the launcher's
 * capture hotkey.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Forms;
using ObsaDex.Jing.Engine;
using ObsaDex.ScreenRecorder;
using ObsaDex.Win32Interop;
using MessageBox = System.Windows.Forms.MessageBox;
using Rectangle = System.Windows.Int32Rect;
using StackPanel = System.Windows.Controls.StackPanel;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for VideoControls.xaml
	/// </summary>
	public partial class VideoControls : Window
	{
	    #region Events
	    /// <summary>
	    /// Raised only while _isRecording is false. Cancel raises it, and so do stop, record and
	    /// pause clicked before capture starts; each caller checks for subscribers first because
	    /// CleanUpAndCallCanceledEvent invokes it without a check.
	    /// </summary>
	    public event EventHandler<EventArgs> CountDownCanceledEvent;
		public event EventHandler<EventArgs> CountDownRestartedEvent;
		#endregion

		#region Properties

		/// <summary>
		/// Null when DataContext is not an IVideoRecordingVm; whatever it yields is passed on as
		/// the highlight's DataContext.
		/// </summary>
		private IVideoRecordingVm VideoRecordingVm
		{
			get{return DataContext as IVideoRecordingVm;}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Fraction of progress from which the timer counts down; for example, progress 0.82 with
		/// MaxTime 5:00 and ElapsedTime 4:06 shows 0:54 remaining and switches the bar to the
		/// last-minute background.
		/// </summary>
		private const double LAST_MINUTE_PERCENT = 0.8;

		/// <summary>
		/// Registered under ids 200 and 201 in RegisterHotKeys; UnregisterHotKeys and WndProc rely
		/// on those same ids and gestures.
		/// </summary>
		private KeyGesture _pauseRecordHotKeyGesture = new KeyGesture(Key.F8);
		private KeyGesture _stopHotKeyGesture = new KeyGesture(Key.F7);

		private bool _muted;
		private readonly IVideoCapturer _capturer;
		private System.Drawing.Rectangle _drawRecordRect;
		private readonly Launcher _launcher;

		/// <summary>
		/// Set only in OnCountDownComplete; it decides whether every button and hotkey acts on the
		/// capture or on the countdown.
		/// </summary>
		private bool _isRecording;
		/// <summary>
		/// Set by restart or cancel during the countdown, so a countdown completion arriving after
		/// the window has begun closing does not start capturing.
		/// </summary>
		private bool _hasAbortedDuringCountDown;

	    private VideoRecordingHighlight _videoRecordingHighlight;
		#endregion

		/// <summary>
		/// Crops the first frame from the desktop capture in client-area coordinates, but keeps the
		/// recording rectangle in screen-area coordinates; both are truncated to ints by the casts.
		/// </summary>
		public VideoControls(RichSelection selection, IVideoCapturer capturer, Launcher launcher)
		{
			InitializeComponent();

			_capturer = capturer;
			_launcher = launcher;

			Rectangle cropRectangle = new Rectangle((int) selection.SelectedClientArea.Left, (int) selection.SelectedClientArea.Top,
			                                        (int) selection.SelectedClientArea.Width,
			                                        (int) selection.SelectedClientArea.Height);

			CroppedBitmap firstFrameOfVideo = new CroppedBitmap(selection.DesktopCapture, cropRectangle);
			// Freezing makes the bitmap read-only so the capturer can use it from other threads.
			firstFrameOfVideo.Freeze();

			_capturer.FirstFrameOfVideo = firstFrameOfVideo;

			_capturer.CaptureProgess += OnRecorderProgress;
			_capturer.CaptureRestarted += OnRecordingEnded;
			_capturer.CaptureCanceled += OnRecordingEnded;
			_capturer.CaptureCompleted += OnRecordingEnded;

		    var selectionScreenArea = selection.SelectedScreenArea;
			_drawRecordRect = new System.Drawing.Rectangle((int)selectionScreenArea.Left,
			                                               (int)selectionScreenArea.Top, 
                                                           (int)selectionScreenArea.Width, 
                                                           (int)selectionScreenArea.Height);
		}

		private void RemoveControlsCaptureHandlers()
		{
			_capturer.CaptureProgess -= OnRecorderProgress;
			_capturer.CaptureRestarted -= OnRecordingEnded;
			_capturer.CaptureCanceled -= OnRecordingEnded; ;
			_capturer.CaptureCompleted -= OnRecordingEnded;
		}

		/// <summary>
		/// Order matters: the HWND only exists once the window is loaded, the hook must be added
		/// before the capturer is initialized with that HWND, and the mute state can only be read
		/// after Initialize reports AudioDeviceFound.
		/// </summary>
		public void OnLoaded(object sender, RoutedEventArgs e)
		{
			_launcher.UnregisterCaptureKey();

			IntPtr controlsHWND = new WindowInteropHelper(this).Handle;
			HwndSource source = HwndSource.FromHwnd(controlsHWND);
			source.AddHook(WndProc);
            
            if (_capturer.Settings.UseVideoHotKeys)
            {
                RegisterHotKeys();
            }

            // Position the VideoControls near the selection

            Size controlsSize = ScaleUI.UpScaleSize(new Size((int)ActualWidth, (int)ActualHeight));
            Rect drawingArea = new Rect(_drawRecordRect.X, _drawRecordRect.Y, _drawRecordRect.Width, _drawRecordRect.Height);
            // Grows the rectangle by 4 on every side: a 100x50 area at (10,20) becomes 108x58 at
            // (6,16), so the placement avoids the border drawn around the selection.
            drawingArea.Inflate(4, 4);
            Rect recordingArea = new Rect(drawingArea.X, drawingArea.Y, drawingArea.Width, drawingArea.Height);
            Point point = SelectionWindow.GetIdealPosition(recordingArea, controlsSize, 0);
            
            // When the best position still puts the toolbar inside the recorded area, the toolbar
            // is made semi-transparent so the recording underneath stays visible.
            if (recordingArea.Contains(new Point(point.X + 1, point.Y + 1))) Opacity = 0.6;

            ScaleUI.DownScalePoint(ref point);

            _capturer.Initialize(_drawRecordRect, controlsHWND);

            _muteButton.IsEnabled = _capturer.AudioDeviceFound;
            String muteText = (String)TryFindResource("NoMicDetected");
            var color = Colors.Red;

            if (_muteButton.IsEnabled)
            {
                _muted = _capturer.Settings.Mute;

                if (_muted) // set mute to whatever state we left it in last time.
                {
                    _muteButton.Visibility = Visibility.Collapsed;
                    _unmuteButton.Visibility = Visibility.Visible;
                    muteText = (String)TryFindResource("Mute");
                    color = Color.FromArgb(255, 255, 156, 0);
                }
                else
                {
                    _unmuteButton.Visibility = Visibility.Collapsed;
                    _muteButton.Visibility = Visibility.Visible;
                    muteText = (String)TryFindResource("MicOn");
                    color = Colors.Lime;
                }
            }
            _pauseButton.ToolTip = _capturer.Settings.UseVideoHotKeys ? ((String)TryFindResource("Pause") + " (" + HotKey.KeyGestureToString(_pauseRecordHotKeyGesture) + ")") : (String)TryFindResource("Pause");
            _stopButton.ToolTip = _capturer.Settings.UseVideoHotKeys ? ((String)TryFindResource("Stop") + " (" + HotKey.KeyGestureToString(_stopHotKeyGesture) + ")") : (String)TryFindResource("Stop");
            _recordButton.ToolTip = _capturer.Settings.UseVideoHotKeys ? ((String)TryFindResource("Resume") + " (" + HotKey.KeyGestureToString(_pauseRecordHotKeyGesture) + ")") : (String)TryFindResource("Resume");

            // Buttons stay disabled until the countdown completes, and WndProc ignores the hotkeys
            // until then as well.
            _pauseButton.IsEnabled = false;
            _recordButton.IsEnabled = false;
            _stopButton.IsEnabled = false;

            Left = point.X;
            Top = point.Y;
            _videoRecordingHighlight = new VideoRecordingHighlight(this);
            _videoRecordingHighlight.DataContext = VideoRecordingVm;
            if (VideoRecordingVm != null)
            {
                VideoRecordingVm.ErrorCaught += OnWebCamError;
            }
            _videoRecordingHighlight.CountDownCompleteEvent += OnCountDownComplete;
            _videoRecordingHighlight.SetDisplayRect(ScaleUI.TranslateDownScaleRectangle(_drawRecordRect));
            _videoRecordingHighlight.SetMuteStatus(muteText, color);
            _videoRecordingHighlight.Show();
        }

	    /// <summary>
	    /// Undoes OnLoaded: the video hotkeys are released, the launcher's capture hotkey that was
	    /// unregistered on load is restored, and the highlight window is closed with this window.
	    /// </summary>
	    protected override void OnClosing(CancelEventArgs e)
	    {
            UnregisterHotKeys();

            _launcher.SetCaptureHotKey(_launcher.Settings.CaptureHotKey);

            RemoveControlsCaptureHandlers();
            if (VideoRecordingVm != null)
            {
                VideoRecordingVm.ErrorCaught -= OnWebCamError;
                VideoRecordingVm.Kill();
            }
            _videoRecordingHighlight.Close();
	    }

        /// <summary>
        /// Shows the warning at most once per run by clearing the program-wide flag. The stop
        /// gesture is attempted only after the pause gesture registers.
        /// </summary>
        private void RegisterHotKeys()
        {
            if (!HotKey.RegisterHotkey(_pauseRecordHotKeyGesture, this, 200))
            {
                if (Program.Instance.DisplayVideoControlsBindError)
                {
                    MessageBox.Show(App.GetResourceString("PauseRecordKeyBindError") + "\n\n" + App.GetResourceString("FutureBindError"), App.GetResourceString("NoticeHeader"),
                                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Program.Instance.DisplayVideoControlsBindError = false;
                }
            }
            else if (!HotKey.RegisterHotkey(_stopHotKeyGesture, this, 201))
            {
                if (Program.Instance.DisplayVideoControlsBindError)
                {
                    MessageBox.Show(App.GetResourceString("StopKeyBindError") + "\n\n" + App.GetResourceString("FutureBindError"), App.GetResourceString("NoticeHeader"),
                                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Program.Instance.DisplayVideoControlsBindError = false;
                }
            }
        }

        /// <summary>
        /// Shows the WebCamProblem resource text with the exception details, modally over this
        /// window.
        /// </summary>
        private void OnWebCamError(object sender, ErrorEventArgs e)
        {
            var warningWindow = new WarningWithDetails((string)TryFindResource("WebCamProblem"), e.CaughtException);
            warningWindow.ShowDialog(this);
        }

        private void UnregisterHotKeys()
        {
            HotKey.UnRegisterHotkey(this, 200);
            HotKey.UnRegisterHotkey(this, 201);
        }

        /// <summary>
        /// Starts capturing and enables the buttons only if the user has not cancelled or restarted
        /// during the countdown.
        /// </summary>
        private void OnCountDownComplete(object sender, EventArgs e)
        {
            if (!_hasAbortedDuringCountDown)
            {
                _isRecording = true;
                _capturer.Capture();
                _pauseButton.IsEnabled = true;
                _recordButton.IsEnabled = true;
                _stopButton.IsEnabled = true;
            }
        }

		private void OnRecorderProgress(Object sender, EventArgs e)
		{
			RecorderProgressEventArgs progressArgs = e as RecorderProgressEventArgs;

			// BeginInvoke moves the UI update onto this window's dispatcher, so the capturer may
			// raise progress from any thread.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
				{
					_videoProgress.Value = progressArgs.Progress;

					String elapsedTimeInfo;
					TimeSpan timeToDisplay;

					if(progressArgs.Progress < LAST_MINUTE_PERCENT)
					{
						timeToDisplay = progressArgs.ElapsedTime;
						elapsedTimeInfo = TryFindResource("VideoTimerElapsed") as String;
					}
					else
					{
						timeToDisplay = progressArgs.MaxTime - progressArgs.ElapsedTime;
						elapsedTimeInfo = TryFindResource("VideoTimerRemaining") as String;
						_videoProgress.Background = TryFindResource("LastMinuteProgressBackground") as Brush;
					}

					// Shows only the TimeSpan's Minutes and Seconds components, for example 2:07
					// plus the elapsed or remaining label.
					_recordTimeDisplay.Text = String.Format("{0:0}:{1:00} {2}", timeToDisplay.Minutes, timeToDisplay.Seconds, elapsedTimeInfo);
				}));
		}

		private void OnClickStop(object sender, RoutedEventArgs e)
		{
			if(_isRecording)
			{
				_capturer.Stop();
			}
			else if(CountDownCanceledEvent != null)
			{
				CleanUpAndCallCanceledEvent();
			}
		}

		private void OnClickRecord(object sender, RoutedEventArgs e)
		{
			if(_isRecording)
			{
				// Resume acts only from Paused, so repeated clicks or hotkey presses while
				// capturing do nothing.
				if (_capturer.CaptureState == RecorderCaptureState.Paused)
				{
					_capturer.Resume();
					_videoRecordingHighlight.Resume();
					_recordButton.Visibility = Visibility.Collapsed;
					_pauseButton.Visibility = Visibility.Visible;
				}
			}
			else if (CountDownCanceledEvent != null)
		    {
		        CleanUpAndCallCanceledEvent();
		    }
		}

		private void OnClickPause(object sender, RoutedEventArgs e)
		{
            if (_isRecording)
            {
                if (_capturer.CaptureState == RecorderCaptureState.Capturing)
                {
                    _capturer.Pause();
                    _videoRecordingHighlight.Pause();
                    _pauseButton.Visibility = Visibility.Collapsed;
                    _recordButton.Visibility = Visibility.Visible;
                }
            }
            else if (CountDownCanceledEvent != null)
		    {
		       CleanUpAndCallCanceledEvent(); 
		    }
		}

		private void OnClickRestart(object sender, RoutedEventArgs e)
		{
			if(_isRecording)
			{
				_capturer.Restart();
			}
			else
			{
				// Marks the abort before closing so that a later countdown completion is ignored;
				// the recorder is destroyed before restart listeners run.
				_hasAbortedDuringCountDown = true;

				//Abort existing countdown. 
				if(CountDownRestartedEvent != null)
				{
					_capturer.DestroyRecorder();
					CountDownRestartedEvent(this, null);
					this.Close();
				}
			}
		}

		private void OnClickCancel(object sender, RoutedEventArgs e)
		{
			if(_isRecording)
			{
				_capturer.Abort();
			}
			else
			{
				_hasAbortedDuringCountDown = true;
				//Abort existing countdown
				if(CountDownCanceledEvent != null)
				{
					CleanUpAndCallCanceledEvent();
				}
			}
		}

	    /// <summary>
	    /// Destroys the recorder before notifying listeners, then closes the window, which in turn
	    /// closes the highlight and restores hotkeys.
	    /// </summary>
	    private void CleanUpAndCallCanceledEvent()
	    {
            _capturer.DestroyRecorder();
            CountDownCanceledEvent(this, null);
            Close();
	    }

		/// <summary>
		/// Close is queued on the dispatcher because capture events may arrive off the UI thread.
		/// The handlers are removed right away so no further progress updates are handled.
		/// </summary>
		private void OnRecordingEnded(Object sender, EventArgs e) // Includes: RecordingCanceled, RecordingCompleted, RecordingRestarted
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
			                                                                       	{
			                                                                       		Close();
			                                                                       	}));

			RemoveControlsCaptureHandlers();
		}

		private void OnClickMute(object sender, RoutedEventArgs e)
		{
			// The toggle state lives only in _muted; the capturer and the highlight text are both
			// driven from it.
			_muted = !_muted;
			_capturer.MuteAudio(_muted);
			
			if (_muted)
			{
				_muteButton.Visibility = Visibility.Collapsed;
				_unmuteButton.Visibility = Visibility.Visible;

				if(_videoRecordingHighlight != null)
				{
				    _videoRecordingHighlight.SetMuteStatus((String)TryFindResource("Mute"),System.Windows.Media.Color.FromArgb(255, 250, 156, 0));
				}
			}
			else
			{
				_unmuteButton.Visibility = Visibility.Collapsed;
				_muteButton.Visibility = Visibility.Visible;

			    if(_videoRecordingHighlight != null)
			    {
			        _videoRecordingHighlight.SetMuteStatus((string) TryFindResource("MicOn"),System.Windows.Media.Color.FromArgb(255, 0, 250, 0));
			    }
			}
		}

		private void OnBeginDrag(Object sender, System.Windows.Input.MouseEventArgs e)
		{
			// DragMove requires the left button to be down, so the check keeps it from being
			// called otherwise.
			if(e.LeftButton == MouseButtonState.Pressed)
			{
				e.Handled = true;
				this.DragMove();
			}
		}

		/// <summary>
		/// Hooked in OnLoaded. Application messages go to the capturer; hotkeys act only while
		/// recording, and the pause gesture toggles pause or resume according to which of the two
		/// buttons is visible.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			switch (msg)
			{
				case 0x8001:		// WM_APP + 1
					_capturer.NotifyRecorder();
					handled = true;
					break;
				default:
					switch ((User32.WindowMessage) msg)
					{
						case User32.WindowMessage.WM_HOTKEY:
							if(_isRecording)
							{

								if(HotKey.DoesMatchLParam(_pauseRecordHotKeyGesture, lParam))
								{
									if(_pauseButton.Visibility == Visibility.Visible)
									{
										OnClickPause(this, new RoutedEventArgs());
									}
									else
									{
										OnClickRecord(this, new RoutedEventArgs());
									}
									handled = true;
								}
								else if(HotKey.DoesMatchLParam(_stopHotKeyGesture, lParam))
								{
									OnClickStop(this, new RoutedEventArgs());
									handled = true;
								}
							}
							break;
					}
					break;
			}

			return IntPtr.Zero;
		}
	}

    public class GreaterThanConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Parses both the bound value and the converter parameter through ToString, and anything
        /// that fails to parse counts as 0; for example "75" with parameter "60" gives true, and a
        /// non-numeric parameter compares against 0.
        /// </summary>
        public object Convert(object currentValueAsObject, Type targetType, object maxValueAsObject, System.Globalization.CultureInfo culture)
        {
            double currentValue = 0;
            double.TryParse(currentValueAsObject.ToString(), out currentValue);

            double maxValue = 0;
            double.TryParse(maxValueAsObject.ToString(), out maxValue);

            return currentValue > maxValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }  
}
