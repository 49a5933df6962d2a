/*
 * Abstract base for share targets. Subclasses supply credentials, upload, delete, validation,
 * toast and clipboard behavior, preview compatibility and a blank instance. This class adds XML
 * load and save (a ShareTarget element with the class name as Type around the credentials
 * element), clone, equality (same type, equal credentials), format checks and a progress event.
 */
using System;
using System.Collections.Generic;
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
		protected readonly List<ContentType> _previewCompatibility = new List<ContentType>();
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
			InitPreviewCompatibility();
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
		/// <returns>The target, or null when nav is null or names a type this version does not know</returns>
		public static IShareTarget LoadTarget(XPathNavigator nav)
		{
			IShareTarget target = nav == null ? null : ShareTargetFactory.CreateShareTarget(nav.GetAttribute("Type", string.Empty));
			if (target != null)
			{
				target.LoadFromXml(nav);
			}
			return target;
		}

		public override bool Equals(object obj)
		{
			IShareTarget other = obj as IShareTarget;
			return other != null && other.GetType() == GetType() && Equals(other.Credentials, Credentials);
		}

		/// <summary>
		/// Objects must override GetHashCode if the implement Equals to guarantee that objects
		/// consider equal constitute the same item in a collection.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return GetType().GetHashCode() ^ (Credentials == null ? 0 : Credentials.GetHashCode());
		}

		/// <summary>
		/// A blank target of the same type with a copy of the credentials.
		/// </summary>
		public IShareTarget Clone()
		{
			IShareTarget clone = CreateInstance();
			clone.Credentials = Credentials == null ? null : Credentials.Clone();
			return clone;
		}


		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("ShareTarget");
			writer.WriteAttributeString("Type", GetType().Name);
			Credentials.SaveSettings(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Restores the target settings from disk
		/// </summary>
		/// <param name="nav">Navigator over the ShareTarget element; a missing credentials element
		/// throws SettingsCorruptException</param>
		public void LoadFromXml(XPathNavigator nav)
		{
			IShareCredentials credentials = Credentials;
			credentials.LoadSettings(nav.SelectSingleNode(credentials.GetType().Name));
			Credentials = credentials;
		}

		public bool NeedsPersisting { get { return Credentials != null && Credentials.NeedsPersisting; } }

		/// <summary>
		/// Virtual; the base returns true for any window and document, null included.
		/// </summary>
		public virtual bool PreUpload(IPreviewWindow previewWindow, IContentDocument document)
		{
			return true;
		}

		/// <summary>
		/// True for the content types the target listed in InitPreviewCompatibility.
		/// </summary>
		public bool SupportsFormat(ContentType contentType)
		{
			return _previewCompatibility.Contains(contentType);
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
