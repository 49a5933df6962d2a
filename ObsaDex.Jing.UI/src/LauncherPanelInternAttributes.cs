/*
 * Holds the active calculator; it starts at the top edge to match the DockAt default and is
 * replaced on each dock change.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Fields
		private CalcNodeLayout _layoutManager = new CalcTopSiteNodeLayout();
		#endregion
	}
}
