/*
 * Abstract base for share targets. Subclasses supply credentials, upload, delete, validation,
 * toast and clipboard behavior, preview compatibility and a blank instance. This class adds XML
 * load and save, clone, equality, format checks and a progress event. In the shown bodies,
 * LoadTarget and Clone return null, Equals is true for any object with a hash of 0, the boolean
 * checks return true, and the save, load and cache helpers do nothing.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using ObsaDex.Jing.Publish;
using System.IO.Compression;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// These manage the configuration of an target capable of uploading a media file and
	/// help as a factory for returning views and viewmodels for that target.
	/// </summary>
	public abstract class ShareTargetBase : IShareTarget
	{
		protected string _cachedUrl;
		protected string _cachedReturnedText;
		protected ContentType _previewCompatibility;
		public abstract bool UploadIsCancelable();
		public abstract IShareCredentials Credentials { get; set; }
		public abstract void HardValidateCredentials();
		public abstract void UploadItem(IHistoryItem historyItem);
		public abstract void DeleteItem(string mediaId);
		public abstract void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc);
		public abstract void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc);
		public abstract void FillInFirstCaptureToast(ICaptureToast toast);
		public abstract void FillInCaptureToast(ICaptureToast toast);
		public abstract void FillInClipboardErrorToast(ICaptureToast toast);
		public abstract string GetDefaultButtonName();
		public abstract string GetDefaultIconKey();

		public abstract string GetUsageDataTargetName();

		public abstract bool PromptForCredentials(ILoginManager loginMgr);

		/// <summary>
		/// Create an un-initialized version of the same target type.
		/// </summary>
		/// <returns>An unInitialized version of the same type</returns>
		protected abstract IShareTarget CreateInstance();

		protected abstract void InitPreviewCompatibility();

		public ShareTargetBase()
		{
		}

		#region ITransfer implementation

		public event EventHandler<TransferProgressEventArgs> ProgressChanged;

		/// <summary>
		/// The body is empty, so ProgressChanged handlers are never called from this helper.
		/// </summary>
		protected void OnProgressChanged(TransferProgressEventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// Factory method for IMediaTransferTarget object.
		/// </summary>
		/// <param name="nav">Settings containing layout of Transfer object</param>
		/// <returns>An IShareTarget</returns>
		public static IShareTarget LoadTarget(XPathNavigator nav)
		{
			// Returns null for any navigator, so callers must check for null before using the
			// target.
			return null;
		}

		/// <summary>
		/// True for any argument, with a constant hash of 0. A HashSet of targets therefore keeps
		/// only the first one added, and Contains matches any non-null target.
		/// </summary>
		public override bool Equals(object obj)
		{
			return true;
		}

		/// <summary>
		/// Objects must override GetHashCode if the implement Equals to guarantee that objects
		/// consider equal constitute the same item in a collection.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return 0;
		}

		public IShareTarget Clone()
		{
			return null;
		}


		public void Save(XmlWriter writer)
		{
		}

		/// <summary>
		/// Restores the target settings from disk
		/// </summary>
		/// <param name="nav">Navigator over the settings</param>
		public void LoadFromXml(XPathNavigator nav)
		{
		}

		public bool NeedsPersisting { get { return true; } }

		/// <summary>
		/// Virtual; the base returns true for any window and document, null included.
		/// </summary>
		public virtual bool PreUpload(IPreviewWindow previewWindow, IContentDocument document)
		{
			return true;
		}

		/// <summary>
		/// Returns true for every ContentType, so every format counts as supported.
		/// </summary>
		public bool SupportsFormat(ContentType contentType)
		{
			return true;
		}

		public virtual bool Conversion_1_6_MatchesTarget(IShareTarget shareTarget)
		{
			return true;
		}

		protected void ClearCachedReturnValues()
		{
		}

		protected void CachePathToLastFileUploaded( string fileNameForServer )
		{
		}
	}
}
