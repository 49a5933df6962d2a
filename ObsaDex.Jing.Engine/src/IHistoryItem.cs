/*
 * Describes one stored capture in the history: its content document, share target and target
 * button name, title, creation time, server media ID, size, thumbnail and media stream. The item
 * rebuilds itself from XML through LoadFromXml. MatchShareTarget then links it to a button from
 * the target list. Through the same target it shares, deletes remotely, puts its result on the
 * clipboard and fills capture toasts.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;

namespace ObsaDex.Jing.Engine {
	public interface IHistoryItem {

		IContentDocument ContentDocument { get; }
		/// <summary>
		/// ShareTarget and TargetButtonName together tie the item to a button, and
		/// CreateSimilarHistoryItem takes both so the new item can point elsewhere.
		/// </summary>
		IShareTarget ShareTarget { get; }
		string TargetButtonName { get; }

		//the title that will show up in the library for the desktop
		string Title { get; }
		DateTime DateCreated { get; }

		//if on server, this is the media ID
		string MediaIdOnServer { get; set; }

		//the size of the downloaded media
		long MediaFileSizeInBytes { get; }

		BitmapSource Thumbnail { get; }

		Stream MediaStream { get; }
		Size MediaDimensions { get; }
		Size PreviewDimensions { get; }

		void Share();
		void SaveConverted();
		void Save();


		/// <summary>
		/// Constructs the history item based on the xml
		/// </summary>
		void LoadFromXml(XmlReader reader);
		void DeleteFromTarget();
		void DeleteFromDataStore();

		/// <summary>
		/// unpersisted data store each history item needs a target button,
		/// this piece finds the target button the item should be associated with
		/// </summary>
		void MatchShareTarget(ObservableCollection<TargetButtonImpl> targetButtons);
		/// <summary>
		/// The window implementation has a preview method for each concrete item type, image, SWF
		/// or MP4, and each takes the same isNewCapture flag.
		/// </summary>
		void Preview(IPreviewWindowImpl previewWindowImpl, bool isNewCapture);
		void PutReturnedObjectOnClipboard(IClipboardPutter cb);
		void FillInFirstCaptureToast(ICaptureToast toast);
		void FillInCaptureToast(ICaptureToast toast);
		void FillInClipboardErrorToast(ICaptureToast toast);

		/// <summary>
		/// sometimes a history item has raw editing information and can create
		/// a new history item based on editing changes. this is how we
		/// split a history item into two.
		/// </summary>
		IHistoryItem CreateSimilarHistoryItem(BitmapSource thumbnail, IShareTarget target, string targetButtonName, string title);
		/// <summary>
		/// Gives the content-type label for usage data, beside the target and share-type labels
		/// from IShareTarget and IShareCredentials.
		/// </summary>
		string GetUsageDataContentType();
	}
}
