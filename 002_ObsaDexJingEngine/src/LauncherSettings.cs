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

		private bool _showLauncher;
		private uint _screenIndex;
		private double _relativeCenter;
		private DockSite _dockAt;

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
				return true;
			}
			set
			{
			}
		}

		public uint ScreenIndex
		{
		  get
			{
				return 0;
			}
			set
			{
			}
		}

		public double RelativeCenter
		{
		  get
			{
				return 0;
			}
			set
			{
			}
		}

		public DockSite DockAt
		{
		  get 
			{
				return default(DockSite);
			}
			set
			{
			}
		}

		public HotKeyGesture CaptureHotKey
		{
		  get 
			{
				return null;
			}
			set
			{
			}
		}
		#endregion Properties

		public void SaveSettings(XmlWriter writer)
		{
		}

		public void LoadSettings(XPathNavigator xNav)
		{
		}

    }
}
