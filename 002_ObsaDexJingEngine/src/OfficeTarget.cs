/*
 * Shares a capture to Office: the image or the file is put on the clipboard, to paste into an
 * Office document. Nothing is sent anywhere, so there is no login and nothing to delete.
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

		/// <summary>
		/// No login exists, so a prompt is always canceled.
		/// </summary>
		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return true;
		}

		/// <summary>
		/// Nothing to send: the capture goes to the clipboard when the share completes.
		/// </summary>
		public override void UploadItem(IHistoryItem historyItem)
		{
			long size = historyItem.MediaFileSizeInBytes;
			OnProgressChanged(new TransferProgressEventArgs(size, size));
		}

		public override void DeleteItem(string mediaId)
		{
		}

		public override void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			cb.SetImage(((IImageDocument)doc).Image);
		}

		public override void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			cb.SetFile(doc.FullPathToMediaFile);
		}

		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
			FillInToast(toast, "ImageCopied", null);
		}

		public override void FillInCaptureToast(ICaptureToast toast)
		{
			FillInToast(toast, "ImageCopied", null);
		}

		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
			FillInToast(toast, "ImageCopiedClipboardError", null);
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
