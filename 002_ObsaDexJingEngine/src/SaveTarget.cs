/*
 * Share target that writes captures to a local folder, derived from ShareTargetBase and paired
 * with SaveCredentials and an IFileApi held in protected fields. The upload, delete, validation,
 * toast and clipboard members have empty bodies.
 */
using System.Windows;
using System.Xml.XPath;
using ObsaDex.Jing.Publish;

namespace ObsaDex.Jing.Engine
{
	public class SaveTarget :  ShareTargetBase
	{
        public const string DefaultIconKey = "SaveIcon";
        protected IFileApi _fileApi;
		protected SaveCredentials _credentials = new SaveCredentials();

		static SaveTarget()
		{
		}

		public SaveTarget() : base()
		{
		}

		#region Creds

		public override IShareCredentials Credentials
		{
			get { return _credentials; }
			set { _credentials = (SaveCredentials)value; }
		}

		#endregion

		#region Properties

		public override bool UploadIsCancelable()
		{
			return true;
		}
		#endregion

		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return true;
		}

		public override void DeleteItem(string fullPath)
		{}

		/// <summary>
		/// Gives the same result as the base PreUpload: true for any window and document, null
		/// included.
		/// </summary>
		public override bool PreUpload(IPreviewWindow previewWindow, IContentDocument document)
		{
			return true;
		}


		public override void UploadItem(IHistoryItem historyItem)
		{
		}


		private string DetermineUniqueFileNameForServer( IHistoryItem historyItem )
		{
			return string.Empty;
		}

		#region IShareTargetBase members

		public override void HardValidateCredentials()
		{
		}


		public override void FillInFirstCaptureToast( ICaptureToast toast )
		{
		}

		public override void FillInCaptureToast( ICaptureToast toast )
		{
		}

		public override void FillInClipboardErrorToast( ICaptureToast toast )
		{
		}

		public override void PutImageReturnObjectOnClipboard( IClipboardPutter cb, IContentDocument doc )
		{}

		public override void PutVideoReturnObjectOnClipboard( IClipboardPutter cb, IContentDocument doc )
		{}

		/// <summary>
		/// Representative file name for this target. For now it is hard coded but it should be localized.
		/// </summary>
		public static string DefaultButtonName
		{
			get { return "Save"; }
		}

		public override string GetDefaultButtonName()
		{
			return DefaultButtonName;
		}

		public override string GetDefaultIconKey()
		{
			return DefaultIconKey;
		}

		/// <summary>
		/// Reports a match for every target, null included, so any target checked against this one
		/// is treated as matching.
		/// </summary>
		public override bool Conversion_1_6_MatchesTarget( IShareTarget shareTarget )
		{
			return true;
		}

		public override string GetUsageDataTargetName()
		{
			return "Save";
		}

		#endregion

		/// <summary>
		/// Reports true for any path, null or empty included.
		/// </summary>
		private bool IsOnServer(string fullPath)
		{
			return true;
		}

		/// <summary>
		/// Check the cached settings for input errors, odd values, or null values.
		/// This method does none of the potentally long delay ones, like checking
		/// whether the directory exists.
		/// </summary>
		private void SoftValidateCredentials()
		{
		}

		/// <summary>
		/// If the save target is in the manifest and the manifest is active, cached return test should be available
		/// so that HistoryItemDetails view will allow copy to clipboard.
		/// </summary>
		/// <returns> true if the return text values are available</returns>
		private bool ReturnTextIsAvailable()
		{
			return true;
		}

		protected override IShareTarget CreateInstance()
		{
			return new SaveTarget();
		}

		protected override void InitPreviewCompatibility()
		{
			_previewCompatibility.Add(ContentType.Image);
			_previewCompatibility.Add(ContentType.Video);
		}
	}
}
