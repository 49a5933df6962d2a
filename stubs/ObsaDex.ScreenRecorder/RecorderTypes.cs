// Stand-in for the ObsaDex.ScreenRecorder state, error, format and event-argument types that IVideoCapturer, Program,
// VideoControls and VideoRecorder use.
using System;

namespace ObsaDex.ScreenRecorder
{
	public enum RecorderCaptureState
	{
		Stopped,
		Capturing,
		Paused
	}

	public enum RecorderOutputFormat
	{
		Swf,
		Mp4
	}

	/// <summary>ToString() is shown to the user.</summary>
	public enum RecorderError
	{
		NoError,
		CannotCreateOutputFile,
		Unknown
	}

	public class RecorderErrorEventArgs : EventArgs
	{
		public RecorderErrorEventArgs(RecorderError error)
		{
			Error = error;
		}

		public RecorderError Error { get; private set; }
	}

	public class RecorderProgressEventArgs : EventArgs
	{
		public RecorderProgressEventArgs(double progress, TimeSpan elapsedTime, TimeSpan maxTime)
		{
			Progress = progress;
			ElapsedTime = elapsedTime;
			MaxTime = maxTime;
		}

		/// <summary>ElapsedTime / MaxTime, 0..1.</summary>
		public double Progress { get; private set; }

		public TimeSpan ElapsedTime { get; private set; }

		public TimeSpan MaxTime { get; private set; }
	}
}
