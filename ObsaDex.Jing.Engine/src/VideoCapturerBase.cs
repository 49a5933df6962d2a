/*
 * Records the screen area given to Initialize through the screen recorder into JingDefines.TempDirectory and
 * reports the end of each recording by exactly one event: CaptureCompleted with a history item after Stop or
 * at the recorder's maximum length, CaptureCanceled with a RecorderErrorEventArgs after Abort (NoError) or a
 * recorder error, CaptureRestarted after Restart. The recorder raises its events on its timer thread, and so
 * may these. The derived class picks the recording format.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using ObsaDex.ScreenRecorder;

namespace ObsaDex.Jing.Engine
{
	public abstract class VideoCapturerBase : IVideoCapturer
	{
		private const string RecordingFileName = "Recording";

		private VideoRecorderSettings _settings;
		private VideoRecorder _recorder;
		private Rectangle _captureArea;
		private RecorderOutputFormat _format;
		private string _outputFile;
		private BitmapSource _firstFrame;
		private bool _hasFirstFrame;

		protected VideoCapturerBase(VideoRecorderSettings settings)
		{
			_settings = settings;
		}

		public event EventHandler<HistoryItemEventArgs> CaptureCompleted;
		public event EventHandler CaptureCanceled;
		public event EventHandler CaptureRestarted;
		public event EventHandler CaptureProgess;

		public VideoRecorderSettings Settings
		{
			get { return _settings; }
		}

		/// <summary>
		/// The format the next Capture records in.
		/// </summary>
		protected abstract RecorderOutputFormat RecordingFormat { get; }

		/// <summary>
		/// Makes a new recorder for the area; the stand-in recorder posts nothing to the window.
		/// </summary>
		public void Initialize(Rectangle captureArea, IntPtr hwnd)
		{
			DestroyRecorder();
			_captureArea = captureArea;
			_recorder = new VideoRecorder();
			_recorder.Mute = _settings.Mute;
			_recorder.Progress += OnRecorderProgress;
			_recorder.Error += OnRecorderError;
			_recorder.Stopped += OnRecordingStopped;
		}

		/// <summary>
		/// Moves the recording into the data store as a video document and hands it on as a history item.
		/// </summary>
		protected virtual void OnRecordingStopped(object sender, EventArgs e)
		{
			VideoDocument document = new VideoDocument(_outputFile, _captureArea.Width, _captureArea.Height);
			if (_hasFirstFrame)
			{
				GiveFirstFrame(document);
			}
			IHistoryItem item;
			if (_format == RecorderOutputFormat.Mp4)
			{
				item = new MP4HistoryItem(document);
			}
			else
			{
				item = new SWFHistoryItem(document);
			}
			if (CaptureCompleted != null)
			{
				CaptureCompleted(this, new HistoryItemEventArgs(item, ((VideoRecorder)sender).MaxLengthReached));
			}
		}

		private void GiveFirstFrame(VideoDocument document)
		{
			document.SetFirstFrame(_firstFrame);
		}

		private void OnRecorderProgress(object sender, RecorderProgressEventArgs e)
		{
			if (CaptureProgess != null)
			{
				CaptureProgess(this, e);
			}
		}

		private void OnRecorderError(object sender, RecorderErrorEventArgs e)
		{
			OnCaptureCanceled(e);
		}

		private void OnCaptureCanceled(RecorderErrorEventArgs e)
		{
			if (CaptureCanceled != null)
			{
				CaptureCanceled(this, e);
			}
		}

		public void Capture()
		{
			_format = RecordingFormat;
			_outputFile = Path.Combine(JingDefines.TempDirectory, RecordingFileName + (_format == RecorderOutputFormat.Mp4 ? ".mp4" : ".swf"));
			_recorder.Start(_captureArea, _outputFile, _format);
		}

		/// <summary>
		/// Frozen by the caller, so the recorder's thread may use it.
		/// </summary>
		public BitmapSource FirstFrameOfVideo
		{
			set
			{
				_firstFrame = value;
				_hasFirstFrame = value != null;
			}
		}

		/// <summary>
		/// Drops the recorder (ending a recording that runs) without raising any event.
		/// </summary>
		public void DestroyRecorder()
		{
			if (_recorder == null)
			{
				return;
			}
			_recorder.Progress -= OnRecorderProgress;
			_recorder.Error -= OnRecorderError;
			_recorder.Stopped -= OnRecordingStopped;
			_recorder.Abort();
			_recorder = null;
		}

		public void Stop()
		{
			_recorder.Stop();
		}

		/// <summary>
		/// Throws the recording away; the caller then selects and records again.
		/// </summary>
		public void Restart()
		{
			_recorder.Abort();
			if (CaptureRestarted != null)
			{
				CaptureRestarted(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Kept in the settings, so the next recording starts the same way.
		/// </summary>
		public void MuteAudio(bool mute)
		{
			_settings.Mute = mute;
			_recorder.Mute = mute;
		}

		public void Abort()
		{
			_recorder.Abort();
			OnCaptureCanceled(new RecorderErrorEventArgs(RecorderError.NoError));
		}

		public void Resume()
		{
			_recorder.Resume();
		}

		public void Pause()
		{
			_recorder.Pause();
		}

		public bool AudioDeviceFound
		{
			get { return _recorder != null && _recorder.AudioDeviceFound; }
		}

		public RecorderCaptureState CaptureState
		{
			get { return _recorder == null ? RecorderCaptureState.Stopped : _recorder.CaptureState; }
		}

		/// <summary>
		/// Answers the recorder's WM_APP+1; the stand-in recorder runs on its own timer and posts none.
		/// </summary>
		public void NotifyRecorder()
		{
		}
	}
}
