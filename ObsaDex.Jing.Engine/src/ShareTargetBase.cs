/*
 * Abstract base for share targets. Subclasses supply credentials, upload, delete, validation,
 * preview compatibility and a blank instance. This class adds XML load and save (a ShareTarget
 * element with the class name as Type and what the last upload returned, around the credentials
 * element), clone, equality (same type, equal credentials), format checks, a progress event, and
 * the toasts and clipboard result of a target whose upload returns a URL or a text.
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
		/// <summary>
		/// What the last upload returned, kept with the target in the history item: the link to the
		/// shared media (the toasts link to it), and the text put on the clipboard (the URL itself,
		/// an embed code or a custom text). UploadItem sets both.
		/// </summary>
		protected string _cachedUrl;
		protected string _cachedReturnedText;
		protected readonly List<ContentType> _previewCompatibility = new List<ContentType>();
		public abstract bool UploadIsCancelable();
		public abstract IShareCredentials Credentials { get; set; }
		public abstract void HardValidateCredentials();
		public abstract void UploadItem(IHistoryItem historyItem);
		public abstract void DeleteItem(string mediaId);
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
		/// Raised by UploadItem, on the thread that uploads; a handler may throw ShareCanceledException
		/// to stop the upload.
		/// </summary>
		protected void OnProgressChanged(TransferProgressEventArgs e)
		{
			EventHandler<TransferProgressEventArgs> handler = ProgressChanged;
			if (handler != null)
			{
				handler(this, e);
			}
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
			if (_cachedUrl != null)
			{
				writer.WriteAttributeString("CachedUrl", _cachedUrl);
			}
			if (_cachedReturnedText != null)
			{
				writer.WriteAttributeString("CachedReturnedText", _cachedReturnedText);
			}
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
			_cachedUrl = ReadCachedValue(nav, "CachedUrl");
			_cachedReturnedText = ReadCachedValue(nav, "CachedReturnedText");
		}

		private static string ReadCachedValue(XPathNavigator nav, string name)
		{
			XPathNavigator attribute = nav.SelectSingleNode("@" + name);
			return attribute == null ? null : attribute.Value;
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
			_cachedUrl = null;
			_cachedReturnedText = null;
		}

		/// <summary>
		/// For a target that uploads a file: its path (or URL) is both the link and the clipboard text.
		/// </summary>
		protected void CachePathToLastFileUploaded( string fileNameForServer )
		{
			_cachedUrl = fileNameForServer;
			_cachedReturnedText = fileNameForServer;
		}

		/// <summary>
		/// Puts the returned text (if any) on the clipboard.
		/// </summary>
		public virtual void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			PutReturnedTextOnClipboard(cb);
		}

		public virtual void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			PutReturnedTextOnClipboard(cb);
		}

		private void PutReturnedTextOnClipboard(IClipboardPutter cb)
		{
			if (!string.IsNullOrEmpty(_cachedReturnedText))
			{
				cb.SetText(_cachedReturnedText);
			}
		}

		/// <summary>
		/// "Shared", and what is on the clipboard: the URL when the returned text is the URL, else an
		/// embed code; nothing more when no text came back.
		/// </summary>
		public virtual void FillInFirstCaptureToast(ICaptureToast toast)
		{
			FillInToast(toast, "FirstCaptureBaseText", string.IsNullOrEmpty(_cachedReturnedText) ? null : "FirstCaptureAppendText");
		}

		public virtual void FillInCaptureToast(ICaptureToast toast)
		{
			FillInToast(toast, "CaptureSharedTextBase", string.IsNullOrEmpty(_cachedReturnedText) ? null
				: _cachedReturnedText == _cachedUrl ? "CaptureUrlReceived" : "EmbedCodeReceived");
		}

		/// <summary>
		/// The toast shows the text that could not be put on the clipboard, to copy it by hand.
		/// </summary>
		public virtual void FillInClipboardErrorToast(ICaptureToast toast)
		{
			FillInToast(toast, _cachedReturnedText == _cachedUrl ? "CopyUrlToClipboardError" : "CopyEmbedCodeToClipboardError", null);
			toast.URL = _cachedReturnedText ?? string.Empty;
		}

		/// <summary>
		/// Titles the toast with the target's name, gives it the resource text textKey (followed by
		/// appendKey's when not null) and links it to the returned URL.
		/// </summary>
		protected void FillInToast(ICaptureToast toast, string textKey, string appendKey)
		{
			string text = StringResourceFactory.GetResourceString(textKey);
			toast.Title = GetDefaultButtonName();
			toast.NotifyText = appendKey == null ? text : text + " " + StringResourceFactory.GetResourceString(appendKey);
			toast.URL = _cachedUrl ?? string.Empty;
		}
	}
}
