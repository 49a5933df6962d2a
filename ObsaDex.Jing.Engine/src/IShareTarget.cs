/*
 * A destination that captures are shared to. Credentials come from a login prompt through
 * ILoginManager or from XML, and HardValidateCredentials checks them. PreUpload gets the preview
 * window and document before UploadItem sends a history item, and ProgressChanged reports transfer
 * progress. After a share it fills toasts and places image or video results on the clipboard.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine {
	public interface IShareTarget {
		event EventHandler<TransferProgressEventArgs> ProgressChanged;
		IShareCredentials Credentials {
			get;
			set;
		}
		/// <summary>
		/// Clone returns a separate IShareTarget, letting a history item hold its own target.
		/// </summary>
		IShareTarget Clone();
		void HardValidateCredentials();
		bool PromptForCredentials(ILoginManager loginMgr);
		bool PreUpload(IPreviewWindow previewWindow, IContentDocument document);
		void UploadItem(IHistoryItem historyItem);
		void DeleteItem(string mediaId);
		void Save(XmlWriter writer);
		void LoadFromXml(XPathNavigator nav);
		bool NeedsPersisting { get; }
		bool UploadIsCancelable();
		void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc);
		void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc);
		void FillInFirstCaptureToast(ICaptureToast toast);
		void FillInCaptureToast(ICaptureToast toast);
		void FillInClipboardErrorToast(ICaptureToast toast);
		string GetDefaultButtonName();
		string GetDefaultIconKey();

		/// <summary>
		/// The tricky part here is that the caller does not know what which ShareTarget instance may be null.
		/// This will provide the default answer of false, but will allow the ShareTarget to ask themselves this
		/// question.
		/// </summary>
		bool SupportsFormat(ContentType contentType);
		/// <summary>
		/// Compares this target with another and returns a bool.
		/// </summary>
		bool Conversion_1_6_MatchesTarget(IShareTarget shareTarget);
		string GetUsageDataTargetName();
	}
}
