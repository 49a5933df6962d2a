/*
 * What a preview window does when it closes: it keeps the capture in the data store, under the
 * title typed and with the annotated image, bound to the target button clicked, and then asks for
 * that capture to be shared.
 */
using System;
using System.Windows.Media.Imaging;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public class PreviewWindowHelper
	{
		public event EventHandler<HistoryItemEventArgs> ShareEvent;
		public event EventHandler<HistoryItemEventArgs> AddToHistoryEvent;

		public TargetButtonImpl TargetButtonSelected { get; set; }
		public bool IsNewCapture { get; set; }
		public bool WasCancelled { get; set; }
		public string Title { get; set; }
		public bool ImageHasBeenChanged { get; set; }
		public BitmapSource CurrentImage { get; set; }

		private IHistoryItem _copy;

		private bool WillShare
		{
			get { return !WasCancelled && TargetButtonSelected != null && !(TargetButtonSelected is EmptyTargetButtonImpl); }
		}

		/// <summary>
		/// Replaces the item by a copy when its title, image or target changes, saves it, and adds a
		/// new capture or the copy to the history. The item replaced is dropped from the data store
		/// when it was a capture not kept yet, or a copy this window made before (a share cancelled
		/// at its login).
		/// </summary>
		public void SaveToDataStore(ref IHistoryItem item)
		{
			string title = string.IsNullOrEmpty(Title) ? item.Title : Title;
			if (ImageHasBeenChanged || WillShare || title != item.Title)
			{
				IShareTarget target = WillShare ? TargetButtonSelected.ShareTarget : item.ShareTarget;
				string buttonName = WillShare ? TargetButtonSelected.ButtonName : item.TargetButtonName;
				BitmapSource image = ImageHasBeenChanged && CurrentImage != null ? CurrentImage : null;
				IHistoryItem copy = item.CreateSimilarHistoryItem(image, target, buttonName, title);
				if (IsNewCapture || item == _copy)
				{
					item.DeleteFromDataStore();
				}
				item = _copy = copy;
			}
			item.Save();
			if ((IsNewCapture || item == _copy) && AddToHistoryEvent != null)
			{
				AddToHistoryEvent(this, new HistoryItemEventArgs(item));
				IsNewCapture = false;
			}
		}

		/// <summary>
		/// Shares the item to the target button clicked; throws ShareCanceledException when the
		/// share was refused before it started (for example a login the user cancelled). The window
		/// then takes the item out of the history, so the next save adds it again.
		/// </summary>
		public void ShareDocument(IHistoryItem item)
		{
			if (!WillShare || ShareEvent == null)
			{
				return;
			}
			HistoryItemEventArgs args = new HistoryItemEventArgs(item);
			ShareEvent(this, args);
			TargetButtonSelected = null;
			if (args.Canceled)
			{
				IsNewCapture = true;
				throw new ShareCanceledException();
			}
		}
	}
}
