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
		protected abstract IContentDocument LoadDocument(XPathNavigator documentNav);
		protected abstract HistoryItemBase CreateNewOfMe(IShareTarget target, string targetButtonName, IContentDocument document, string title);
		public abstract string GetUsageDataContentType();

		#region Constructors

		///<summary>
		///Default Constructor, used for serialization.
		///</summary>
		public HistoryItemBase()
		{
		}

		public HistoryItemBase(IContentDocument doc) : this(null, null, doc, null)
		{
		}

		public HistoryItemBase(IShareTarget target, string targetButtonName,
								IContentDocument doc, string title)
		{
			_shareTarget = target;
			_targetButtonName = targetButtonName;
			_contentDocument = doc;
			_title = title;
			_dateCreated = DateTime.Now;
		}

		/// <summary>
		/// A new video capture: the recorded file and the thumbnail of its first frame.
		/// </summary>
		protected HistoryItemBase(BitmapSource thumbnail, string file)
			: this(new VideoDocument(file, thumbnail.PixelWidth, thumbnail.PixelHeight))
		{
			((VideoDocument)_contentDocument).SetFirstFrame(thumbnail);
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
				return _dataStoreDirectory;
			}
			set
			{
				_dataStoreDirectory = value;
			}
		}

		/// <summary>
		/// Loads the item a metadata file holds; the file's extension names the item's class.
		/// A broken or unknown file, or a missing media file, throws CorruptHistoryItemException.
		/// </summary>
		public static IHistoryItem LoadItem(string fullPathToFile)
		{
			HistoryItemBase item;
			if (fullPathToFile.EndsWith(ImageHistoryItem.MetadataFileExtension))
			{
				item = new ImageHistoryItem();
			}
			else if (fullPathToFile.EndsWith(SWFHistoryItem.MetadataFileExtension))
			{
				item = new SWFHistoryItem();
			}
			else if (fullPathToFile.EndsWith(MP4HistoryItem.MetadataFileExtension))
			{
				item = new MP4HistoryItem();
			}
			else
			{
				throw new CorruptHistoryItemException(fullPathToFile);
			}
			try
			{
				using (Stream stream = _fileApi.File_Read(fullPathToFile))
				using (XmlReader reader = XmlReader.Create(stream))
				{
					item.LoadFromXml(reader);
				}
			}
			catch (Exception e) when (e is XmlException || e is FormatException || e is BadCipherException || e is SettingsCorruptException)
			{
				throw new CorruptHistoryItemException(fullPathToFile, e);
			}
			item.CheckRequiredFiles();
			return item;
		}

		public IContentDocument ContentDocument
		{
		  get 
			{
				return _contentDocument;
			}
		}

		public IShareTarget ShareTarget
		{
		  get 
			{
				return _shareTarget;
			}
		}

		public string TargetButtonName
		{
		  get 
			{
				return _targetButtonName;
			}
		}

		public string Title
		{
		  get 
			{
				return _title;
			}
		}

		public DateTime DateCreated
		{
		  get 
			{
				return _dateCreated;
			}
		}

		/// <summary>
		/// The id a share target gave the media; empty while the item is not shared.
		/// </summary>
		public string MediaIdOnServer
		{
		  get 
			{
				return _mediaIdOnServer;
			}
			set
			{
				_mediaIdOnServer = value;
			}
		}

		protected string FullPathToMetaDataFile
		{
		  get 
			{
				return Path.Combine(_contentDocument.BaseDirectoryLocation, _contentDocument.MediaIdInDataStore + DerivedClassMetadataFileExtension);
			}
		}

		/// <summary>
		/// Gets file size in bytes of the captured file (e.g. png, jpeg, gif, mp4, etc).
		/// </summary>
		public long MediaFileSizeInBytes
		{
		  get
			{
				return _contentDocument.MediaFileSizeInBytes;
			}
		}

		public BitmapSource Thumbnail
		{
		  get 
			{
				return _contentDocument.Thumbnail;
			}
		}

		public Stream MediaStream
		{
		  get
			{
				return _contentDocument.MediaStream;
			}
		}

		/// <summary>
		/// Gets the pixel dimensions of the captured image.
		/// </summary>
		public Size MediaDimensions
		{
		  get
			{
				return _contentDocument.MediaDimensions;
			}
		}
		#endregion

		#region Public functions
		public void Share()
		{
			_shareTarget.UploadItem(this);
		}

		/// <summary>
		/// Deletes the shared media from the target; an item never shared has nothing there.
		/// </summary>
		public void DeleteFromTarget()
		{
			if (_shareTarget != null && !string.IsNullOrEmpty(_mediaIdOnServer))
			{
				_shareTarget.DeleteItem(_mediaIdOnServer);
			}
		}

		public void DeleteFromDataStore()
		{
			_contentDocument.DeleteContent();
			if (_fileApi.File_Exists(FullPathToMetaDataFile))
			{
				_fileApi.File_Delete(FullPathToMetaDataFile);
			}
		}

		public void FillInFirstCaptureToast(ICaptureToast toast)
		{
			_shareTarget.FillInFirstCaptureToast(toast);
		}

		public void FillInCaptureToast(ICaptureToast toast)
		{
			_shareTarget.FillInCaptureToast(toast);
		}

		public void FillInClipboardErrorToast(ICaptureToast toast)
		{
			_shareTarget.FillInClipboardErrorToast(toast);
		}

		/// <summary>
		/// Reads the element WriteXml writes.
		/// </summary>
		public void LoadFromXml(XmlReader reader)
		{
			XPathNavigator nav = new XPathDocument(reader).CreateNavigator().SelectSingleNode("HistoryItem");
			XPathNavigator documentNav = nav == null ? null : nav.SelectSingleNode("ContentDocument");
			if (documentNav == null)
			{
				throw new CorruptHistoryItemException("No content document");
			}
			_title = nav.GetAttribute("Title", string.Empty);
			_dateCreated = XmlConvert.ToDateTime(nav.GetAttribute("DateCreated", string.Empty), XmlDateTimeSerializationMode.RoundtripKind);
			_targetButtonName = nav.GetAttribute("TargetButtonName", string.Empty);
			_mediaIdOnServer = nav.GetAttribute("MediaIdOnServer", string.Empty);
			_contentDocument = LoadDocument(documentNav);
			XPathNavigator targetNav = nav.SelectSingleNode("ShareTarget");
			if (targetNav != null)
			{
				_shareTarget = ShareTargetBase.LoadTarget(targetNav);
			}
		}

		/// <summary>
		/// Writes the item in the current format.
		/// </summary>
		public void SaveConverted()
		{
			Save();
		}

		/// <summary>
		/// Writes the item's metadata file (and the document's files) into the data store.
		/// </summary>
		public void Save()
		{
			using (Stream stream = _fileApi.File_Create(FullPathToMetaDataFile))
			using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
			{
				WriteXml(writer);
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("HistoryItem");
			writer.WriteAttributeString("Version", s_currentVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("Title", _title);
			writer.WriteAttributeString("DateCreated", XmlConvert.ToString(_dateCreated, XmlDateTimeSerializationMode.RoundtripKind));
			writer.WriteAttributeString("TargetButtonName", _targetButtonName);
			writer.WriteAttributeString("MediaIdOnServer", _mediaIdOnServer);
			_contentDocument.Save(writer);
			if (_shareTarget != null)
			{
				_shareTarget.Save(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A new item for another title, target or image; a null image keeps the same media (copied).
		/// </summary>
		public IHistoryItem CreateSimilarHistoryItem(BitmapSource thumbnail, IShareTarget target, string targetButtonName, string title)
		{
			return CreateNewOfMe(target, targetButtonName, _contentDocument.CreateSimilarContentDocument(thumbnail), title);
		}

		/// <summary>
		/// Binds the item to the button of its name: the item takes that button's target unless it
		/// loaded its own (which keeps what its share returned).
		/// </summary>
		public void MatchShareTarget(ObservableCollection<TargetButtonImpl> targetButtons)
		{
			foreach (TargetButtonImpl button in targetButtons)
			{
				if (button.ButtonName == _targetButtonName)
				{
					_shareTarget = _shareTarget ?? button.ShareTarget;
					return;
				}
			}
		}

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
