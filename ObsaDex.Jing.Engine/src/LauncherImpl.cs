/*
 * Holds the launcher settings it is given; FreeVersionImplFactory creates it with none, so
 * Settings stays null until assigned.
 */
using System.Windows;
using System.Xml.XPath;
using System.Windows.Threading;

namespace ObsaDex.Jing.Engine
{
	public class LauncherImpl : ILauncherImpl
	{
		LauncherSettings _launcherSettings;

		#region Constructor

		public LauncherImpl()
		{
		}

		#endregion

		public LauncherSettings Settings
		{
		  get
			{
				return _launcherSettings;
			}
			set
			{
				_launcherSettings = value;
			}
		}
	}
}
