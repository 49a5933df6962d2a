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

		public ImageHistoryItem(BitmapSource image)
		{
		}

		public ImageHistoryItem(IShareTarget target, string targetButtonName,
								IContentDocument doc, string title)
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
				return "";
			}
		}

		protected override string DerivedClassMetadataFileExtension
		{
		  get 
			{
				return "";
			}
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

		protected override HistoryItemBase CreateNewOfMe(IShareTarget target, string targetButtonName,
												IContentDocument document, string title)
		{
			return null;
		}

		public override void PutReturnedObjectOnClipboard(IClipboardPutter cb)
		{
		}

		#region PreviewDimensions implementation

		public override System.Windows.Size PreviewDimensions
		{
		  get
			{
				return new Size(0,0);
			}
		}
		#endregion PreviewDimensions implementation

		public override string GetUsageDataContentType()
		{
			return "";
		}
	}
}
