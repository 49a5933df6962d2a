/*
 * The hub behind Program: it holds the settings, the target buttons, the communication manager and
 * the implementations of the preview, preferences, history and launcher windows that the current
 * factory (Free or Pro) makes, loads and saves the settings file, and passes share and delete
 * requests on to Program.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public class ProgramImpl
	{
		/// <summary>
		/// The highest settings format version that Load accepts and the one that Save writes. A
		/// file whose Version attribute is larger is refused, while a file without the attribute
		/// reads as 0 and is accepted.
		/// </summary>
		private const uint _currentVersion = 1;

		private readonly IPreviewWindowFactory _previewWindowFactory;
		private readonly IUserWarningDlgs _userWarningDlgs;
		private readonly CommunicationManager _commMgr = new CommunicationManager();
		/// <summary>
		/// The communication manager fills this one collection, the preview and preferences
		/// implementations are handed the same instance, and history loading reads it, so it must
		/// be changed in place rather than replaced.
		/// </summary>
		private readonly ObservableCollection<TargetButtonImpl> _targetButtons = new ObservableCollection<TargetButtonImpl>();
		private readonly LauncherSettings _launcherSettings = new LauncherSettings();
		private readonly VideoRecorderSettings _videoRecorderSettings = new VideoRecorderSettings();
		private readonly WebCamImpl _webCamImpl = new WebCamImpl(new DSWebCamWrapper());

		private IPreviewWindowImpl _previewWindowImpl;
		private IPreferencesImpl _preferencesImpl;
		private IHistoryImpl _historyImpl;
		private ILauncherImpl _launcherImpl;
		private bool _addOfficeButtonAsDefault;

		public event EventHandler<HistoryItemEventArgs> ShareEvent;
		public event EventHandler<DeleteItemEventArgs> DeleteEvent;

		public ProgramImpl(IPreviewWindowFactory previewWindowFactory, IUserWarningDlgs userWarningDlgs)
		{
			_previewWindowFactory = previewWindowFactory;
			_userWarningDlgs = userWarningDlgs;
			// Running the setter here creates every implementation before anything else runs,
			// because Load, Save and AddOfficeButtonAsDefault use _previewWindowImpl and
			// _historyImpl without a null check.
			ImplFactory = new FreeVersionImplFactory();
			// The buttons are first loaded with no node, before any file is read; Load may call
			// LoadSettings again with the stored CommunicationManager element.
			_commMgr.LoadSettings(null, _targetButtons);
		}

		public static string SettingsFile
		{
			get { return Path.Combine(JingDefines.SettingsDirectory, "Settings.xml"); }
		}

		/// <summary>
		/// Makes the window implementations of a version; the settings, the target buttons and the
		/// history already loaded are handed to the new ones.
		/// </summary>
		public IImplFactory ImplFactory
		{
			set
			{
				_launcherImpl = value.CreateLauncherImpl();
				_launcherImpl.Settings = _launcherSettings;

				// The old implementations stay joined: a window opened before the switch still holds its own.
				IPaintToolSettings paintToolSettings = null;
				bool bloopButtons = false;
				// On the first set, from the constructor, there is no previous preview, so the new
				// one keeps its own paint tool settings and gets BloopButtons false.
				if (_previewWindowImpl != null)
				{
					paintToolSettings = _previewWindowImpl.PaintToolSettings;
					bloopButtons = _previewWindowImpl.BloopButtons;
				}
				_previewWindowImpl = value.CreatePreviewImpl(_previewWindowFactory);
				_previewWindowImpl.TargetButtonList = _targetButtons;
				if (paintToolSettings != null)
				{
					_previewWindowImpl.PaintToolSettings = paintToolSettings;
				}
				// The stored flag is applied again because each new preview implementation starts
				// without it; that is why the AddOfficeButtonAsDefault setter also keeps a copy in
				// the field.
				_previewWindowImpl.AddOfficeButtonAsDefault = _addOfficeButtonAsDefault;
				_previewWindowImpl.BloopButtons = bloopButtons;
				_previewWindowImpl.ShareEvent += OnShare;
				_previewWindowImpl.AddToHistoryEvent += OnAddToHistory;
				_previewWindowImpl.RemoveFromHistoryEvent += OnRemoveFromHistory;

				_preferencesImpl = value.CreatePreferencesImpl(_launcherSettings, _videoRecorderSettings, _targetButtons);

				ObservableCollection<IHistoryItem> historyItems = null;
				if (_historyImpl != null)
				{
					historyItems = _historyImpl.HistoryItems;
				}
				_historyImpl = value.CreateHistoryImpl();
				// On the first set no history exists yet, so null is passed here.
				_historyImpl.HistoryItems = historyItems;
				_historyImpl.ShareEvent += OnShare;
				_historyImpl.DeleteEvent += OnDelete;
			}
		}

		public bool AddOfficeButtonAsDefault
		{
			set
			{
				_addOfficeButtonAsDefault = value;
				_previewWindowImpl.AddOfficeButtonAsDefault = value;
			}
		}

		public bool? AllowUsageTracking { get; set; }
		/// <summary>
		/// Read from the file by LoadFrom, raised by one on each Load and written back by Save.
		/// </summary>
		public uint StartupCount { get; private set; }
		public bool HasSeenBackToFreeMessage { get; set; }
		public bool HasSeenWentProMessage { get; set; }
		public bool HasSeenWebCamMessage { get; set; }

		public CommunicationManager CommMgr
		{
			get { return _commMgr; }
		}

		public IHistoryImpl HistoryImpl
		{
			get { return _historyImpl; }
		}

		public ILauncherImpl LauncherImpl
		{
			get { return _launcherImpl; }
		}

		public IPreferencesImpl PreferencesImpl
		{
			get { return _preferencesImpl; }
		}

		public IPreviewWindowImpl PreviewWindowImpl
		{
			get { return _previewWindowImpl; }
		}

		public VideoRecorderSettings VideoRecorderSettings
		{
			get { return _videoRecorderSettings; }
		}

		public WebCamImpl WebCamImpl
		{
			get { return _webCamImpl; }
		}

		/// <summary>
		/// Reads the settings file and the history, and counts this start. A file of a newer version
		/// is refused (FutureVersionException, after telling the user); a broken one is reported and
		/// the defaults are kept.
		/// </summary>
		public void Load()
		{
			try
			{
				// With no file the defaults stay, and execution still reaches the target-button
				// and history steps below.
				if (File.Exists(SettingsFile))
				{
					XPathNavigator root = new XPathDocument(SettingsFile).CreateNavigator().SelectSingleNode("JingSettings");
					if (root == null)
					{
						throw new SettingsCorruptException("The settings file has no JingSettings element.");
					}
					// For example, Version="2" is larger than 1 and throws, before LoadFrom reads
					// anything.
					if (ReadUInt(root, "Version") > _currentVersion)
					{
						throw new FutureVersionException("The settings were saved by a newer version.");
					}
					LoadFrom(root);
				}
			}
			catch (FutureVersionException)
			{
				_userWarningDlgs.ShowNeedToGetLatestVersion();
				// The exception is rethrown after the warning, so the target-button setup,
				// StartupCount and history loading below are skipped.
				throw;
			}
			catch (Exception ex) when (ex is SettingsCorruptException || ex is BadCipherException || ex is XmlException || ex is FormatException)
			{
				// LoadFrom may have added some buttons before it failed, so they are dropped; the
				// empty collection then gets the default buttons below.
				_targetButtons.Clear();
				_userWarningDlgs.ShowSettingsCorrupt(ex);
			}
			catch (Exception ex)
			{
				// Any other failure is only reported, and whatever was loaded before it is kept.
				_userWarningDlgs.ShowUnknownSettingsProblem(ex);
			}

			if (_targetButtons.Count == 0)
			{
				_previewWindowImpl.AddDefaultTargetButtons();
			}
			else
			{
				_previewWindowImpl.SortAndPruneTargetButtonList();
			}
			// The count is raised after loading, so a stored value of 5 becomes 6 for this run.
			StartupCount++;
			_historyImpl.LoadHistoryItems(_targetButtons);
		}

		private void LoadFrom(XPathNavigator root)
		{
			XPathNavigator program = root.SelectSingleNode("Program");
			if (program != null)
			{
				StartupCount = ReadUInt(program, "StartupCount");
				string allow = program.GetAttribute("AllowUsageTracking", string.Empty);
				// An absent or empty attribute means no answer yet (null), and Save omits it in
				// that case. Text XmlConvert cannot parse throws FormatException, which Load
				// treats as a corrupt file.
				AllowUsageTracking = string.IsNullOrEmpty(allow) ? (bool?)null : XmlConvert.ToBoolean(allow);
				// Only the exact text "true" counts, so "1" or "True" read as false; Save writes
				// "true" or "false", so its own output reads back correctly.
				HasSeenBackToFreeMessage = program.GetAttribute("HasSeenBackToFreeMessage", string.Empty) == "true";
				HasSeenWentProMessage = program.GetAttribute("HasSeenWentProMessage", string.Empty) == "true";
				HasSeenWebCamMessage = program.GetAttribute("HasSeenWebCamMessage", string.Empty) == "true";
			}
			XPathNavigator node = root.SelectSingleNode("LauncherSettings");
			if (node != null) _launcherSettings.LoadSettings(node);
			// ReadXml gets the root itself rather than a child node, so it finds its own element.
			_videoRecorderSettings.ReadXml(root);
			node = root.SelectSingleNode("CommunicationManager");
			if (node != null) _commMgr.LoadSettings(node, _targetButtons);
			node = root.SelectSingleNode("PreviewWindow");
			if (node != null) _previewWindowImpl.LoadSettings(node);
		}

		private static uint ReadUInt(XPathNavigator node, string name)
		{
			string value = node.GetAttribute(name, string.Empty);
			// A missing or empty attribute gives 0. Non-numeric text throws FormatException, while
			// a value too large for uint throws OverflowException, which is not in Load's
			// corrupt-file filter and goes to the unknown-problem dialog.
			return string.IsNullOrEmpty(value) ? 0 : XmlConvert.ToUInt32(value);
		}

		/// <summary>
		/// Writes the settings file; the file is replaced only once the new one is complete.
		/// </summary>
		public void Save()
		{
			// The file is written next to the settings file and then moved over it with overwrite,
			// so a failure while writing leaves the previous settings untouched.
			string tempFile = SettingsFile + ".new";
			using (XmlWriter writer = XmlWriter.Create(tempFile, new XmlWriterSettings { Indent = true }))
			{
				writer.WriteStartElement("JingSettings");
				// Numbers are written with the invariant culture so that XmlConvert reads them
				// back the same way in any locale.
				writer.WriteAttributeString("Version", _currentVersion.ToString(CultureInfo.InvariantCulture));
				writer.WriteStartElement("Program");
				writer.WriteAttributeString("StartupCount", StartupCount.ToString(CultureInfo.InvariantCulture));
				// When the value is null the attribute is left out, which is what Load reads back
				// as null.
				if (AllowUsageTracking.HasValue)
				{
					writer.WriteAttributeString("AllowUsageTracking", XmlConvert.ToString(AllowUsageTracking.Value));
				}
				writer.WriteAttributeString("HasSeenBackToFreeMessage", XmlConvert.ToString(HasSeenBackToFreeMessage));
				writer.WriteAttributeString("HasSeenWentProMessage", XmlConvert.ToString(HasSeenWentProMessage));
				writer.WriteAttributeString("HasSeenWebCamMessage", XmlConvert.ToString(HasSeenWebCamMessage));
				writer.WriteEndElement();
				_launcherSettings.SaveSettings(writer);
				_videoRecorderSettings.WriteXml(writer);
				_commMgr.SaveSettings(writer);
				// Load selects each section by element name, so the order here does not have to
				// match the order in LoadFrom.
				_previewWindowImpl.SaveSettings(writer);
				writer.WriteEndElement();
			}
			File.Move(tempFile, SettingsFile, true);
		}

		private void OnShare(object sender, HistoryItemEventArgs args)
		{
			if (ShareEvent != null)
			{
				// The event is passed on with the original sender, so Program sees which preview
				// or history implementation raised it; with no subscriber nothing happens.
				ShareEvent(sender, args);
			}
		}

		private void OnDelete(object sender, DeleteItemEventArgs args)
		{
			if (DeleteEvent != null)
			{
				DeleteEvent(sender, args);
			}
		}

		private void OnAddToHistory(object sender, HistoryItemEventArgs args)
		{
			// Index 0 keeps the newest item first. The current _historyImpl is used, so previews
			// kept from before a factory switch also add to the latest history.
			_historyImpl.HistoryItems.Insert(0, args.HistoryItem);
		}

		private void OnRemoveFromHistory(object sender, HistoryItemEventArgs args)
		{
			_historyImpl.HistoryItems.Remove(args.HistoryItem);
		}
	}
}
