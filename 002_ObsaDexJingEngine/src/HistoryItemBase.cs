using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.XPath;
using System.Collections.ObjectModel;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// This class should not be used on its own.  Only derived classes (such as 
	/// @see ImageHistoryItem ) should be used.  This class is meant to provide a base set of
	/// valuable stuff when interacting with the history of your screen-captures.
	/// </summary>
	public abstract class HistoryItemBase : IHistoryItem
	{
		protected const uint s_currentVersion = 1;

		protected static IFileApi _fileApi;

		private static string _dataStoreDirectory;

		protected IContentDocument _contentDocument;
		protected IShareTarget _shareTarget;
		protected string _targetButtonName;
		private string _title;
		protected bool _needsConverting;
		protected DateTime _dateCreated;
		private string _mediaIdOnServer;
		private static SaveTarget _saveTargetFrom_1_6_FileTarget;

		/// <summary>
		/// Derived classes need to adjust the anchor for their content document.
		/// </summary>
		protected abstract void AdjustOffsets(IContentDocument doc);

		/// <summary>
		/// Derived class is loading 1.6-format data.
		/// Derived class needs to treat the Boxes in *relative* coordinates (i.e.
		/// remove the image margin.
		/// </summary>
		protected abstract void AdjustOffsetsInConversion(IContentDocument doc);

		protected abstract void CheckRequiredFiles();
		protected abstract string DerivedClassMetadataFileExtension { get; }
		public abstract System.Windows.Size PreviewDimensions { get; }
		public abstract void Preview(IPreviewWindowImpl previewWindowImpl, bool isNewCapture);
		public abstract void PutReturnedObjectOnClipboard(IClipboardPutter cb);
		protected abstract IContentDocument LoadDocument(XPathNavigator tempNav);
		protected abstract HistoryItemBase CreateNewOfMe(IShareTarget target, string targetButtonName, IContentDocument document, string title);
		public abstract string GetUsageDataContentType();

		#region Constructors

		///<summary>
		///Default Constructor, used for serialization.
		///</summary>
		public HistoryItemBase()
		{
		}

		public HistoryItemBase(IContentDocument doc)
		{
		}

		public HistoryItemBase(IShareTarget target, string targetButtonName,
								IContentDocument doc, string title)
		{
		}

		/// <summary>
		/// A new video capture: the recorded file and the thumbnail of its first frame.
		/// </summary>
		protected HistoryItemBase(BitmapSource thumbnail, string file)
		{
		}

		static HistoryItemBase()
		{
			_fileApi = new FileApi();
			_dataStoreDirectory = JingDefines.DataStoreDirectory;
		}

		#endregion Constructors

		#region Properties
		public static string DataStoreDirectory
		{
		  get
			{
				return "";
			}
			set
			{
			}
		}

		public static IHistoryItem LoadItem(string fullPathToFile)
		{
			return null;
		}

		public IContentDocument ContentDocument
		{
		  get 
			{
				return null;
			}
		}

		public IShareTarget ShareTarget
		{
		  get 
			{
				return null;
			}
		}

		public string TargetButtonName
		{
		  get 
			{
				return "";
			}
		}

		public string Title
		{
		  get 
			{
				return "";
			}
		}

		public DateTime DateCreated
		{
		  get 
			{
				return DateTime.MinValue;
			}
		}

		public string MediaIdOnServer
		{
		  get 
			{
				return "";
			}
			set
			{
			}
		}

		protected string FullPathToMetaDataFile
		{
		  get 
			{
				return "";
			}
		}

		/// <summary>
		/// Gets file size in bytes of the captured file (e.g. png, jpeg, gif, mp4, etc).
		/// </summary>
		public long MediaFileSizeInBytes
		{
		  get
			{
				return 0;
			}
		}

		public BitmapSource Thumbnail
		{
		  get 
			{
				return null;
			}
		}

		public Stream MediaStream
		{
		  get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the pixel dimensions of the captured image.
		/// </summary>
		public Size MediaDimensions
		{
		  get
			{
				return new Size(0,0);
			}
		}
		#endregion

		#region Public functions
		public void Share()
		{
		}

		public void DeleteFromTarget()
		{

		}

		public void DeleteFromDataStore()
		{

		}

		public void FillInFirstCaptureToast(ICaptureToast toast)
		{
		}

		public void FillInCaptureToast(ICaptureToast toast)
		{
		}

		public void FillInClipboardErrorToast(ICaptureToast toast)
		{
		}

		public void LoadFromXml(XmlReader reader)
		{
		}

		public void SaveConverted()
		{
		}

		public void Save()
		{
		}

		public void WriteXml(XmlWriter writer)
		{

		}

		public IHistoryItem CreateSimilarHistoryItem(BitmapSource thumbnail, IShareTarget target, string targetButtonName, string title)
		{
			return null;
		}

		public void MatchShareTarget(ObservableCollection<TargetButtonImpl> targetButtons) { }

		#endregion Public functions

		private static SaveTarget GetSaveTargetConvertedFrom_1_6_FileTarget()
		{
			return null;
		}

		private void UpdateMediaIdOnServerForAny_1_6_FileTargets()
		{
		}
	}
}
