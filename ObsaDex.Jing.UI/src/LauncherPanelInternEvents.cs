/*
 * Delegate type for the private dock-change event, carrying only the new edge.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Types
		#region Events
		private delegate void DockSiteChangedEvent(DockSite newSite);
		#endregion
		#endregion
	}
}
