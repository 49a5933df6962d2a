/*
 * Platform side of the preview windows: the paint tool settings, the target-button list (with the
 * default buttons) and the preview of each kind of history item through the preview window
 * factory. Its settings are a PreviewWindow element holding BloopButtons and, once the paint tools
 * were used or loaded, their PaintToolSettings element.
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
		private bool _addOfficeButtonAsDefault;
		private bool _bloopButtons;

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

		/// <summary>
		/// Set when the program was started to add the Office button (/office).
		/// </summary>
		public bool AddOfficeButtonAsDefault
		{
			set { _addOfficeButtonAsDefault = value; }
		}

		/// <summary>
		/// Set when buttons were added to the user's list; the next preview shows them growing and
		/// clears it.
		/// </summary>
		public bool BloopButtons
		{
			get { return _bloopButtons; }
			set { _bloopButtons = value; }
		}

		public virtual bool ShowGoProUIs
		{
			get { return false; }
		}

		/// <summary>
		/// The buttons a new user starts with: Screencast, Save and Copy, and Office when
		/// AddOfficeButtonAsDefault is set.
		/// </summary>
		public void AddDefaultTargetButtons()
		{
			ScreencastTarget screencast = new ScreencastTarget();
			((ScreencastCredentials)screencast.Credentials).SynchWithMasterCredentials();
			AddButton(screencast);
			AddButton(new SaveTarget());
			AddButton(new CopyTarget());
			if (_addOfficeButtonAsDefault)
			{
				AddButton(new OfficeTarget());
			}
		}

		private void AddButton(IShareTarget target)
		{
			_targetButtonList.Add(new TargetButtonImpl(target.GetDefaultButtonName(), target.GetDefaultIconKey(), target));
		}

		public void LoadSettings(XPathNavigator navigator)
		{
			string bloop = navigator.GetAttribute("BloopButtons", string.Empty);
			_bloopButtons = bloop.Length > 0 && XmlConvert.ToBoolean(bloop);
			XPathNavigator paintToolSettings = navigator.SelectSingleNode("PaintToolSettings");
			if (paintToolSettings != null)
			{
				PaintToolSettings.LoadSettings(paintToolSettings);
			}
		}

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("PreviewWindow");
			writer.WriteAttributeString("BloopButtons", XmlConvert.ToString(_bloopButtons));
			if (_paintToolSettings != null)
			{
				_paintToolSettings.SaveSettings(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// For a saved list: adds the Office button when AddOfficeButtonAsDefault is set and the list
		/// has none (BloopButtons then shows it). The user's order is kept.
		/// </summary>
		public void SortAndPruneTargetButtonList()
		{
			if (_addOfficeButtonAsDefault && !HasOfficeButton())
			{
				AddButton(new OfficeTarget());
				_bloopButtons = true;
			}
		}

		private bool HasOfficeButton()
		{
			foreach (TargetButtonImpl button in _targetButtonList)
			{
				if (button.ShareTarget is OfficeTarget)
				{
					return true;
				}
			}
			return false;
		}

		public void PreviewImage(ImageHistoryItem imageHistoryItem, bool isNewCapture)
		{
			ShowPreview(_previewWindowFactory.CreateImagePreview(this, imageHistoryItem), isNewCapture);
		}

		public void PreviewSWF(SWFHistoryItem swfHistoryItem, bool isNewCapture)
		{
			ShowPreview(_previewWindowFactory.CreateSWFPreview(this, swfHistoryItem), isNewCapture);
		}

		public void PreviewMP4(MP4HistoryItem mp4HistoryItem, bool isNewCapture)
		{
			ShowPreview(_previewWindowFactory.CreateMP4Preview(this, mp4HistoryItem), isNewCapture);
		}

		/// <summary>
		/// Shows the window, its share and history events passed on as this implementation's own.
		/// </summary>
		private void ShowPreview(IPreviewWindow window, bool isNewCapture)
		{
			window.IsNewCapture = isNewCapture;
			window.ShareEvent += OnWindowShare;
			window.AddToHistoryEvent += OnWindowAddToHistory;
			window.RemoveFromHistoryEvent += OnWindowRemoveFromHistory;
			window.ShowPreview();
		}

		private void OnWindowShare(object sender, HistoryItemEventArgs args)
		{
			if (ShareEvent != null)
			{
				ShareEvent(sender, args);
			}
		}

		private void OnWindowAddToHistory(object sender, HistoryItemEventArgs args)
		{
			if (AddToHistoryEvent != null)
			{
				AddToHistoryEvent(sender, args);
			}
		}

		private void OnWindowRemoveFromHistory(object sender, HistoryItemEventArgs args)
		{
			if (RemoveFromHistoryEvent != null)
			{
				RemoveFromHistoryEvent(sender, args);
			}
		}
	}
}
