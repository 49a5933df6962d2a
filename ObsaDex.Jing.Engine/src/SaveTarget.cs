/*
 * Share target that writes captures to a local folder, derived from ShareTargetBase and paired
 * with SaveCredentials and an IFileApi held in protected fields. The saved file's path (or the
 * custom text made from it) goes on the clipboard; a missing folder asks for another one.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Xml.XPath;
using ObsaDex.Jing.Publish;

namespace ObsaDex.Jing.Engine
{
	public class SaveTarget :  ShareTargetBase
	{
        public const string DefaultIconKey = "SaveIcon";
        protected IFileApi _fileApi = new FileApi();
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

		/// <summary>
		/// Asks for another folder; true when the user canceled.
		/// </summary>
		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return loginMgr.PromptForSaveCredentials(_credentials);
		}

		/// <summary>
		/// Deletes the saved file, when it is still there.
		/// </summary>
		public override void DeleteItem(string fullPath)
		{
			if (IsOnServer(fullPath))
			{
				_fileApi.File_Delete(fullPath);
			}
		}

		/// <summary>
		/// With AlwaysPromptOnSave the Save As dialog chooses the folder (into the credentials) and the
		/// name (into the window's title); false when the user canceled it.
		/// </summary>
		public override bool PreUpload(IPreviewWindow previewWindow, IContentDocument document)
		{
			return !_credentials.AlwaysPromptOnSave || previewWindow.OpenSaveAsDialog(_credentials, document);
		}


		/// <summary>
		/// Copies the media file into the folder under the item's title, made unique there; the item's
		/// MediaIdOnServer becomes the saved file's path.
		/// </summary>
		public override void UploadItem(IHistoryItem historyItem)
		{
			ClearCachedReturnValues();
			IContentDocument document = historyItem.ContentDocument;
			string path = DetermineUniqueFileNameForServer(historyItem);
			_fileApi.File_Copy(document.FullPathToMediaFile, path);
			long size = _fileApi.File_Length(path);
			OnProgressChanged(new TransferProgressEventArgs(size, size));
			historyItem.MediaIdOnServer = path;
			CachePathToLastFileUploaded(path);
			if (_credentials.UseCustomReturnText)
			{
				_cachedReturnedText = FormatCustomText(document, path);
			}
		}

		/// <summary>
		/// The saved template: {0} the file's path, {1} the width, {2} the height.
		/// </summary>
		private string FormatCustomText(IContentDocument document, string path)
		{
			string template = document is IImageDocument ? _credentials.ImageCustomTextToReturn : _credentials.VideoCustomTextToReturn;
			Size size = document.MediaDimensions;
			return string.Format(CultureInfo.InvariantCulture, template, path, size.Width, size.Height);
		}

		private string DetermineUniqueFileNameForServer( IHistoryItem historyItem )
		{
			IContentDocument document = historyItem.ContentDocument;
			string name = FilenameValidation.GetFileSafeString(historyItem.Title ?? string.Empty, "_");
			if (name.Length == 0)
			{
				name = document.MediaIdInDataStore;
			}
			return PathUtilities.GetUniqueName(Path.Combine(_credentials.SaveDirectory, name + document.MediaFileExtension));
		}

		#region IShareTargetBase members

		/// <summary>
		/// A folder that is not there throws AuthenticationException, so that the user is asked for one.
		/// </summary>
		public override void HardValidateCredentials()
		{
			if (!_fileApi.Directory_Exists(_credentials.SaveDirectory))
			{
				throw new AuthenticationException("The folder to save to is not there: " + _credentials.SaveDirectory);
			}
		}


		public override void FillInFirstCaptureToast( ICaptureToast toast )
		{
			FillInToast(toast, "CaptureSaved", null);
		}

		public override void FillInCaptureToast( ICaptureToast toast )
		{
			FillInToast(toast, "CaptureSaved", null);
		}

		public override void FillInClipboardErrorToast( ICaptureToast toast )
		{
			FillInToast(toast, "CaptureSavedClipboardError", null);
		}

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

		private bool IsOnServer(string fullPath)
		{
			return !string.IsNullOrEmpty(fullPath) && _fileApi.File_Exists(fullPath);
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
