/*
 * Supplies the recording view's bindings when there is no webcam: every webcam and selection size
 * member is collapsed, null or zero, IsWebCamShowing is false and the command is null. Only the
 * two image sources hold state, stored as set with no change notification, since the class does
 * not implement INotifyPropertyChanged. The four events start with empty handlers, and nothing in
 * this class raises them.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;
using System.IO;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// The recording without a webcam (Free version): nothing to show but the screen.
	/// </summary>
	public class FreeVideoRecordingVm : IVideoRecordingVm
	{
		private ImageSource _webCamImageSource;
		private ImageSource _screenImageSource;

		public event TransitionDelegate TransitionToWebCam = delegate { };
		public event TransitionDelegate TransitionToScreen = delegate { };
		public event ThreadStart ShowInitializingMessage = delegate { };
		public event EventHandler<ErrorEventArgs> ErrorCaught = delegate { };

		#region Public API
		public FreeVideoRecordingVm() {}

		private void NeverUsed() { }

		public Visibility WebCamButtonVisibility { get { return Visibility.Collapsed; } }

		public Visibility InitializingWebCamMessageVisibility { get { return Visibility.Collapsed; } }

		public UIElement WebCamWin32WPFElement { get { return null; } }

		public Visibility WebCamVisibility { get { return Visibility.Collapsed; } }

		public double WebCamHeight { get { return 0; } }

		public double WebCamWidth { get { return 0; } }

		public double SelectionHeight { get { return 0; } }

		public double SelectionWidth { get { return 0; } }

		public ImageSource WebCamImageSource
		{
			get
			{
				return _webCamImageSource;
			}
			set
			{
				_webCamImageSource = value;
			}
		}

		public ImageSource ScreenImageSource
		{
			get
			{
				return _screenImageSource;
			}
			set
			{
				_screenImageSource = value;
			}
		}

		public bool IsWebCamShowing { get { return false; } }

        public ICommand WebCamClickedCommand { get { return null; } }

		/// <summary>
		/// Holds no webcam or other resource of its own, so there is nothing to stop or release.
		/// </summary>
		public void Kill()
		{
		}

		#endregion
	}
}
