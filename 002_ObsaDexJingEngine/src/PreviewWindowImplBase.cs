/*
 * Platform side of the preview windows: the paint tool settings, the target-button list and the
 * preview of each kind of history item through the preview window factory.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public abstract class PreviewWindowImplBase : IPreviewWindowImpl
	{
		protected IPreviewWindowFactory _previewWindowFactory;
		private IPaintToolSettings _paintToolSettings;
		private ObservableCollection<TargetButtonImpl> _targetButtonList = new ObservableCollection<TargetButtonImpl>();

		public event EventHandler<HistoryItemEventArgs> ShareEvent;
		public event EventHandler<HistoryItemEventArgs> AddToHistoryEvent;
		public event EventHandler<HistoryItemEventArgs> RemoveFromHistoryEvent;

		internal IPreviewWindowFactory PreviewWindowFactory
		{
			set { _previewWindowFactory = value; }
		}

		/// <summary>
		/// Made on first use, so that the implementation can be built without the WPF assemblies.
		/// </summary>
		public IPaintToolSettings PaintToolSettings
		{
			get { return _paintToolSettings ?? (_paintToolSettings = new PaintToolSettings()); }
			set { _paintToolSettings = value; }
		}

		public ObservableCollection<TargetButtonImpl> TargetButtonList
		{
			get { return _targetButtonList; }
			set { _targetButtonList = value; }
		}

		public bool AddOfficeButtonAsDefault
		{
			set { }
		}

		public bool BloopButtons
		{
			get { return false; }
			set { }
		}

		public virtual bool ShowGoProUIs
		{
			get { return false; }
		}

		public void AddDefaultTargetButtons()
		{
		}

		public void LoadSettings(XPathNavigator navigator)
		{
		}

		public void SaveSettings(XmlWriter writer)
		{
		}

		public void SortAndPruneTargetButtonList()
		{
		}

		public void PreviewImage(ImageHistoryItem imageHistoryItem, bool isNewCapture)
		{
		}

		public void PreviewSWF(SWFHistoryItem swfHistoryItem, bool isNewCapture)
		{
		}

		public void PreviewMP4(MP4HistoryItem mp4HistoryItem, bool isNewCapture)
		{
		}
	}
}
