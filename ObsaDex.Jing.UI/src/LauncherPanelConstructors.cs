/*
 * Docks at the top to match the initial calculator, then hooks dock changes, load and unload, so
 * positions are computed once children are measured.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Constructors
		public LauncherPanel()
			: base()
		{
			DockAt = DockSite.Top;

			DockSiteChanged += LauncherPanel_DockSiteChanged;
			this.Loaded += LauncherPanel_Loaded;
			this.Unloaded += LauncherPanel_Unloaded;
		}
		#endregion
	}
}
