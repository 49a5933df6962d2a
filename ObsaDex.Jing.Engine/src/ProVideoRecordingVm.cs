/*
 * View model of the recording for Pro accounts: the selected screen area and the webcam picture that
 * the selection may have left running. The webcam command shows or hides it; without a camera there is
 * no webcam button, and a camera that fails to start reaches the view through ErrorCaught. Kill stops it.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;

namespace ObsaDex.Jing.Engine
{
	public class ProVideoRecordingVm : INotifyPropertyChanged, IVideoRecordingVm
	{
		private const int PictureWidth = 160;
		private const int PictureHeight = 120;

		public ProVideoRecordingVm(WebCamImpl webCam, Rect selectedArea, ImageSource screenImageSource)
		{
			_webCamImpl = webCam;
			_screenImageSource = screenImageSource;
			_initializingWebCamMessageVisibility = Visibility.Collapsed;
			_webCamClickedCommand = new RelayCommand(StartWebCamAndTransition);
			SetPropertiesThat_DONT_Change(selectedArea);
		}

		#region IVideoRecordingVm properties

		/// <summary>
		/// The native window the webcam draws into.
		/// </summary>
		public UIElement WebCamWin32WPFElement
		{
			get
			{
				if (_webCamHost == null)
				{
					_webCamHost = new WindowsFormsHost { Child = new System.Windows.Forms.Panel() };
				}
				return _webCamHost;
			}
		}

		public void Kill()
		{
			_webCamImpl.Stop();
		}


		public event TransitionDelegate TransitionToWebCam;

		public event TransitionDelegate TransitionToScreen;

		public event ThreadStart ShowInitializingMessage;

		public event EventHandler<ErrorEventArgs> ErrorCaught;


		public Visibility WebCamVisibility
		{
			get { return IsWebCamShowing ? Visibility.Visible : Visibility.Collapsed; }
		}

		public Visibility WebCamButtonVisibility
		{
			get { return _webCamImpl.IsWebCamAvailable ? Visibility.Visible : Visibility.Collapsed; }
		}

		public Visibility InitializingWebCamMessageVisibility { get { return _initializingWebCamMessageVisibility; } protected set { _initializingWebCamMessageVisibility = value; OnPropertyChanged("InitializingWebCamMessageVisibility"); } }

		public string WebCamButtonTip
		{
			get { return IsWebCamShowing ? "Hide webcam" : "Show webcam"; }
		}

		public double WebCamHeight
		{
			get { return IsWebCamShowing ? PictureHeight : 0.0; }
		}

		public double WebCamWidth
		{
			get { return IsWebCamShowing ? PictureWidth : 0.0; }
		}

		private void SetPropertiesThat_DONT_Change(Rect selectedArea)
		{
			_selectionHeight = selectedArea.Height;
			_selectionWidth = selectedArea.Width;
			_screenOffsetLeft = selectedArea.Left;
			_screenOffsetTop = selectedArea.Top;
		}


		public double SelectionHeight { get { return _selectionHeight; } }

		public double SelectionWidth { get { return _selectionWidth; } }

		public double ScreenOffsetLeft { get { return _screenOffsetLeft; } }

		public double ScreenOffsetTop { get { return _screenOffsetTop; } }


		public ImageSource WebCamImageSource
		{
			get { return _webCamImageSource; }	set { _webCamImageSource = value; OnPropertyChanged("WebCamImageSource"); }
		}

		public ImageSource ScreenImageSource
		{
			get { return _screenImageSource; }	set { _screenImageSource = value; OnPropertyChanged("ScreenImageSource"); }
		}

		/// <summary>
		/// The webcam the selection started keeps running into the recording.
		/// </summary>
		public bool IsWebCamShowing
		{
			get { return _webCamImpl.IsRunning; }
		}

		public ICommand WebCamClickedCommand
		{
			get { return _webCamClickedCommand; }
		}

		protected virtual void StartWebCamAndTransitionOnUIThread()
		{
			if (ShowInitializingMessage != null)
				ShowInitializingMessage();
			InitializingWebCamMessageVisibility = Visibility.Visible;
			_webCamImpl.ErrorCaught += OnWebCamError;
			_webCamImpl.Start(((WindowsFormsHost)WebCamWin32WPFElement).Child.Handle, PictureHeight, PictureWidth);
			_webCamImpl.ErrorCaught -= OnWebCamError;
			InitializingWebCamMessageVisibility = Visibility.Collapsed;
			if (_webCamImpl.IsRunning && TransitionToWebCam != null)
				TransitionToWebCam();
		}

		/// <summary>
		/// Shows the webcam when it is off and hides it when it is on.
		/// </summary>
		protected void StartWebCamAndTransition()
		{
			if (_webCamImpl.IsRunning)
			{
				_webCamImpl.Stop();
				if (TransitionToScreen != null)
					TransitionToScreen();
			}
			else
			{
				StartWebCamAndTransitionOnUIThread();
			}
			TellViewToUpdateBindings();
		}
			

		#endregion

		private void OnWebCamError(object sender, ErrorEventArgs e)
		{
			if (ErrorCaught != null)
				ErrorCaught(this, e);
		}

		private void TellViewToUpdateBindings()
		{
			foreach (string name in new[] { "IsWebCamShowing", "WebCamVisibility", "WebCamButtonTip", "WebCamHeight", "WebCamWidth" })
				OnPropertyChanged(name);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#region Member variables

		private WebCamImpl _webCamImpl;
		private Visibility _initializingWebCamMessageVisibility;
		private ImageSource _webCamImageSource;
		private ImageSource _screenImageSource;
		private RelayCommand _webCamClickedCommand;
		private WindowsFormsHost _webCamHost;
		#endregion


		private double _selectionHeight;
		private double _selectionWidth;
		private double _screenOffsetLeft;
		private double _screenOffsetTop;


		/// <summary>
		/// The object parameter matches the Action&lt;object&gt; signature that RelayCommand takes,
		/// so this overload can be wrapped as a command without a lambda.
		/// </summary>
		private void StartWebCamAndTransition(object unusedParam)
		{
			StartWebCamAndTransition();
		}
	}
}
