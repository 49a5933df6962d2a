/*
 * History item for MP4 recordings (Pro), the twin of SWFHistoryItem.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Fills in the HistoryItemBase hooks for MP4: the metadata extension, loading a VideoDocument,
	/// the file check, the preview call and the copy made by CreateNewOfMe.
	/// </summary>
	public class MP4HistoryItem : HistoryItemBase
	{
		public MP4HistoryItem()
		{
		}

		public MP4HistoryItem(BitmapSource thumbnail, string file) : base(thumbnail, file)
		{
		}

		/// <summary>
		/// A new recording whose document was made without WPF (see VideoDocument).
		/// </summary>
		public MP4HistoryItem(IContentDocument doc) : base(doc)
		{
		}

		public MP4HistoryItem(IShareTarget target, string targetButtonName, IContentDocument doc, string title) : base(target, targetButtonName, doc, title)
		{
		}

		/// <summary>
		/// Both offset hooks do nothing for MP4 items.
		/// </summary>
		protected override void AdjustOffsets(IContentDocument doc)
		{
		}

		protected override void AdjustOffsetsInConversion(IContentDocument doc)
		{
		}

		/// <summary>
		/// Static, so that callers without an instance can match metadata files; the override below
		/// hands the same value to the base.
		/// </summary>
		public static string MetadataFileExtension
		{
			get { return ".mp4.xml"; }
		}

		protected override string DerivedClassMetadataFileExtension
		{
			get { return MetadataFileExtension; }
		}

		protected override IContentDocument LoadDocument(XPathNavigator documentNav)
		{
			VideoDocument document = new VideoDocument();
			document.LoadFromXml(documentNav);
			return document;
		}

		/// <summary>
		/// Only the media file must exist, and a missing one throws CorruptHistoryItemException
		/// with its path; no preview file is checked.
		/// </summary>
		protected override void CheckRequiredFiles()
		{
			if (!_fileApi.File_Exists(_contentDocument.FullPathToMediaFile))
			{
				throw new CorruptHistoryItemException(_contentDocument.FullPathToMediaFile);
			}
		}

		public override void Preview(IPreviewWindowImpl previewWindowImpl, bool isNewCapture)
		{
			previewWindowImpl.PreviewMP4(this, isNewCapture);
		}

		protected override HistoryItemBase CreateNewOfMe(IShareTarget target, string targetButtonName, IContentDocument document, string title)
		{
			return new MP4HistoryItem(target, targetButtonName, document, title);
		}

		/// <summary>
		/// The share target decides what goes on the clipboard for a video and is given the whole
		/// document.
		/// </summary>
		public override void PutReturnedObjectOnClipboard(IClipboardPutter cb)
		{
			_shareTarget.PutVideoReturnObjectOnClipboard(cb, _contentDocument);
		}

		/// <summary>
		/// The preview is as large as the recording itself.
		/// </summary>
		public override Size PreviewDimensions
		{
			get { return MediaDimensions; }
		}

		public override string GetUsageDataContentType()
		{
			return "mp4";
		}
	}
}
