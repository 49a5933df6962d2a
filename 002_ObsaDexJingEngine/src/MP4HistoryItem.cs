/*
 * History item for MP4 recordings (Pro), the twin of SWFHistoryItem.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public class MP4HistoryItem : HistoryItemBase
	{
		public MP4HistoryItem()
		{
		}

		public MP4HistoryItem(BitmapSource thumbnail, string file) : base(thumbnail, file)
		{
		}

		public MP4HistoryItem(IShareTarget target, string targetButtonName, IContentDocument doc, string title) : base(target, targetButtonName, doc, title)
		{
		}

		protected override void AdjustOffsets(IContentDocument doc)
		{
		}

		protected override void AdjustOffsetsInConversion(IContentDocument doc)
		{
		}

		protected override string DerivedClassMetadataFileExtension
		{
			get { return string.Empty; }
		}

		protected override IContentDocument LoadDocument(XPathNavigator tempNav)
		{
			return null;
		}

		protected override void CheckRequiredFiles()
		{
		}

		public override void Preview(IPreviewWindowImpl previewWindowImpl, bool isNewCapture)
		{
		}

		protected override HistoryItemBase CreateNewOfMe(IShareTarget target, string targetButtonName, IContentDocument document, string title)
		{
			return null;
		}

		public override void PutReturnedObjectOnClipboard(IClipboardPutter cb)
		{
		}

		public override Size PreviewDimensions
		{
			get { return Size.Empty; }
		}

		public override string GetUsageDataContentType()
		{
			return string.Empty;
		}
	}
}
