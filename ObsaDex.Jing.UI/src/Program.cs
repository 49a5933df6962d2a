/*
 * Runs the application as one Program object. Main checks for another running instance, loads
 * settings, builds the windows, runs the WPF message loop, then saves settings and can relaunch
 * the process. A capture goes from LaunchCapture through the selection window's SelectionEnded
 * event to an immediate image preview or to a video recording that the capturer's events end;
 * _isCapturing and _selectedRestartRectangle carry state across those steps. Share and delete
 * requests from ProgramImpl go to the communication manager, whose completion events come back
 * here. Account checks swap free and pro factories, and a move into or out of Pro restarts the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Diagnostics;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI.Properties;
using ObsaDex.ScreenRecorder;
using ObsaDex.Win32Interop;
using System.Windows.Media;
using Microsoft.Win32;
using ObsaDex.Net.Rest;
using ObsaDex.Jing.UI.FlickrShare;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// The only instance comes from the static field initializer of _theInstance and is reached
	/// through Instance. The constructor is private, so no second Program can subscribe to the same
	/// system and ProgramImpl events.
	/// </summary>
	internal class Program
	{
		#region Fields

		/// <summary>
		/// Holds settings, history, the communication manager and the free or pro factory. Most
		/// state and services in this class are reached through it. It is built before the
		/// constructor body runs, so the constructor can already hook its ShareEvent and
		/// DeleteEvent.
		/// </summary>
		private ProgramImpl _programImpl = new ProgramImpl(new PreviewWindowFactory(), new UserWarningDlgs());
		/// <summary>
		/// Static because the static Main creates it and the static tick handler uses it. It is
		/// started with a one-day interval and is never stopped here.
		/// </summary>
		private static DispatcherTimer UpdateCheckTimer;
		/// <summary>
		/// Null until UnlockProFeatures turns on periodic checks, and null again after
		/// TurnOffPeriodicAccountStatusChecks. A null timer therefore means no periodic check is
		/// scheduled.
		/// </summary>
		private DispatcherTimer _accountStatusCheckTimer;
		private readonly TimeSpan _accountStatusCheckInterval = new TimeSpan(24, 0, 0);

		/// <summary>
		/// Set once in Main. Restart, the display-change handler and the unhandled-exception hook
		/// use it.
		/// </summary>
		private static App _application = null;
		private static Program _theInstance = new Program();

		private IVideoCapturer _videoCapturer;
		/// <summary>
		/// Guards LaunchCapture, LaunchMediaManager and LaunchPreferences against running during a
		/// capture. It is cleared by the image path, by the cancel and completion handlers and
		/// before a restart, but it stays true for the whole length of a video recording.
		/// </summary>
		private bool _isCapturing = false;
		private SelectionWindow _selectionWindow;
		private Launcher _launcher;

		private HistoryWindow _history;
		private Preferences _preferences;
		private UsageData _appUsageData;
		private string _dataStoreDirectory = string.Empty;

		private UpdateChecker _updateChecker;
		private AccountStatusChecker _accountStatusChecker;
		private IRestApiUrlProvider _updaterUrlProvider = new UpdaterUrlProvider();
		private Version _currentVersion;
		private AssemblyCopyrightAttribute _currentCopyRight;

		private bool _displayVideoControlsBindError = true;

		// This will be the lastest rectangle selected. We use this instead of relying on the RestartRecording functionality in screen recorder
		// because we have to recreate the VideoControls anyway
		private Rect _selectedRestartRectangle = Rect.Empty;

		/// <summary>
		/// Created once in CreateWindows. It is shown for uploads in AsyncShareHandler, used for
		/// update downloads and hidden when a capture starts.
		/// </summary>
		private ProgressWindow _progressWindow;
		/// <summary>
		/// Stays referenced for the life of the process so the named mutex stays owned. Main
		/// releases it only just before a restart.
		/// </summary>
		private static Mutex _appMutex;
		/// <summary>
		/// Set only by Restart. Main reads it after the message loop ends to decide whether to
		/// relaunch.
		/// </summary>
		private static bool _restartOnExit;

		#endregion

		#region Properties

		public IRestApiUrlProvider UpdaterUrl
		{
			get { return _updaterUrlProvider; }
		}

		public bool AddOfficeButtonToDefaults
		{
			set { _programImpl.AddOfficeButtonAsDefault = value; }
		}

		internal CommunicationManager CommunicationManager
		{
			get { return _programImpl.CommMgr; }
		}

		public static Program Instance
		{
			get { return _theInstance; }
		}

		public bool IsCapturing
		{
			get { return _isCapturing; }
		}

		public SelectionWindow SelectionWindow
		{
			get { return _selectionWindow; }
		}

		public Launcher LauncherWindow
		{
			get { return _launcher; }
		}

		/// <summary>
		/// Built on first access, so the history window exists only once something has asked for
		/// it.
		/// </summary>
		public HistoryWindow HistoryWindow
		{
			get
			{
				if (_history == null)
				{
					_history = new HistoryWindow(_programImpl.HistoryImpl);
				}

				return _history;
			}
		}

		public UsageData UsageData
		{
			get { return _appUsageData; }
			set { _appUsageData = value; }
		}

		public UpdateChecker UpdateChecker
		{
			get { return _updateChecker; }
		}

		public AccountStatusChecker AccountStatusChecker
		{
			get { return _accountStatusChecker; }
		}

		public Version Version
		{
			get { return _currentVersion; }
		}

		public string CopyRight
		{
			get { return _currentCopyRight.Copyright; }
		}

		/// <summary>
		/// Computed once on first read by joining JingDefines.SettingsDirectory and "DataStore"
		/// with a backslash, then cached.
		/// </summary>
		public string DataStoreDirectory
		{
			get
			{
				if (string.IsNullOrEmpty(_dataStoreDirectory))
				{
					_dataStoreDirectory = JingDefines.SettingsDirectory + @"\" + "DataStore";
				}

				return _dataStoreDirectory;
			}
		}

		public bool DisplayVideoControlsBindError
		{
			get { return _displayVideoControlsBindError; }
			set { _displayVideoControlsBindError = value; }
		}

		public ProgressWindow ProgressWindow
		{
			get { return _progressWindow; }
		}
		#endregion

		#region Constructor, Destructor, and Singleton Instance

		/// <summary>
		/// Runs before Main creates any window. The version is read first because the UpdateChecker
		/// takes it, and the service base URLs come from application settings before any service is
		/// used.
		/// </summary>
		private Program()
		{
			// Initialize the updater
			_currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
			_currentCopyRight = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
			_updateChecker = new UpdateChecker(new RestApiProvider(), UpdaterUrl, ObsaDex.Jing.UI.Properties.Settings.Default.UpdaterApplicationGuid, _currentVersion, new WrappedWebClient());

			JingDefines.PurchasePageUri = new Uri(Properties.Settings.Default.PurchasePageUrl);
			JingDefines.AccountStatusCheckUri = new Uri(Properties.Settings.Default.PurchaseRecordStoreUrl);
			FlickrNet.Flickr.DefaultBaseUri = new Uri(Properties.Settings.Default.FlickrServiceUrl);
			Google.GData.YouTube.YouTubeService.DefaultBaseUri = new Uri(Properties.Settings.Default.YouTubeServiceUrl);

			// Initialize the account status checker
			IPurchaseRecordQuery recordQuery = new PurchaseRecordQuery(JingDefines.AccountStatusCheckUri);
			_accountStatusChecker = new AccountStatusChecker(recordQuery);
			// This startup handler calls LockProFeatures or UnlockProFeatures, which both set
			// SelectionWindow.DataContext. It therefore depends on CreateWindows having run before
			// the checker raises the event. CheckAccountStatusAsync later swaps this handler out.
			_accountStatusChecker.AccountStatusChanged += OnStartupAccountStatusChanged;

            // Listen for screenchanges
            SystemEvents.DisplaySettingsChanged += new EventHandler(OnSystemEventsDisplaySettingsChanged);
            // Listen for session changes
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);

			//Listen for asynch share and delete events
			_programImpl.ShareEvent += AsyncShareHandler;
			// A share or delete that ProgramImpl raises, for example from a preview window or the
			// history, ends up in AsyncShareHandler or DeleteHandler below.
			_programImpl.DeleteEvent += DeleteHandler;

			StringResourceFactory.StringFactory = new StringResourceFactoryImpl();
		}

        [STAThread]
		private static void Main(string[] Args)
		{
			// Windows Forms visual styles and text rendering must be set before any Forms window
			// is created, and Restart relies on the Forms Application class.
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			// The App exists before the single-instance check because the "already running"
			// message reads its text through App.GetResourceString.
			_application = new App();

			// When another process holds the mutex, this one shows the notice and returns without
			// running the message loop or touching settings.
			if (IsFirstInstance() == false)
			{
				StyledMessageBox.Show(App.GetResourceString("AlreadyRunning") + "\r\n\r\n" +
					App.GetResourceString("CheckTaskManager"), App.GetResourceString("NoticeHeader"));
				return;
			}
			
			ScreencastApi.InitalizeApi(Properties.Settings.Default.ServiceUrl);
			ScreencastTarget.WebsiteUrl = Properties.Settings.Default.WebsiteUrl;

			// Leftover temp files are removed before settings are loaded and before any capture
			// can create new ones.
			Instance.ClearTempFolder();

			//We need to check for this here for now
			bool splashMe = false;
			bool officeButton = false;
			// Matches are exact and case-sensitive, and a flag can appear anywhere among the
			// arguments. For example, "/office /splash" sets both flags, while "/Splash" sets
			// neither.
			foreach( string s in Args )
			{
				splashMe = splashMe || s.Equals("/splash");
				officeButton = officeButton || s.Equals("/office");
			}
			Instance.AddOfficeButtonToDefaults = officeButton;


			// LoadSettings shows its own dialog for a FutureVersionException, so Main just exits
			// in that case, and the later SaveSettings call never runs.
			try
			{
				Instance.LoadSettings();
			}
			catch (FutureVersionException)
			{
				return; // Load settings handles showing the user the proper dialog
			}

			Instance.UsageData = UsageData.Load();

			Instance.CreateWindows();
			// Every session starts with the free capturer. UnlockProFeatures replaces it with the
			// pro one once the account is found to be Pro.
			Instance.CreateVideoCapturer(tryToBind: false);

            if (splashMe)
            {
                SplashScreen splash = new SplashScreen();
                splash.ShowDialog();
            }

			// These handlers are attached after the windows exist because the share, delete and
			// progress handlers reach into LauncherWindow and ProgressWindow.
			Instance.CommunicationManager.CredentialsRequiredEvent += LoginManager.PromptForCredentials;
			Instance.CommunicationManager.DeleteCompletedEvent += Instance.DeleteCompletedHandler;
			Instance.CommunicationManager.ShareCompletedEvent += Instance.ShareCompletedHandler;
			Instance.CommunicationManager.ShareProgressEvent += Instance.ShareProgressHandler;
			Instance.UpdateChecker.UpdateDownloadCompletedEvent += Instance.UpdateDownloadCompleted;
			UpdateCheckTimer = new DispatcherTimer();
			// The first automatic update check comes one day after start. No check is scheduled at
			// startup here.
			UpdateCheckTimer.Interval = new TimeSpan(1, 0, 0, 0); // every 24 hours
			UpdateCheckTimer.Tick += OnUpdateCheckTimerTick;
			UpdateCheckTimer.Start();
			// This is necessary because WPF might not be able to access images while handling exceptions
			_application.DispatcherUnhandledException += OnDispatcherUnhandledException;
			
			// Start the message loop
			_application.Run(Instance.LauncherWindow);

			// Settings are saved after the loop, so flags changed during the session persist,
			// including those set just before a restart.
			Instance.SaveSettings();
			_application.DispatcherUnhandledException -= OnDispatcherUnhandledException;
			// The mutex is released before the new process starts so that the new process's
			// zero-wait WaitOne in IsFirstInstance can take it. This runs on the main thread that
			// acquired it, which ReleaseMutex requires.
			if (_restartOnExit)
			{
				_appMutex.ReleaseMutex();
				System.Windows.Forms.Application.Restart();
			}
		}

		/// <summary>
		/// Attached only while the preferences dialog is open; see LaunchPreferences.
		/// </summary>
		private void OnPrefsImplSetCaptureHotKeyEvent(object sender, SetCaptureKeyArgs e)
		{
			LauncherWindow.SetCaptureHotKey(e.HotKeyGesture);
		}

		private void OnPrefsImplUnregisterCaptureKeyEvent(object sender, EventArgs e)
		{
			LauncherWindow.UnregisterCaptureKey();
		}

		private void OnPrefsImplShowLauncher(object sender, ShowLauncherEventArgs e)
		{
			LauncherWindow.Visibility = e.ShowLauncher ? Visibility.Visible : Visibility.Hidden;
		}

		#region Account Status

		/// <summary>
		/// Immediately checks the screencast master account to see if the account is pro
		/// and will set the app to pro if it is
		/// </summary>
		public void CheckAccountStatusAsync()
		{
			// Queued at ApplicationIdle on the calling thread's dispatcher, so the check runs
			// after pending UI work. The runtime handler is attached only for the length of this
			// check. An AuthenticationException prompts for the master login and retries,
			// repeating until CheckStatus returns normally. Any other exception leaves the
			// callback without reaching the unsubscribe step.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
				new ThreadStart(() =>
				{
					// Unhook the startup status checker handler
					// so that we can listen for status changes that happen
					// as a result of user interaction
					AccountStatusChecker.AccountStatusChanged -= OnStartupAccountStatusChanged;
					AccountStatusChecker.AccountStatusChanged += OnAccountStatusChanged;
					bool redoCheck = true;
					while( redoCheck )
					{
						try
						{
							AccountStatusChecker.CheckStatus();
							redoCheck = false;
						}
						catch( AuthenticationException )
						{
							LoginManager.PromptForMasterScreencastLogin();
						}
					}
					AccountStatusChecker.AccountStatusChanged -= OnAccountStatusChanged;
				}));
		}

		/// <summary>
		/// A Pro status unlocks the pro features. Every other status, including Expired and Kicked,
		/// locks the app to the free version and passes the status on for the back-to-free notice.
		/// </summary>
		private void OnStartupAccountStatusChanged(object sender, AccountStatusChangedArgs args)
		{
			// Either the account has changed status while we were starting up
			// or the attempt to detect the initial status failed so we use the
			// persisted status, which (here) would be accessed through the args object.
			AccountStatus status = args.NewValue;
			if (status == AccountStatus.Pro)
			{
				UnlockProFeatures();
			}
			else
			{
				LockProFeatures(args.NewValue);
			}
		}

		// This locks the app without notifying or restarting
		// Not intended to be used while the app is running
		// only used during startup
		private void LockProFeatures(AccountStatus status)
		{
			// The factory and the selection view model are swapped without a restart, which is
			// safe only at startup before the user has started anything.
			_programImpl.ImplFactory = new FreeVersionImplFactory();
			this.SelectionWindow.DataContext = new FreeSelectionVm();
			
			// The back-to-free notice appears only for Expired or Kicked, and only once until
			// UnlockProFeatures clears HasSeenBackToFreeMessage again.
			if (_programImpl.HasSeenBackToFreeMessage == false)
			{
				if (status == AccountStatus.Expired || status == AccountStatus.Kicked)
				{
					var adapter = new AccountStatusStartupCreator(status);
					Toaster.ShowDialog(adapter.CreateHeader(), adapter.CreateContent());
					_programImpl.HasSeenBackToFreeMessage = true;
				}
			}
		}

		/// <summary>
		/// The order matters. The pro factory and view model go in first, periodic checks start,
		/// and the capturer is rebuilt as a ProVideoCapturer. Then the one-time pro welcome is
		/// shown, owned by the launcher.
		/// </summary>
		private void UnlockProFeatures()
		{
			_programImpl.ImplFactory = new ProVersionImplFactory(); // contains promoted image restrictions
			this.SelectionWindow.DataContext = new ProSelectionVm(_programImpl.WebCamImpl);
			TurnOnPeriodicAccountStatusChecks();
			this.CreateVideoCapturer(tryToBind: true); // requires pro account to setup

			if (!_programImpl.HasSeenWentProMessage)
			{
				var proMessage = new ProLaunchMessage() { Owner = _launcher };
				proMessage.ShowDialog();
				_programImpl.HasSeenWentProMessage = true;
			}

			// Cleared so that a later expiry or kick shows the back-to-free notice again.
			_programImpl.HasSeenBackToFreeMessage = false;
		}

		/// <summary>
		/// Does nothing when a timer already exists, so calling it more than once starts only one
		/// timer. Its first tick comes 24 hours after it is started.
		/// </summary>
		private void TurnOnPeriodicAccountStatusChecks()
		{
			if (_accountStatusCheckTimer == null)
			{
				_accountStatusCheckTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
				_accountStatusCheckTimer.Interval = _accountStatusCheckInterval;
				_accountStatusCheckTimer.Tick += OnPeriodicAccountStatusCheck;
				_accountStatusCheckTimer.Start();
			}
		}

		/// <summary>
		/// Does nothing when no timer exists. It detaches the tick handler before dropping the
		/// timer.
		/// </summary>
		private void TurnOffPeriodicAccountStatusChecks()
		{
			if (_accountStatusCheckTimer != null)
			{
				_accountStatusCheckTimer.Stop();
				_accountStatusCheckTimer.Tick -= OnPeriodicAccountStatusCheck;
				_accountStatusCheckTimer = null;
			}
		}

		private void OnPeriodicAccountStatusCheck(object sender, EventArgs e)
		{
			CheckAccountStatusAsync();
		}

		/// <summary>
		/// Periodic checks stop because the restart below rebuilds everything. statusChanged is
		/// true only for a move into or out of Pro. For example, Pro to Expired sets
		/// HasSeenBackToFreeMessage, shows the restart toast and restarts, so the new process's
		/// LockProFeatures skips a second notice. Free to Expired changes nothing here.
		/// </summary>
		private void OnAccountStatusChanged(object sender, AccountStatusChangedArgs args)
		{
			TurnOffPeriodicAccountStatusChecks();
			// always reset the has seen pro message flag, when we go to free.
			if (args.OldValue == AccountStatus.Pro &&
				args.NewValue != AccountStatus.Pro)
			{
				_programImpl.HasSeenWentProMessage = false;
			}
			bool statusChanged = args.OldValue == AccountStatus.Pro || args.NewValue == AccountStatus.Pro;
			if (statusChanged)
			{
				if (!_programImpl.HasSeenBackToFreeMessage) //Kicked or Expires will be lost if we've already seen a message.
				{
					if (args.NewValue == AccountStatus.Expired ||
						args.NewValue == AccountStatus.Kicked)
					{
						_programImpl.HasSeenBackToFreeMessage = true; // must fall through to the else of LockProFeatures.
					}
				}
				if (args.NewValue == AccountStatus.Pro)
				{
					_programImpl.HasSeenBackToFreeMessage = false; // have to reset to false so that we run the appropriate branch of lock based on user actions.
				}

				var restartAdapter = new RestartContentCreator(args.NewValue);
				Toaster.ShowDialog(restartAdapter.CreateHeader(), restartAdapter.CreateContent());
				Restart();
			}
		}

		#endregion Account Status

		/// <summary>
		/// The new instance starts once this one has saved its settings and freed the single-instance mutex.
		/// </summary>
		private void Restart()
		{
			// Main reads this flag after Run returns.
			_restartOnExit = true;
			// Ends _application.Run in Main, which then saves settings and relaunches.
			_application.Shutdown();
		}

		/// <summary>
		/// SystemEvents can raise this event on a thread other than the UI thread, so the work is
		/// posted to the dispatcher. On lock, the selection window is closed unless a capture is
		/// using it, and the reference is dropped either way. On unlock, a fresh window is built
		/// with the view model that matches the current pro status.
		/// </summary>
		private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
				new ThreadStart(() =>
				{
					if (e.Reason == SessionSwitchReason.SessionLock)
					{
						if (_isCapturing == false)
						{
							_selectionWindow.Close();
						}
						_selectionWindow = null;
					}
					else if (e.Reason == SessionSwitchReason.SessionUnlock)
					{
						_selectionWindow = new SelectionWindow(_programImpl);
						
						if (AccountStatusChecker.IsPro())
						{
							_selectionWindow.DataContext = new ProSelectionVm(_programImpl.WebCamImpl);
						} 
						else 
						{
							_selectionWindow.DataContext = new FreeSelectionVm();
						}
					}
				})
			);
		}

		~Program()
		{
			// A new delegate with the same target and method equals the one added in the
			// constructor, so this removes that subscription.
			SystemEvents.DisplaySettingsChanged -= new EventHandler(OnSystemEventsDisplaySettingsChanged);
			SystemEvents.SessionSwitch -= new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
			AccountStatusChecker.AccountStatusChanged -= OnAccountStatusChanged;
			TurnOffPeriodicAccountStatusChecks();
		}

		/// <summary>
		/// When the virtual desktop changes, the launcher is rebuilt only if it is loaded and no
		/// longer lies entirely inside the desktop. The new launcher is placed at the old window's
		/// screen position and docked there when DockManager finds a dock. Otherwise, or when that
		/// position lies outside the desktop, it uses the new launcher's Location.
		/// </summary>
		private void OnSystemEventsDisplaySettingsChanged(object sender, EventArgs e)
		{
			DockManager.RefreshDragZones();

			// if the launcher is not on the desktop when the desktop resizes
			// then move it back onto the desktop
			Rect desktop = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
									SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
			// The launcher's bounds in WPF units, checked for containment against the whole
			// virtual screen.
			Rect launcher = new Rect(_launcher.Left, _launcher.Top, _launcher.Width, _launcher.Height);
			if (!desktop.Contains(launcher) && _launcher.IsLoaded)
			{
				RECT launcherRect = new RECT();
				// The window rectangle is read before Close because the window handle is needed to
				// read it.
				User32.GetWindowRect(new WindowInteropHelper(_launcher).Handle, ref launcherRect);

				// Set before Close so the closing launcher can tell this close apart from a user
				// close.
				_launcher.DisplaySettingsChanged = true;
				_launcher.Close();
				_launcher = new Launcher(_programImpl.LauncherImpl);
				// MainWindow is repointed to the live replacement, which is also what
				// LauncherWindow now returns.
				_application.MainWindow = _launcher;

				// LauncherWindow here is already the new launcher, so its size and its Location
				// fallbacks below come from the new instance.
				Rect newRect = new Rect(launcherRect.Left, launcherRect.Top, LauncherWindow.Size.Width, LauncherWindow.Size.Height);
				DockPosition newLauncherDock = new DockPosition();
				try
				{
					newLauncherDock = DockManager.DockLauncherAt(newRect);
					if (newLauncherDock == DockPosition.Empty)
					{
						newLauncherDock = LauncherWindow.Location;
					}
				}
				catch (OutOfDesktopBoundsException)
				{
					newLauncherDock = LauncherWindow.Location; // that's what lastdock was before.
				}
				_launcher.Left = newLauncherDock.TopLeft.X;
				_launcher.Top = newLauncherDock.TopLeft.Y;
				_launcher.DockAt = newLauncherDock.Edge;
				// Its OnLoaded handler (tray icon, hotkey) hides it again when the settings say
				// so.
				_launcher.Show(); // its OnLoaded (tray icon, hotkey) hides it again when the settings say so

				// close the preferences if they are open
				if (_preferences != null && _preferences.Visibility == Visibility.Visible)
				{
					_preferences.Close();
					_preferences = null;
				}
			}
		}

        /// <summary>
        /// The handlers are detached from the old capturer so it can no longer call back into
        /// Program. New handlers are attached per recording in VideoCaptureWorker, not here.
        /// tryToBind picks the pro capturer, which needs a pro account.
        /// </summary>
        private void CreateVideoCapturer(bool tryToBind)
		{
			if (_videoCapturer != null)
			{
				_videoCapturer.CaptureCompleted -= CaptureCompleteHandler;
				_videoCapturer.CaptureCanceled -= OnRecordingCanceled;
				_videoCapturer.CaptureRestarted -= OnRecordingRestarted;
			}
            
            if (tryToBind)
            {
                _videoCapturer = new ProVideoCapturer(_programImpl.VideoRecorderSettings);
            }
            else
            {
                _videoCapturer = new FreeVideoCapturer(_programImpl.VideoRecorderSettings);
            }
		}

		/// <summary>
		/// The selection window starts with the free view model until the account check decides.
		/// The launcher becomes MainWindow, which Run then shows.
		/// </summary>
		public void CreateWindows()
		{
			_selectionWindow = new SelectionWindow(_programImpl);
			_selectionWindow.DataContext = new FreeSelectionVm();

            _launcher = new Launcher(_programImpl.LauncherImpl);

			_progressWindow = new ProgressWindow();
			_application.MainWindow = _launcher;
		}

		/// <summary>
		/// Uses a named mutex with a zero timeout, so the call never blocks. It returns true only
		/// when this process took ownership, which it keeps through _appMutex.
		/// </summary>
		private static bool IsFirstInstance()
		{
			_appMutex = new Mutex(false, @"{JING_SINGLE_INSTANCE_FB0C8AD3-44A7-415b-951C-4D98A6395068}");
			return _appMutex.WaitOne(TimeSpan.Zero, false);
		}

		/// <summary>
		/// Overwrites the start of crashlog.txt in the settings directory with the message and
		/// stack trace. Handled stays false so WPF's default unhandled-exception behaviour
		/// continues afterward.
		/// </summary>
		static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			string outputFile = JingDefines.SettingsDirectory + @"\crashlog.txt";
			using (FileStream fs = File.Open(outputFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
			{
				using (StreamWriter sw = new StreamWriter(fs))
				{
					StringBuilder builder = new StringBuilder();
					builder.AppendLine(string.Format("Error: {0}", e.Exception.Message));
					builder.Append(e.Exception.StackTrace);
					sw.Write(builder.ToString());
					sw.Close();
				}
				fs.Close();
			}

			e.Handled = false; // let the Application object handle it.
		}

		/// <summary>
		/// The download can finish on another thread, so the handler is posted to the dispatcher.
		/// An error shows details, and a cancel shows a toast. Otherwise UserState holds the
		/// downloaded file's path; if that file exists and the user picks install now, it is
		/// launched and the application shuts down.
		/// </summary>
		private void UpdateDownloadCompleted(object sender, AsyncCompletedEventArgs args)
		{
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
				new ThreadStart(() =>
				{
					if (args.Error != null)
					{
						var warning = new WarningWithDetails(App.GetResourceString("ErrorDuringDownload"), args.Error);
						warning.ShowDialog();
						return;
					}

					if (args.Cancelled)
					{
						var toast = new SimpleToastContent(App.GetResourceString("UpdateCanceled"));
						Toaster.Show(App.GetResourceString("CriticalUpdateHeader"), toast);
						return;
					}

					// If the update was downloaded, launch the updater to apply it and close the application
					string updateFile = args.UserState as string;
					if (!string.IsNullOrEmpty(updateFile) && File.Exists(updateFile))
					{
						var toastContent = new SimpleWarningToastContent();
						toastContent.MessageText = App.GetResourceString("UpdateReady");
						toastContent.FirstButtonText = App.GetResourceString("ButtonInstallNow");
						toastContent.SecondButtonText = App.GetResourceString("ButtonLater");
						bool? launchInstaller = Toaster.ShowDialog(App.GetResourceString("CriticalUpdateHeader"), toastContent);

						if (launchInstaller.GetValueOrDefault(false))
						{
							UtilityMethods.LaunchUri(updateFile);
							Application.Current.Shutdown();
						}
					}
				}));
		}

		/// <summary>
		/// Static so Main can hook it without an instance. It runs a check that stays silent unless
		/// an update is found.
		/// </summary>
		static private void OnUpdateCheckTimerTick(object sender, EventArgs e)
		{
			Instance.CheckForUpdateQuietly();
		}

		#endregion

		/// <summary>
		/// Shows the media manager window.
		/// </summary>
		public void LaunchMediaManager()
		{
			// Ignored during a capture. A hidden window is shown, and a visible one, even one
			// dragged off screen, is activated.
			if (!_isCapturing)
			{
				// in case media manager is dragged offscreen by the OS
				if (!HistoryWindow.IsVisible) //Had problems with checking Windows.MainWindow in 4.0, but this works.
				{
					HistoryWindow.Show();
				}
				else
				{
					HistoryWindow.Activate();
				}
			}
		}

		/// <summary>
		/// Shows the preferences UI when the launcher has not been docked to the defaults.
		/// </summary>
		public void LaunchPreferences()
		{
			// Does nothing during a capture or while a preferences dialog is already open. The
			// three ProgramImpl handlers are attached only while the modal dialog runs and are
			// detached in reverse order after ShowDialog returns. _preferences stays set during
			// that time so the display-change handler can close it.
			if (!_isCapturing && _preferences == null)
			{
				_programImpl.PreferencesImpl.SetCaptureHotKeyEvent += OnPrefsImplSetCaptureHotKeyEvent;
				_programImpl.PreferencesImpl.UnregisterCaptureKeyEvent += OnPrefsImplUnregisterCaptureKeyEvent;
				_programImpl.PreferencesImpl.ShowLauncherEvent += OnPrefsImplShowLauncher;
				
				_preferences = new Preferences(_programImpl.PreferencesImpl);				
				_preferences.Owner = LauncherWindow;
				_preferences.ShowDialog();
				_preferences = null;

				_programImpl.PreferencesImpl.ShowLauncherEvent -= OnPrefsImplShowLauncher;
				_programImpl.PreferencesImpl.UnregisterCaptureKeyEvent -= OnPrefsImplUnregisterCaptureKeyEvent;
				_programImpl.PreferencesImpl.SetCaptureHotKeyEvent -= OnPrefsImplSetCaptureHotKeyEvent;
			}
		}

		#region Video & Image Capture

		/// <summary>
		/// Launches the area selector and capturer.
		/// </summary>
		public void LaunchCapture()
		{
			// _isCapturing is set first so a second call returns at once. The launcher, progress
			// window and toasts are hidden so they stay out of the capture.
			if (!_isCapturing)
			{
				_isCapturing = true;
				Toaster.Hide();
				LauncherWindow.Hide();
				ProgressWindow.Hide();

				// restarting recording - make selection and video controls the same as before
				if (!_selectedRestartRectangle.IsEmpty)
				{
					// After a recording restart, the previous video area is preselected.
					SelectionWindow.SetSelectedRectangle(_selectedRestartRectangle);
				}

				// The handler removes itself when the selection ends, so each capture has exactly
				// one subscription.
				SelectionWindow.SelectionEnded += OnSelectionWindowSelectionEnded;
				SelectionWindow.StartSelection();
			}
		}

		/// <summary>
		/// The result is disposed when the using block ends, after the chosen worker has run. An
		/// image selection clears the restart area. A video selection keeps its area for a later
		/// restart and leaves _isCapturing set until the recording ends. Any other result, such as
		/// a cancel, returns to the launcher.
		/// </summary>
		private void OnSelectionWindowSelectionEnded(SelectionWindow sender)
		{
			sender.SelectionEnded -= OnSelectionWindowSelectionEnded;
			using (RichSelection selection = sender.Result)
			{
				if (selection.ResultType == RichSelection.SelectionResult.Image)
				{
					_selectedRestartRectangle = Rect.Empty;
					ImageCaptureWorker(selection);
				}
				else if (selection.ResultType == RichSelection.SelectionResult.Video)
				{
					_selectedRestartRectangle = selection.SelectedScreenArea;
					VideoCaptureWorker(selection);
				}
				else
				{
					_isCapturing = false;
					_selectedRestartRectangle = Rect.Empty;
					LauncherWindow.ShowLauncher();
				}
			}

			// If the session-switch handler replaced SelectionWindow while this selection ran, the
			// sender is no longer referenced and is closed. Otherwise it is kept for the next
			// capture.
			if (!ReferenceEquals(SelectionWindow,sender))
			{
				// Lets make sure someone else isn't making a selection before we close/dispose it.
				sender.Close();
			}
			sender = null;
		}

		/// <summary>
		/// The capturer can raise this event off the UI thread, so the UI work is posted. The
		/// handlers are removed at once, so one recording delivers one completion.
		/// </summary>
		private void CaptureCompleteHandler(object sender, HistoryItemEventArgs args)
		{
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
				new ThreadStart(() =>
				{
					HandleCaptureCompleted(args);
				}));
			RemoveProgramCaptureHandlers();
		}

		/// <summary>
		/// Resets the capture state before previewing, so the launcher is back even while the
		/// preview is open. A recording cut at its maximum length gets a modal warning first.
		/// </summary>
		private void HandleCaptureCompleted(HistoryItemEventArgs args)
		{
			_selectedRestartRectangle = Rect.Empty;
			_isCapturing = false;
			LauncherWindow.ShowLauncher();

			if (args.MaxLengthExceeded)
			{
				var toast = new SimpleWarningToastContent();
				toast.MessageText = App.GetResourceString("VideoRecordMaxSWFLength");
				toast.FirstButtonText = App.GetResourceString("ButtonOk");
				Toaster.ShowDialog(App.GetResourceString("WarningHeader"), toast);
			}

			// Preview the captures if not already done when recorder finished
            args.HistoryItem.Preview(_programImpl.PreviewWindowImpl, true);		}

		/// <summary>
		/// The capture ends here, so the launcher returns before the preview opens.
		/// </summary>
		private void ImageCaptureWorker(RichSelection selection)
		{
			_isCapturing = false;
			LauncherWindow.ShowLauncher();

			Rect cropArea = selection.SelectedClientArea;
			// Each part of the rectangle is truncated toward zero. For example, Left 10.7 and
			// Width 99.9 give 10 and 99.
			Int32Rect intArea = new Int32Rect((int)cropArea.Left, (int)cropArea.Top, (int)cropArea.Width, (int)cropArea.Height);
			CroppedBitmap image = new CroppedBitmap(selection.DesktopCapture, intArea);

			IHistoryItem historyItem = new ImageHistoryItem(image);
			// Preview the captures if not already done when recorder finished
            historyItem.Preview(_programImpl.PreviewWindowImpl, true);
		}

		/// <summary>
		/// MP4 dimensions are evened out first, so the view model and the crop see the final area.
		/// A pro account gets a recording view model with a still crop of the area. The capturer
		/// and countdown handlers are attached per recording, and _isCapturing stays true until one
		/// of them fires.
		/// </summary>
		private void VideoCaptureWorker(RichSelection selection)
		{
			RoundMp4sToEvenDimensions(selection);
			VideoControls controls = new VideoControls(selection, _videoCapturer, LauncherWindow);
			if (AccountStatusChecker.IsPro())
			{
				Int32Rect cropArea = new Int32Rect((int)selection.SelectedClientArea.Left,
					(int)selection.SelectedClientArea.Top,
					(int)selection.SelectedClientArea.Width,
					(int)selection.SelectedClientArea.Height);
				CroppedBitmap image = new CroppedBitmap(selection.DesktopCapture, cropArea);
				controls.DataContext = new ProVideoRecordingVm(_programImpl.WebCamImpl, selection.SelectedClientArea, image);
			}
			else
			{
				controls.DataContext = new FreeVideoRecordingVm();
			}
			_videoCapturer.CaptureCompleted += CaptureCompleteHandler;
			_videoCapturer.CaptureCanceled += OnRecordingCanceled;
			_videoCapturer.CaptureRestarted += OnRecordingRestarted;
			controls.CountDownCanceledEvent += RecordingCountdownCanceled;
			controls.CountDownRestartedEvent += RecordingRestarted;
			controls.Show();
		}

		/// <summary>
		/// Width and height are rounded up to an even pixel count only for MP4 output. For example,
		/// a width of 301 becomes 302, while 300 stays 300. If the widened area now ends past the
		/// upscaled virtual screen edge, it is moved back by one pixel. The client area gets the
		/// same size and shift.
		/// </summary>
		private void RoundMp4sToEvenDimensions(RichSelection selection)
		{
			if (_videoCapturer.Settings.OutputFormat != OutputFormat.Mp4)
			{
				// only mp4's need the even dimensions
				return;
			}
			Rect selectedScreenArea = selection.SelectedScreenArea;
			Rect selectedClientArea = selection.SelectedClientArea;
			// Rounding to next even pixel.
			selectedScreenArea.Width = selection.SelectedScreenArea.Width + ((int)selection.SelectedScreenArea.Width % 2); 
			selectedClientArea.Width = selectedScreenArea.Width;
			if (selectedScreenArea.Right > ScaleUI.UpScaleX(SystemParameters.VirtualScreenWidth + SystemParameters.VirtualScreenLeft))
			{
				// if we don't do this it maybe outside our snap area.
				selectedScreenArea.X -= 1;
				selectedClientArea.X -= 1;
			}

			selectedScreenArea.Height = selection.SelectedScreenArea.Height + ((int)selection.SelectedScreenArea.Height % 2);
			selectedClientArea.Height = selectedScreenArea.Height;
			if (selectedScreenArea.Bottom > ScaleUI.UpScaleY(SystemParameters.VirtualScreenHeight + SystemParameters.VirtualScreenTop))
			{
				// if we don't do this it maybe outside our snap area.
				selectedScreenArea.Y -= 1;
				selectedClientArea.Y -= 1;
			}

			// Rect is a struct, so the edited locals must be written back for the change to reach
			// the selection.
			selection.SelectedClientArea = selectedClientArea;
			selection.SelectedScreenArea = selectedScreenArea; // Just in case, we can't set multiple dirvered props in one line.
		}

		/// <summary>
		/// Removing a handler that is not attached does nothing, so this can run from several of
		/// the end paths below without harm.
		/// </summary>
		void RemoveProgramCaptureHandlers()
		{
			_videoCapturer.CaptureCompleted -= CaptureCompleteHandler;
			_videoCapturer.CaptureCanceled -= OnRecordingCanceled;
			_videoCapturer.CaptureRestarted -= OnRecordingRestarted;
		}

		/// <summary>
		/// Posted to the UI thread like the completion handler. The event arguments are passed on
		/// as RecorderErrorEventArgs.
		/// </summary>
		protected void OnRecordingCanceled(object sender, EventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
				new ThreadStart(() =>
				{
					RecordingCanceled(e as RecorderErrorEventArgs);
				}));
			RemoveProgramCaptureHandlers();
		}


		/// <summary>
		/// Returns to the launcher. If the recorder reported an error, the toast shows the error's
		/// enum name after the generic message.
		/// </summary>
		public void RecordingCanceled(RecorderErrorEventArgs args)
		{
			_isCapturing = false;
			_selectedRestartRectangle = Rect.Empty;
			LauncherWindow.ShowLauncher();

			// if there was an error, display it
			if (args.Error != RecorderError.NoError)
			{
				var toast = new SimpleWarningToastContent();
				string errorMessage = App.GetResourceString("VideoRecordUnknownError");
				toast.MessageText = string.Format("{0}: {1}", errorMessage, args.Error.ToString());
				toast.FirstButtonText = App.GetResourceString("ButtonOk");
				Toaster.ShowDialog(App.GetResourceString("WarningHeader"), toast);
			}
		}

		/// <summary>
		/// Raised by the VideoControls countdown, not by the capturer, so it unhooks the capturer
		/// handlers itself.
		/// </summary>
		public void RecordingCountdownCanceled(object sender, EventArgs args)
		{
			_isCapturing = false;
			_selectedRestartRectangle = Rect.Empty;
			LauncherWindow.ShowLauncher();
			RemoveProgramCaptureHandlers();
		}

		/// <summary>
		/// Posted because the capturer can raise this event off the UI thread.
		/// </summary>
		protected void OnRecordingRestarted(object sender, EventArgs e)
		{
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
				new ThreadStart(() =>
				{
					RecordingRestarted(sender,e);
				}));
			RemoveProgramCaptureHandlers();
		}

		/// <summary>
		/// Clears _isCapturing so LaunchCapture's guard passes. _selectedRestartRectangle still
		/// holds the last video area, so the new selection starts from it. LaunchCapture is queued
		/// rather than called directly, which keeps it on the UI thread whether the event came from
		/// the capturer or from the controls.
		/// </summary>
		public void RecordingRestarted(object sender, EventArgs args)
		{
			_isCapturing = false;
			RemoveProgramCaptureHandlers();
			// re setting dispatcher again in case the event gets called from the *controls* class.
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
				new ThreadStart(LaunchCapture));
		}

		#endregion

		#region Media Operations

		/// <summary>
		/// This method should only be used for viewing or sharing media,
		/// never for capturing media automatically
		/// </summary>
		public void OpenExistingMedia(IHistoryItem historyItem)
		{
			// Preview the captures if not already done when recorder finished
            historyItem.Preview(_programImpl.PreviewWindowImpl, false);
		}

		/// <summary>
		/// If ShareAsync throws, the upload flag and progress window are never set. An
		/// AuthenticationException marks args.Canceled, which PreviewWindowHelper.ShareDocument
		/// turns into a ShareCanceledException. A version error disables sharing and runs an
		/// expected-update check. Expired-account and over-quota errors go through
		/// ShareCompletedHandler so they get the same toasts as a failure reported later. The
		/// filtered catch must stay above the general one.
		/// </summary>
		public void AsyncShareHandler(object sender, HistoryItemEventArgs args)
		{
			try
			{
				CommunicationManager.ShareAsync(args.HistoryItem);
				LauncherWindow.IsUploadingFile = true;
				bool shareTargetIsCancellable = args.HistoryItem.ShareTarget.UploadIsCancelable();
				ProgressWindow.InitUploadProgress(args.HistoryItem.Title,
					                              args.HistoryItem.MediaFileSizeInBytes,
					                              shareTargetIsCancellable);
				ProgressWindow.Show();
			}
			catch (AuthenticationException)
			{
				args.Canceled = true;
			}
			catch (InvalidVersionException)
			{
				CommunicationManager.DisableSharing();
				CheckForExpectedUpdate();
			}
			catch (NetworkException ex)
			{
				var warning = new WarningWithDetails(App.GetResourceString("NetworkProblemDuringShare"), ex);
				warning.ShowDialog();
			}
			catch (Exception ex) when (ex is UserAccountExpiredException || ex is UserOverDiskLimitException)
			{
				ShareCompletedHandler(this, new ShareCompletedEventArgs { Item = args.HistoryItem, Error = ex });
			}
			catch (Exception ex)
			{
				WarningWithDetails warning = new WarningWithDetails(App.GetResourceString("UnknownErrorDuringShare"), ex);
				warning.ShowDialog();
			}
		}

		/// <summary>
		/// Clears the upload state first. A success puts the result on the clipboard, tracks usage
		/// only when AllowUsageTracking is true (null counts as no), and saves the item. Errors are
		/// checked by type in order, and the first match shows its message.
		/// </summary>
		public void ShareCompletedHandler(object sender, ShareCompletedEventArgs args)
		{
			LauncherWindow.IsUploadingFile = false;
			ProgressWindow.Hide();

			if (args.Error == null)
			{
				PutCaptureDataOnClipboard(args);
				if (Program.Instance.AllowUsageTracking == true)
				{
					UsageTracker.TrackHistoryItem(args.Item);
				}
				args.Item.Save();
				return;
			}
			if (args.Error is NetworkException)
			{
				var warning = new WarningWithDetails(App.GetResourceString("NetworkProblemDuringShare"), args.Error);
				warning.ShowDialog();
				return;
			}
			if (args.Error is ShareCanceledException)
			{
				var warning = new WarningWithDetails(App.GetResourceString("ShareCanceled"), args.Error);
				warning.ShowDialog();
				return;
			}
			if (args.Error is UserAccountExpiredException) 
			{
				var toast = new SimpleWarningToastContent();
				toast.MessageText = App.GetResourceString("AccountExpiredDuringShare");
				toast.FirstButtonText = App.GetResourceString("ButtonOk");
				Toaster.ShowDialog(App.GetResourceString("WarningHeader"), toast);
				return;
			}
			if (args.Error is UserOverDiskLimitException) 
			{
				var toast = new SimpleWarningToastContent();
				toast.MessageText = App.GetResourceString("OverStorageDuringShare");
				toast.FirstButtonText = App.GetResourceString("ButtonOk");
				Toaster.ShowDialog(App.GetResourceString("WarningHeader"), toast);
				return;
			}
			if (args.Error is AuthenticationException) 
			{
				var toast = new SimpleWarningToastContent();
				toast.MessageText = App.GetResourceString("AuthorizationProblemDuringShare");
				toast.FirstButtonText = App.GetResourceString("ButtonOk");
				Toaster.ShowDialog(App.GetResourceString("WarningHeader"), toast);
				return;
			}
			if (args.Error != null)
			{
				var warning = new WarningWithDetails(App.GetResourceString("UnknownErrorDuringShare"), args.Error);
				warning.ShowDialog();
			}
		}

		public void ShareProgressHandler(object sender, TransferProgressEventArgs e)
		{
			// Invoke waits until the UI is updated, so the reporting thread blocks for each
			// progress report.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
				new ThreadStart(() =>
				{
					ProgressWindow.UpdateProgress(e.BytesTransfered);

					// A YouTube upload whose bytes are all sent, with more than zero bytes, shows
					// a waiting title while the service processes it.
					if (sender is YouTubeTarget && e.BytesTransfered > 0 && e.BytesTransfered == e.TotalBytesToTransfer)
					{
						ProgressWindow.Title = App.GetResourceString("WaitingForYouTubeResponse");
					}
				}));
		}

		/// <summary>
		/// Failures are shown here. Items actually deleted are reported through
		/// DeleteCompletedHandler.
		/// </summary>
		public void DeleteHandler(object sender, DeleteItemEventArgs args)
		{
			try
			{
				CommunicationManager.Delete(args.ItemsToDelete);
			}
			catch (InvalidVersionException)
			{
				CommunicationManager.DisableSharing();
				CheckForExpectedUpdate();
			}
			catch (NetworkException ex)
			{
				var warning = new WarningWithDetails(App.GetResourceString("NetworkProblemDuringDelete"), ex);
				warning.ShowDialog();
			}
			catch (Exception ex)
			{
				WarningWithDetails warning = new WarningWithDetails(App.GetResourceString("UnknownErrorDuringDelete"), ex);
				warning.ShowDialog();
			}
		}

		/// <summary>
		/// Items deleted remotely are removed locally. Items that could not be deleted are offered
		/// for local removal, and any exception becomes a generic notice.
		/// </summary>
		public void DeleteCompletedHandler(object sender, DeleteCompletedEventArgs args)
		{
			try
			{
				RemoveDeletedItemsFromDataStore(args.ItemsDeleted);
				AskToRemoveUndeletedItemsFromDataStore(args.ItemsNotDeleted);
			}
			catch (Exception ex)
			{
				StyledMessageBox.Show(App.GetResourceString("GeneralUnknownException"), App.GetResourceString("NoticeHeader"), ex);
			}
		}

		/// <summary>
		/// The first share shows a modal first-capture toast, and later shares show a non-modal
		/// toast. An ExternalException from the clipboard step gets its own toast instead. The
		/// finally block marks sharing as done in every case, so the first-capture toast appears at
		/// most once.
		/// </summary>
		private void PutCaptureDataOnClipboard(ShareCompletedEventArgs args)
		{
			IHistoryItem item = args.Item;
			try
			{
				item.PutReturnedObjectOnClipboard(new ClipboardPutter());
				if (!_programImpl.CommMgr.HasShared)
				{
					var toast = new FirstCaptureToast();
					item.FillInFirstCaptureToast(toast);
					Toaster.ShowDialog(toast.Title, toast);
				}
				else
				{
					var toast = new CaptureSharedToast();
					item.FillInCaptureToast(toast);
					Toaster.Show(toast.Title, toast);
				}
			}
			catch (ExternalException)
			{
                var toast = new ClipboardErrorToast();
                item.FillInClipboardErrorToast(toast);
                Toaster.ShowDialog(toast.Title, toast);

				// We decided that it would be better for the task to not hang when we
				//	couldn't put something on the clipboard, but it would also be nice to
				//	display an error.
			}
			finally
			{
				// Success, even if we can't put it on the clipboard
				_programImpl.CommMgr.HasShared = true;
			}
		}

		private void RemoveDeletedItemsFromDataStore(List<IHistoryItem> itemsDeleted)
		{
			foreach (IHistoryItem item in itemsDeleted)
			{
				DeleteItemFromDataStore(item);
			}
		}

		/// <summary>
		/// Builds one message with a header, a blank line, a reason header, then a blank line and
		/// "Title: reason" for each item. The items are removed from the data store only if the
		/// user picks the first button.
		/// </summary>
		private void AskToRemoveUndeletedItemsFromDataStore(List<UndeletableItem> items)
		{
			if (items.Count > 0)
			{
				StringBuilder reason = new StringBuilder();
				reason.AppendLine( App.GetResourceString("UnableToDeleteFromShareLocation") );
				reason.AppendLine("");
				reason.AppendLine( App.GetResourceString("NameReasonForFailure"));
				foreach (UndeletableItem failure in items)
				{
					reason.AppendLine("");
					reason.AppendLine(failure.Item.Title + ": " + failure.ReasonForNotBeingDeleted);
				}
				var toast = new SimpleWarningToastContent();
				toast.MessageText = reason.ToString();
				toast.FirstButtonText = App.GetResourceString("ButtonDeleteLocally");
				toast.SecondButtonText = App.GetResourceString("ButtonDontDelete");
				bool? deleteFromArchive = Toaster.ShowDialog(App.GetResourceString("WarningHeader"), toast);

				if (deleteFromArchive.GetValueOrDefault(false))
				{
					foreach (UndeletableItem failure in items)
					{
						DeleteItemFromDataStore( failure.Item );
					}
				}
			}
		}

		/// <summary>
		/// Both the stored data and the history list entry go.
		/// </summary>
		private void DeleteItemFromDataStore(IHistoryItem item)
		{
			item.DeleteFromDataStore();
			_programImpl.HistoryImpl.HistoryItems.Remove(item);
		}

		/// <summary>
		/// A running update download takes precedence over an upload. With neither running, nothing
		/// happens.
		/// </summary>
		public void CancelProgress()
		{
			// Not using currentContext as a checker because the download of a file
			// would not have one
			if( UpdateChecker.UpdateStatus == UpdateChecker.UpdateDownloadStatus.Downloading )
			{
				UpdateChecker.CancelDownload();
			}
			else if( LauncherWindow.IsUploadingFile )
			{
				CommunicationManager.CancelUpload();
			}
		}
		#endregion

		#region Update Checker

		/// <summary>
		/// Used by the daily timer, it shows nothing unless an update exists.
		/// </summary>
		public void CheckForUpdateQuietly()
		{
			CheckForUpdate(updateExpected: false, displayUpToDateMessage: false);
		}

		/// <summary>
		/// Used after a version rejection from the share service. It warns when no update is
		/// available.
		/// </summary>
		public void CheckForExpectedUpdate()
		{
			CheckForUpdate(updateExpected: true, displayUpToDateMessage: true);
		}

		/// <summary>
		/// The user-started check also confirms when the app is already current.
		/// </summary>
		public void CheckForUpdate()
		{
			CheckForUpdate(updateExpected: false, displayUpToDateMessage: true);
		}

		public void DisableSharingAndPromptForUpdate()
		{
			// Sharing is disabled before the question and stays disabled if the user skips the
			// update.
			CommunicationManager.DisableSharing();
			var toast = new SimpleWarningToastContent();
			toast.MessageText = App.GetResourceString("CriticalUpdateAvailable");
			toast.FirstButtonText = App.GetResourceString("ButtonGetTheUpdate");
			toast.SecondButtonText = App.GetResourceString("ButtonSkipTheUpdate");

			bool? updateNow = Toaster.ShowDialog(App.GetResourceString("CriticalUpdateHeader"), toast);
			if (updateNow.GetValueOrDefault(false))
			{
				ProgressWindow.InitDownloadProgress(UpdateChecker.CurrentVersion());
				UpdateChecker.DownloadUpdate();
			}
		}

		/// <summary>
		/// A found update always prompts. Only when none is found do the two flags pick between the
		/// no-update warning, the up-to-date toast, or nothing.
		/// </summary>
		private void CheckForUpdate(bool updateExpected, bool displayUpToDateMessage)
		{
			
			if (UpdateChecker.CheckForUpdates() )
			{
				DisableSharingAndPromptForUpdate();
			}
			else if (updateExpected)
			{
				var toast = new SimpleWarningToastContent();
				toast.MessageText = App.GetResourceString("BadTargetVersionAndNoUpdateAval");
				Toaster.ShowDialog(App.GetResourceString("CriticalUpdateHeader"), toast);
			}
			else if (displayUpToDateMessage)
			{
				var toast = new SimpleToastContent(App.GetResourceString("VersionConfirmation"));
				Toaster.Show(App.GetResourceString("CriticalUpdateHeader"), toast);
			}
		}
		#endregion

		#region Settings

		/// <summary>
		/// Saves misc user settings.
		/// </summary>
		public void SaveSettings()
		{
			_programImpl.Save();
		}

		/// <summary>
		/// Loads misc user settings.
		/// </summary>
		public void LoadSettings()
		{
			_programImpl.Load();
		}

		/// <summary>
		/// Nullable; ShareCompletedHandler tracks usage only for true.
		/// </summary>
		public bool? AllowUsageTracking
		{
			get { return _programImpl.AllowUsageTracking; }
			set  { _programImpl.AllowUsageTracking = value; }
		}

		public uint StartupCount
		{
			get { return _programImpl.StartupCount; }
		}
		#endregion

		/// <summary>
		/// Each file is deleted separately, and a failure on one is ignored, so the rest are still
		/// removed.
		/// </summary>
		public void ClearTempFolder()
		{
			FileApi api = new FileApi();
			IList<string> tempFiles = api.GetAllFilesFromDirectory(JingDefines.TempDirectory);
			foreach (string tempFile in tempFiles)
			{
				try
				{
					api.File_Delete(tempFile);
				}
				catch (Exception)
				{
					// sometimes a temp file could get stuck being used, but we're setting up the capture process.
					// so we don't care. One file won't matter.
				}
			}
			
		}

		/// <summary>
		/// Returns true at once when an account already exists. Otherwise it prompts for sign-up;
		/// on success it stores the credentials as the master ones, offers the getting-started
		/// video, and saves settings so the account persists. If the user does not sign up, it
		/// returns false.
		/// </summary>
		public bool HasSignedUpForScreencast()
		{
			bool IsSigned = CommunicationManager.HasJingAccount;

			if (!IsSigned)
			{
				ScreencastCredentials credentials = new ScreencastCredentials();
				bool didSignup = LoginManager.PromptForScreencastInitialSignIn(credentials);

				if (didSignup)
				{
					ScreencastCredentials.MasterAuthCode = credentials.AuthCode;
					ScreencastCredentials.MasterEmail = credentials.EmailToAttempt;
					IsSigned = true;

					var toast = new SimpleWarningToastContent();
					toast.MessageHeader = App.GetResourceString("SetUpCompleteHeader");
					toast.MessageText = string.Empty;
					Brush b = (Brush)Application.Current.TryFindResource("VideoIcon");
					if (b != null)
					{
						toast.IconBrushResourceName = b;
					}
					toast.FirstButtonText = App.GetResourceString("GettingStarted");
					toast.SecondButtonText = App.GetResourceString("SkipVideo");
					if (Toaster.ShowDialog(App.GetResourceString("SetUpCompleteTitle"), toast).GetValueOrDefault(false))
					{
						UtilityMethods.LaunchUri(App.GetResourceString("GettingStartedVideo"));
					}
					SaveSettings();
				}
			}

			return IsSigned;
		}

		/// <summary>
		/// Reads the updater URL from settings on each call.
		/// </summary>
		public class UpdaterUrlProvider : IRestApiUrlProvider
		{
			public Uri ProvideUrl()
			{
				return new Uri(Properties.Settings.Default.UpdaterServiceUrl);
			}
		}

	}
}
