/*
 * Records in the format chosen in the preferences: MP4 only while the account is Pro, SWF otherwise.
 */
using ObsaDex.ScreenRecorder;

namespace ObsaDex.Jing.Engine
{
	public class ProVideoCapturer : VideoCapturerBase
	{
		public ProVideoCapturer(VideoRecorderSettings settings) : base(settings)
		{
		}

		protected override RecorderOutputFormat RecordingFormat
		{
			get
			{
				if (Settings.OutputFormat == OutputFormat.Mp4 && AccountStatusChecker.IsPro())
				{
					return RecorderOutputFormat.Mp4;
				}
				return RecorderOutputFormat.Swf;
			}
		}
	}
}
