/*
 * The program's webcam, driven through IWebCam. The view models ask it whether a camera exists, start it into the
 * window of their host element and stop it; a start that finds no camera reaches them through ErrorCaught.
 */
using System;

namespace ObsaDex.Jing.Engine
{
	public class WebCamImpl
	{
		private IWebCam _webCam;
		private bool _isRunning;

		public WebCamImpl(IWebCam webCam)
		{
			_webCam = webCam;
		}

		public event EventHandler<ErrorEventArgs> ErrorCaught;

		public bool IsWebCamAvailable
		{
			get { return _webCam.IsWebCamAvailable(); }
		}

		public bool IsRunning
		{
			get { return _isRunning; }
		}

		public void Start(IntPtr hostHwnd, int height, int width)
		{
			if (!_webCam.IsWebCamAvailable())
			{
				if (ErrorCaught != null)
					ErrorCaught(this, new ErrorEventArgs(new InvalidOperationException("No webcam was found.")));
				return;
			}
			_webCam.Start(hostHwnd.ToInt32(), height, width);
			_isRunning = true;
		}

		public void Stop()
		{
			if (_isRunning)
				_webCam.Stop();
			_isRunning = false;
		}
	}
}
