using System;
using System.Windows.Media;

namespace ObsaDex.Jing.Engine
{
	public class FreeVideoCapturer : VideoCapturerBase
	{
		public FreeVideoCapturer(VideoRecorderSettings settings) : base(settings)
		{
		}

		public override event EventHandler<HistoryItemEventArgs> CaptureCompleted = delegate { };

		public override void Initialize(System.Drawing.Rectangle captureArea, IntPtr hwnd)
		{
		}

		protected override void OnRecordingStopped(object sender, EventArgs e)
		{
		}
	}
}
