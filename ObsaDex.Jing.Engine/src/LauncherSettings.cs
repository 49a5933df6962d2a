using System;
using System.Windows.Input;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
    public class LauncherSettings
    {
		#region Fields

		/// <summary>
		/// The data format version, for serialization purposes.
		/// </summary>
		protected static uint _currentVersion = 1;

		private bool _showLauncher = true;
		/// <summary>
		/// Starts past every screen, so the launcher docks on the primary screen until it is dragged.
		/// </summary>
		private uint _screenIndex = uint.MaxValue;
		private double _relativeCenter = 0.5;
		private DockSite _dockAt = DockSite.Top;
		/// <summary>
		/// Made on first read (PrintScreen) or when set; _hasCaptureHotKey tells SaveSettings
		/// whether there is one without touching the WPF-typed field.
		/// </summary>
		private HotKeyGesture _captureHotKey;
		private bool _hasCaptureHotKey;

		#endregion

		#region Constructor

		public LauncherSettings()
		{
		}

		#endregion

		#region Properties

		public bool ShowLauncher
		{
		  get
			{
				return _showLauncher;
			}
			set
			{
				_showLauncher = value;
			}
		}

		public uint ScreenIndex
		{
		  get
			{
				return _screenIndex;
			}
			set
			{
				_screenIndex = value;
			}
		}

		/// <summary>
		/// The sun's place along the docked edge, from 0 to 1; other values are clamped.
		/// </summary>
		public double RelativeCenter
		{
		  get
			{
				return _relativeCenter;
			}
			set
			{
				_relativeCenter = Math.Min(1.0, Math.Max(0.0, value));
			}
		}

		public DockSite DockAt
		{
		  get 
			{
				return _dockAt;
			}
			set
			{
				_dockAt = value;
			}
		}

		public HotKeyGesture CaptureHotKey
		{
		  get 
			{
				if (_captureHotKey == null)
				{
					CaptureHotKey = new HotKeyGesture(Key.Snapshot, ModifierKeys.None);
				}
				return _captureHotKey;
			}
			set
			{
				_captureHotKey = value;
				_hasCaptureHotKey = value != null;
			}
		}
		#endregion Properties

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("LauncherSettings");
			writer.WriteAttributeString("Version", XmlConvert.ToString(_currentVersion));
			writer.WriteAttributeString("ShowLauncher", XmlConvert.ToString(_showLauncher));
			writer.WriteAttributeString("ScreenIndex", XmlConvert.ToString(_screenIndex));
			writer.WriteAttributeString("RelativeCenter", XmlConvert.ToString(_relativeCenter));
			writer.WriteAttributeString("DockAt", _dockAt.ToString());
			if (_hasCaptureHotKey)
			{
				SaveCaptureHotKey(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the LauncherSettings element xNav stands on; a missing attribute keeps its value.
		/// </summary>
		public void LoadSettings(XPathNavigator xNav)
		{
			string value = xNav.GetAttribute("Version", string.Empty);
			if (value.Length > 0 && XmlConvert.ToUInt32(value) > _currentVersion)
			{
				throw new FutureVersionException("The launcher settings were saved by a newer version.");
			}
			value = xNav.GetAttribute("ShowLauncher", string.Empty);
			if (value.Length > 0)
			{
				ShowLauncher = XmlConvert.ToBoolean(value);
			}
			value = xNav.GetAttribute("ScreenIndex", string.Empty);
			if (value.Length > 0)
			{
				ScreenIndex = XmlConvert.ToUInt32(value);
			}
			value = xNav.GetAttribute("RelativeCenter", string.Empty);
			if (value.Length > 0)
			{
				RelativeCenter = XmlConvert.ToDouble(value);
			}
			value = xNav.GetAttribute("DockAt", string.Empty);
			if (value.Length > 0)
			{
				DockAt = (DockSite)Enum.Parse(typeof(DockSite), value);
			}
			XPathNavigator hotKey = xNav.SelectSingleNode("HotKeyGesture");
			if (hotKey != null)
			{
				LoadCaptureHotKey(hotKey);
			}
		}

		private void SaveCaptureHotKey(XmlWriter writer)
		{
			_captureHotKey.SaveSettings(writer);
		}

		private void LoadCaptureHotKey(XPathNavigator hotKey)
		{
			CaptureHotKey = HotKeyGesture.LoadSettings(hotKey);
		}
    }
}
