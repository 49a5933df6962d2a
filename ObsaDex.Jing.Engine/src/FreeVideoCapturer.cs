/*
 * Records SWF videos, the one format of the Free version.
 */
using ObsaDex.ScreenRecorder;

namespace ObsaDex.Jing.Engine
{
	public class FreeVideoCapturer : VideoCapturerBase
	{
		public FreeVideoCapturer(VideoRecorderSettings settings) : base(settings)
		{
		}

		protected override RecorderOutputFormat RecordingFormat
		{
			get { return RecorderOutputFormat.Swf; }
		}
	}
}
