/*
 * A captured media file kept in the data store, with its preview file, thumbnail, dimensions and
 * size; it saves and loads its metadata as XML.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine {
	public interface IContentDocument {
		string MediaIdInDataStore { get; }
		string MediaFileExtension { get; }
		DateTime DateCreated { get; }
		long MediaFileSizeInBytes { get; }
		string FullPathToMediaFile { get; }
		string FullPathToPreviewFile { get; }
		string BaseDirectoryLocation { get; }
		Size MediaDimensions { get; set; }
		BitmapSource Thumbnail { get; }
		Stream MediaStream { get; }
		bool NeedsPersisting { get; }

		void Save(XmlWriter writer);
		void DeleteContent();
		void LoadFromXml(XPathNavigator nav);
		IContentDocument CreateSimilarContentDocument(BitmapSource image);
	}
}
