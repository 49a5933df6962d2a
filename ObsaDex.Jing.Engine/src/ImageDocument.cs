using System.Xml;
using System.Windows.Ink;
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Enables the storage and retrieval of Images captured by the user. 
	/// </summary>
	public class ImageDocument : ContentDocumentBase, IImageDocument
	{
		#region Constructors
		public ImageDocument()
		{
		}

		public ImageDocument(BitmapSource image) : base(image)
		{
		}
		#endregion

		#region Public Access Methods / Properties

		/// <summary>
		/// Gets the first frame of the image, regardless of the type of image source.
		/// </summary>
		/// <value>The image.</value>
		public BitmapSource Image
		{
		  get 
			{
				if (_imageBitmap == null)
				{
					_imageBitmap = DecodeBitmap(_fullPathToMediaFile);
				}
				return _imageBitmap;
			}
		}

		#endregion Public Access Methods / Properties
					
		#region ContentDocumentBase abstract implementations

		#region InitializeContentType implementation

		protected override void InitializeContentType()
		{
			_mediaFileExtension = ".png";
		}

		#endregion InitializeContentType implementation

		#region GetFirstFrameImage implementation

		/// <summary>
		/// Read for the thumbnail without being kept, so a long history does not hold every full image.
		/// </summary>
		protected override BitmapSource GetFirstFrameImage()
		{
			return _imageBitmap ?? DecodeBitmap(_fullPathToMediaFile);
		}
		#endregion GetFirstFrameImage implementation

		#endregion

		/// <summary>
		/// A new document for a changed image; with no image, a copy of this one's.
		/// </summary>
		public override IContentDocument CreateSimilarContentDocument(BitmapSource image)
		{
			if (image != null || NeedsPersisting)
			{
				return new ImageDocument(image ?? _imageBitmap);
			}
			ImageDocument copy = new ImageDocument();
			copy.CopyMediaOf(this);
			return copy;
		}

		#region Save implementation
		
		/// <summary>
		/// Writes the image as a PNG file when it is not yet written, then the document's element.
		/// </summary>
		public override void Save(XmlWriter writer)
		{
			if (NeedsPersisting)
			{
				SaveAsPng(_imageBitmap, _fullPathToMediaFile);
			}
			base.Save(writer);
		}
		#endregion
	}
}
