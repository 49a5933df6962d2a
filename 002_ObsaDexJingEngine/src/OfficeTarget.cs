/*
 * Shares a capture to Office: the image or the file is put on the clipboard for an Office document.
 */
namespace ObsaDex.Jing.Engine
{
	public class OfficeTarget : ShareTargetBase
	{
		public const string DefaultIconKey = "OfficeIcon";
		private CopyCredentials _credentials = new CopyCredentials();

		public OfficeTarget()
		{
		}

		public static string DefaultButtonName
		{
			get { return "Office"; }
		}

		public override IShareCredentials Credentials
		{
			get { return _credentials; }
			set { _credentials = (CopyCredentials)value; }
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
			return "Office";
		}

		protected override IShareTarget CreateInstance()
		{
			return new OfficeTarget();
		}

		protected override void InitPreviewCompatibility()
		{
			_previewCompatibility.Add(ContentType.Image);
			_previewCompatibility.Add(ContentType.Video);
		}
	}
}
