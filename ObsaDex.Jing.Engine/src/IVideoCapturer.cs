/*
 * Records a screen video. Initialize takes the capture rectangle and a window handle, and Capture
 * starts recording. Pause, Resume, Restart, Stop and Abort control the run, which CaptureState
 * reports. Events report completion with a history item, cancellation, restart and progress.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using ObsaDex.ScreenRecorder;

namespace ObsaDex.Jing.Engine {
	public interface IVideoCapturer {
		event EventHandler<HistoryItemEventArgs> CaptureCompleted;
		event EventHandler CaptureCanceled;
		event EventHandler CaptureRestarted;
		event EventHandler CaptureProgess;
		VideoRecorderSettings Settings { get; }

		void Capture();
		void Initialize(Rectangle captureArea, IntPtr hwnd);
		BitmapSource FirstFrameOfVideo { set; }
		void DestroyRecorder();
		void Stop();
		void Restart();
		void MuteAudio(bool mute);
		void Abort();
		void Resume();
		void Pause();
		bool AudioDeviceFound { get; }
		RecorderCaptureState CaptureState { get; }

		void NotifyRecorder();
	}
}
