/*
 * Platform side of the preview window. It holds paint tool settings and the target-button list and
 * loads and saves its settings as XML. It shows image, SWF or MP4 items, with a flag for whether
 * the item is a new capture. It declares the same share and history events as IPreviewWindow, plus
 * switches for default and go-pro buttons.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine {
	public interface IPreviewWindowImpl {
		event EventHandler<HistoryItemEventArgs> ShareEvent;
		event EventHandler<HistoryItemEventArgs> AddToHistoryEvent;
		event EventHandler<HistoryItemEventArgs> RemoveFromHistoryEvent;
		IPaintToolSettings PaintToolSettings { get; set; }
		ObservableCollection<TargetButtonImpl> TargetButtonList { get; set; }
		bool AddOfficeButtonAsDefault { set; }
		bool BloopButtons { get; set; }
		bool ShowGoProUIs { get; }

		void AddDefaultTargetButtons();
		void LoadSettings(XPathNavigator navigator);
		void SaveSettings(XmlWriter writer);
		void SortAndPruneTargetButtonList();
		void PreviewImage(ImageHistoryItem imageHistoryItem, bool isNewCapture);
		void PreviewSWF(SWFHistoryItem swfHistoryItem, bool isNewCapture);
		void PreviewMP4(MP4HistoryItem mp4HistoryItem, bool isNewCapture);
	}
}
