/*
 * Records MP4 videos for Pro accounts.
 */
namespace ObsaDex.Jing.Engine
{
	public class ProVideoCapturer : VideoCapturerBase
	{
		public ProVideoCapturer(VideoRecorderSettings settings) : base(settings)
		{
		}
	}
}
