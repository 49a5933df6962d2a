/*
 * View model of the selection window for Pro accounts: the free selection plus the webcam button, which
 * shows or hides the webcam picture in the selection's lower right corner. Without a camera the button is
 * disabled and its tip says so; a camera that fails to start reaches the window through ErrorCaught.
 */
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace ObsaDex.Jing.Engine
{
	public class ProSelectionVm : FreeSelectionVm
	{
		private const int PictureWidth = 160;
		private const int PictureHeight = 120;

		private WebCamImpl _webCamImpl;
		private bool _webCamAvailable;
		private bool _isWebCamShowing;
		private WindowsFormsHost _webCamHost;
		private RelayCommand _webCamClickedCommand;

		public ProSelectionVm(WebCamImpl webCamImpl)
		{
			_webCamImpl = webCamImpl;
			_webCamAvailable = webCamImpl.IsWebCamAvailable;
			_webCamClickedCommand = new RelayCommand(OnWebCamClicked, parameter => _webCamAvailable);
		}

		/// <summary>
		/// The native window the webcam draws into.
		/// </summary>
		public override UIElement WebCamWin32WPFElement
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

		public override Visibility WebCamButtonVisibility
		{
			get { return Visibility.Visible; }
		}

		public override bool WebCamButtonEnabled
		{
			get { return _webCamAvailable; }
		}

		public override string WebCamButtonTip
		{
			get
			{
				if (!_webCamAvailable)
					return "No webcam found";
				return _isWebCamShowing ? "Hide webcam" : "Show webcam";
			}
		}

		public override string WebCamFirstMessage
		{
			get { return "Add your webcam to the recording."; }
		}

		public override bool IsWebCamShowing
		{
			get { return _isWebCamShowing; }
		}

		public override double WebCamWidth { get { return _isWebCamShowing ? PictureWidth : 0; } }
		public override double WebCamHeight { get { return _isWebCamShowing ? PictureHeight : 0; } }

		public override ICommand WebCamClickedCommand
		{
			get { return _webCamClickedCommand; }
		}

		/// <summary>
		/// Looks for the camera again, as one may have been plugged in or out.
		/// </summary>
		public override void AdjustWebCamButtonVisibility()
		{
			_webCamAvailable = _webCamImpl.IsWebCamAvailable;
			OnWebCamStateChanged();
		}

		public override void Reset()
		{
			_webCamImpl.Stop();
			ResetWithoutStoppingWebcam();
		}

		/// <summary>
		/// A video recording keeps the running webcam; only the picture over the selection goes.
		/// </summary>
		public override void ResetWithoutStoppingWebcam()
		{
			if (_isWebCamShowing)
			{
				_isWebCamShowing = false;
				OnTransition(false);
				OnWebCamStateChanged();
			}
		}

		public override void ResetOnWebCamError()
		{
			Reset();
			AdjustWebCamButtonVisibility();
		}

		private void OnWebCamClicked(object unusedParam)
		{
			if (_isWebCamShowing)
			{
				Reset();
				return;
			}
			_webCamImpl.ErrorCaught += OnWebCamError;
			_webCamImpl.Start(((WindowsFormsHost)WebCamWin32WPFElement).Child.Handle, PictureHeight, PictureWidth);
			_webCamImpl.ErrorCaught -= OnWebCamError;
			if (_webCamImpl.IsRunning)
			{
				_isWebCamShowing = true;
				OnTransition(true);
				OnWebCamStateChanged();
			}
		}

		private void OnWebCamError(object sender, ErrorEventArgs e)
		{
			OnErrorCaught(e);
			ResetOnWebCamError();
		}

		private void OnWebCamStateChanged()
		{
			OnPropertyChanged("WebCamButtonEnabled");
			OnPropertyChanged("WebCamButtonTip");
			OnPropertyChanged("IsWebCamShowing");
			OnPropertyChanged("OverlayVisibility");
			OnPropertyChanged("WebCamWidth");
			OnPropertyChanged("WebCamHeight");
			OnPropertyChanged("OverlayLeft");
			OnPropertyChanged("OverlayTop");
			CommandManager.InvalidateRequerySuggested();
			OnUpdateToolTip();
		}
	}
}
