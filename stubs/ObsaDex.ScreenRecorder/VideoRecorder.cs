// Stand-in for the screen-recorder device that VideoCapturerBase drives: it grabs no screen and no sound, but keeps the
// recording clock on a timer, raises the device's events from it and, on Stop, writes a well-formed SWF or MP4 for the
// rectangle and the recorded length (RecordingFile).
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;

namespace ObsaDex.ScreenRecorder
{
	public class VideoRecorder
	{
		private const int TickMilliseconds = 100;

		private readonly object _lock = new object();
		private readonly Stopwatch _clock = new Stopwatch();
		private Timer _timer;
		private FileStream _output;
		private string _outputFile;
		private Rectangle _area;
		private RecorderOutputFormat _format;
		private RecorderCaptureState _state = RecorderCaptureState.Stopped;
		private bool _maxLengthReached;

		public VideoRecorder()
		{
			MaxLength = TimeSpan.FromMinutes(5);
		}

		/// <summary>Raised by Start, Pause, Resume, Restart, Stop and Abort after CaptureState changed.</summary>
		public event EventHandler StateChanged;

		/// <summary>Raised from the timer while capturing.</summary>
		public event EventHandler<RecorderProgressEventArgs> Progress;

		/// <summary>Start raises it before returning when the output file cannot be created; Stop when it cannot be
		/// written. No Stopped follows an error.</summary>
		public event EventHandler<RecorderErrorEventArgs> Error;

		/// <summary>Raised once the output file is complete, after Stop or when MaxLength is reached.</summary>
		public event EventHandler Stopped;

		public TimeSpan MaxLength { get; set; }

		public bool Mute { get; set; }

		/// <summary>The stand-in records no sound.</summary>
		public bool AudioDeviceFound
		{
			get { return false; }
		}

		public RecorderCaptureState CaptureState
		{
			get { return _state; }
		}

		/// <summary>True when the last recording stopped itself at MaxLength.</summary>
		public bool MaxLengthReached
		{
			get { return _maxLengthReached; }
		}

		public void Start(Rectangle area, string outputFile, RecorderOutputFormat format)
		{
			lock (_lock)
			{
				try
				{
					_output = new FileStream(outputFile, FileMode.Create, FileAccess.Write);
				}
				catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
				{
					RaiseError(RecorderError.CannotCreateOutputFile);
					return;
				}
				_outputFile = outputFile;
				_area = area;
				_format = format;
				_maxLengthReached = false;
				_state = RecorderCaptureState.Capturing;
				_clock.Restart();
				_timer = new Timer(OnTick, null, TickMilliseconds, TickMilliseconds);
			}
			RaiseStateChanged();
		}

		public void Pause()
		{
			ChangeState(RecorderCaptureState.Capturing, RecorderCaptureState.Paused, _clock.Stop);
		}

		public void Resume()
		{
			ChangeState(RecorderCaptureState.Paused, RecorderCaptureState.Capturing, _clock.Start);
		}

		/// <summary>Drops what was recorded so far and records again into the same file.</summary>
		public void Restart()
		{
			ChangeState(_state, RecorderCaptureState.Capturing, _clock.Restart);
		}

		public void Stop()
		{
			RecorderError error = RecorderError.NoError;
			lock (_lock)
			{
				if (_state == RecorderCaptureState.Stopped)
					return;
				EndRun();
				TimeSpan length = _clock.Elapsed < MaxLength ? _clock.Elapsed : MaxLength;
				try
				{
					RecordingFile.Write(_output, _format, _area, length);
				}
				catch (IOException)
				{
					error = RecorderError.Unknown;
				}
				_output.Dispose();
			}
			RaiseStateChanged();
			if (error != RecorderError.NoError)
				RaiseError(error);
			else if (Stopped != null)
				Stopped(this, EventArgs.Empty);
		}

		/// <summary>Ends the recording and deletes its file; raises no Stopped.</summary>
		public void Abort()
		{
			lock (_lock)
			{
				if (_state == RecorderCaptureState.Stopped)
					return;
				EndRun();
				_output.Dispose();
				File.Delete(_outputFile);
			}
			RaiseStateChanged();
		}

		private void EndRun()
		{
			_timer.Dispose();
			_clock.Stop();
			_state = RecorderCaptureState.Stopped;
		}

		private void ChangeState(RecorderCaptureState from, RecorderCaptureState to, Action clock)
		{
			lock (_lock)
			{
				if (_state != from || _state == RecorderCaptureState.Stopped)
					return;
				clock();
				_state = to;
			}
			RaiseStateChanged();
		}

		private void OnTick(object unused)
		{
			RecorderProgressEventArgs progress;
			bool reachedMax;
			lock (_lock)
			{
				if (_state != RecorderCaptureState.Capturing)
					return;
				reachedMax = _maxLengthReached = _clock.Elapsed >= MaxLength;
				TimeSpan elapsed = reachedMax ? MaxLength : _clock.Elapsed;
				progress = new RecorderProgressEventArgs(elapsed.TotalMilliseconds / MaxLength.TotalMilliseconds, elapsed, MaxLength);
			}
			if (Progress != null)
				Progress(this, progress);
			if (reachedMax)
				Stop();
		}

		private void RaiseStateChanged()
		{
			if (StateChanged != null)
				StateChanged(this, EventArgs.Empty);
		}

		private void RaiseError(RecorderError error)
		{
			if (Error != null)
				Error(this, new RecorderErrorEventArgs(error));
		}
	}
}
