/*
 * History item for Flash captures, derived from HistoryItemBase and supplying its protected
 * overrides for loading, required-file checks, offsets, preview, copies and clipboard output.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.XPath;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// History item container for Flash media type
	/// </summary>
	public class SWFHistoryItem : HistoryItemBase
	{
		#region Constructors

		/// <summary>
		/// Default constructor used when loading from xml using Invoker pattern.
		/// </summary>
		public SWFHistoryItem()
		{
		}

		/// <summary>
		/// Used when creating a new history item.
		/// </summary>
		public SWFHistoryItem( BitmapSource thumbnail, string file ) : base( thumbnail, file )
		{
		}

		/// <summary>
		/// A new recording whose document was made without WPF (see VideoDocument).
		/// </summary>
		public SWFHistoryItem( IContentDocument doc ) : base( doc )
		{
		}

		/// <summary>
		/// Used when creating a new item for HistoryItem.NewItemWithDifferentTransferTypeAndDocument follow the conversion.
		/// </summary>
		public SWFHistoryItem( IShareTarget target, string targetButtonName, IContentDocument doc, string title ) : base( target, targetButtonName, doc, title )
		{
		}

		#endregion

		/// <summary>
		/// Offset all relevant model data by a certain amount. Used when generating share collections with
		/// multimplie media types.
		/// </summary>
		/// <param name="doc">IContentDocument needed to get the RequiredData file path.</param>
		protected override void AdjustOffsets( IContentDocument doc )
		{
		}

		/// <summary>
		/// Aplies the offset for a conversion operation
		/// </summary>
		/// <param name="doc">The document that applies to this history item</param>
		protected override void AdjustOffsetsInConversion( IContentDocument doc )
		{
		}

		/// <summary>
		/// Gets the file name extension used on History (.xml)  file that's associated with a media file .
		/// Every HistoryItem type uses this file to persist its values on disk.
		/// Convention: it should be a valid file extension for all desired media types of this container 
		/// example: new string[] { ".swf,*" } for Flash would also support .mp4 & .wmv.
		/// To get all valid extensions for this container use HistoryItem.GetRequiredDataExtensions().
		/// </summary>
		public static string MetadataFileExtension
		{
			get { return ".swf.xml"; }
		}

		/// <summary>
		/// Virtual method that returns its derived class value of static extension property.
		/// </summary>
		protected override string DerivedClassMetadataFileExtension
		{
			get { return MetadataFileExtension; }
		}

		/// <summary>
		/// Used when loading, to load the media dependent stuff from view model
		/// </summary>
		/// <param name="documentNav"></param>
		/// <returns></returns>
		protected override IContentDocument LoadDocument( XPathNavigator documentNav )
		{
			VideoDocument document = new VideoDocument();
			document.LoadFromXml( documentNav );
			return document;
		}

		/// <summary>
		/// used when loading, ensures the media file exists.
		/// </summary>
		protected override void CheckRequiredFiles()
		{
			if ( !_fileApi.File_Exists( _contentDocument.FullPathToMediaFile ) )
			{
				throw new CorruptHistoryItemException( _contentDocument.FullPathToMediaFile );
			}
		}

		public override void Preview(IPreviewWindowImpl previewWindowImpl, bool isNewCapture)
		{
			previewWindowImpl.PreviewSWF(this, isNewCapture);
		}

		/// <summary>
		/// This is used when a new item is created in content map ie... after upload.
		/// This will return a lightweight item with medioa type specific stuff.
		/// </summary>
		/// <returns>HistoryItem with media type specific members</returns>
		protected override HistoryItemBase CreateNewOfMe( IShareTarget target, string targetButtonName, IContentDocument document, string title )
		{
			return new SWFHistoryItem( target, targetButtonName, document, title );
		}

		#region IHistoryItem members

		/// <summary>
		/// Puts the object returned after an upload on the clipboard.
		/// </summary>
		public override void PutReturnedObjectOnClipboard(IClipboardPutter cb)
		{
			_shareTarget.PutVideoReturnObjectOnClipboard(cb, _contentDocument);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Property to detemine the size in pixels of the editor for a history item recording.
		/// </summary>
		public override Size PreviewDimensions { get { return MediaDimensions; } }

		public override string GetUsageDataContentType()
		{
			return "swf";
		}

		#endregion
	}
}
