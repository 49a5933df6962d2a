/*
 * Shares videos to YouTube through IYouTubeApi.
 */
namespace ObsaDex.Jing.Engine
{
	public class YouTubeTarget : ShareTargetBase
	{
		public const string DefaultIconKey = "YouTubeIcon";
		private YouTubeCredentials _credentials = new YouTubeCredentials();

		public YouTubeTarget()
		{
		}

		public static string DefaultButtonName
		{
			get { return "YouTube"; }
		}

		public override IShareCredentials Credentials
		{
			get { return _credentials; }
			set { _credentials = (YouTubeCredentials)value; }
		}

		public override bool UploadIsCancelable()
		{
			return false;
		}

		public override void HardValidateCredentials()
		{
		}

		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return false;
		}

		public override void UploadItem(IHistoryItem historyItem)
		{
		}

		public override void DeleteItem(string mediaId)
		{
		}

		public override void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
		}

		public override void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
		}

		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
		}

		public override void FillInCaptureToast(ICaptureToast toast)
		{
		}

		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
		}

		public override string GetDefaultButtonName()
		{
			return DefaultButtonName;
		}

		public override string GetDefaultIconKey()
		{
			return DefaultIconKey;
		}

		public override string GetUsageDataTargetName()
		{
			return "YouTube";
		}

		protected override IShareTarget CreateInstance()
		{
			return new YouTubeTarget();
		}

		protected override void InitPreviewCompatibility()
		{
			_previewCompatibility.Add(ContentType.Video);
		}
	}
}
