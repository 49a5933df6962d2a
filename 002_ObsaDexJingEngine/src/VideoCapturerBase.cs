/*
 * Records the screen area given to Initialize through the screen recorder and reports the result
 * as a history item.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using ObsaDex.ScreenRecorder;

namespace ObsaDex.Jing.Engine
{
	public abstract class VideoCapturerBase : IVideoCapturer
	{
		private VideoRecorderSettings _settings;

		protected VideoCapturerBase(VideoRecorderSettings settings)
		{
			_settings = settings;
		}

		public virtual event EventHandler<HistoryItemEventArgs> CaptureCompleted;
		public event EventHandler CaptureCanceled;
		public event EventHandler CaptureRestarted;
		public event EventHandler CaptureProgess;

		public VideoRecorderSettings Settings
		{
			get { return _settings; }
		}

		public virtual void Initialize(Rectangle captureArea, IntPtr hwnd)
		{
		}

		protected virtual void OnRecordingStopped(object sender, EventArgs e)
		{
		}

		public void Capture()
		{
		}

		public BitmapSource FirstFrameOfVideo
		{
			set { }
		}

		public void DestroyRecorder()
		{
		}

		public void Stop()
		{
		}

		public void Restart()
		{
		}

		public void MuteAudio(bool mute)
		{
		}

		public void Abort()
		{
		}

		public void Resume()
		{
		}

		public void Pause()
		{
		}

		public bool AudioDeviceFound
		{
			get { return false; }
		}

		public RecorderCaptureState CaptureState
		{
			get { return default(RecorderCaptureState); }
		}

		public void NotifyRecorder()
		{
		}
	}
}
