using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;
using System.IO;

namespace ObsaDex.Jing.Engine
{
	public class FreeVideoRecordingVm : IVideoRecordingVm
	{
		public event TransitionDelegate TransitionToWebCam = delegate { };
		public event TransitionDelegate TransitionToScreen = delegate { };
		public event ThreadStart ShowInitializingMessage = delegate { };
		public event EventHandler<ErrorEventArgs> ErrorCaught = delegate { };

		#region Public API
		public FreeVideoRecordingVm() {}

		private void NeverUsed() { }

		public Visibility WebCamButtonVisibility { get { return Visibility.Visible; } }

		public Visibility InitializingWebCamMessageVisibility { get { return Visibility.Visible; } }

		public UIElement WebCamWin32WPFElement { get { return null; } }

		public Visibility WebCamVisibility { get { return Visibility.Visible; } }

		public double WebCamHeight { get { return 0; } }

		public double WebCamWidth { get { return 0; } }

		public double SelectionHeight { get { return 0; } }

		public double SelectionWidth { get { return 0; } }

		public ImageSource WebCamImageSource
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public ImageSource ScreenImageSource
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool IsWebCamShowing { get { return true; } }

        public ICommand WebCamClickedCommand { get { return null; } }

		public void Kill()
		{
		}

		#endregion
	}
}
