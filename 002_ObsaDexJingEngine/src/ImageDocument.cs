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

		public ImageDocument(BitmapSource image)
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
				return null;
			}
		}

		#endregion Public Access Methods / Properties
					
		#region ContentDocumentBase abstract implementations

		#region InitializeContentType implementation

		protected override void InitializeContentType()
		{
		}

		#endregion InitializeContentType implementation

		#region GetFirstFrameImage implementation

		protected override BitmapSource GetFirstFrameImage()
		{
			return null;
		}
		#endregion GetFirstFrameImage implementation

		#endregion

		public override IContentDocument CreateSimilarContentDocument(BitmapSource image)
		{
			return null;
		}

		#region Save implementation
		
		public override void Save(XmlWriter writer)
		{
		}
		#endregion
	}
}
