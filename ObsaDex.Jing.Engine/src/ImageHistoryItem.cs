/*
 * Ties an image capture's ImageDocument into the history. Its metadata file ends in .image.xml,
 * which is how HistoryItemBase.LoadItem picks this class and where Save writes. Loading builds an
 * ImageDocument from the ContentDocument element, after which CheckRequiredFiles demands that the
 * media file exists. Preview, clipboard and copy calls go to the preview window, the share
 * target's image variant or a new item of this class. Image coordinates need no adjusting, so both
 * offset hooks are empty.
 */
using System.Windows.Media.Imaging;
using System.Windows;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	// This class is serialized to the body of an IHistoryItem
	public class ImageHistoryItem : HistoryItemBase
	{
		#region Constructor

		public ImageHistoryItem()
		{
		}

		public ImageHistoryItem(BitmapSource image) : base(new ImageDocument(image))
		{
		}

		public ImageHistoryItem(IShareTarget target, string targetButtonName,
								IContentDocument doc, string title) : base(target, targetButtonName, doc, title)
		{
		}

		#endregion Constructor

		protected override void AdjustOffsets(IContentDocument doc)
		{
		}

		protected override void AdjustOffsetsInConversion(IContentDocument doc)
		{
		}

		public static string MetadataFileExtension
		{
		  get 
			{
				return ".image.xml";
			}
		}

		protected override string DerivedClassMetadataFileExtension
		{
		  get 
			{
				return MetadataFileExtension;
			}
		}

		protected override IContentDocument LoadDocument(XPathNavigator documentNav)
		{
			ImageDocument document = new ImageDocument();
			document.LoadFromXml(documentNav);
			return document;
		}

		protected override void CheckRequiredFiles()
		{
			// A missing media file makes the item corrupt, and HistoryImplBase.LoadHistoryItems
			// then deletes the item's files.
			if (!_fileApi.File_Exists(_contentDocument.FullPathToMediaFile))
			{
				throw new CorruptHistoryItemException(_contentDocument.FullPathToMediaFile);
			}
		}

		public override void Preview(IPreviewWindowImpl previewWindowImpl, bool isNewCapture)
		{
			previewWindowImpl.PreviewImage(this, isNewCapture);
		}

		protected override HistoryItemBase CreateNewOfMe(IShareTarget target, string targetButtonName,
												IContentDocument document, string title)
		{
			return new ImageHistoryItem(target, targetButtonName, document, title);
		}

		public override void PutReturnedObjectOnClipboard(IClipboardPutter cb)
		{
			_shareTarget.PutImageReturnObjectOnClipboard(cb, _contentDocument);
		}

		#region PreviewDimensions implementation

		public override System.Windows.Size PreviewDimensions
		{
		  get
			{
				// The preview uses the image's own pixel size.
				return MediaDimensions;
			}
		}
		#endregion PreviewDimensions implementation

		public override string GetUsageDataContentType()
		{
			return "image";
		}
	}
}
