/*
 * CLR wrappers over the panel's own dependency properties, so every read and write goes through
 * the property system and runs the registered callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Properties
		#region Public Properties
		public UIElement RootNode
		{

			get { return GetValue(RootNodeProperty) as UIElement; }
			set { SetValue(RootNodeProperty, value); }
		}

		/// <summary>
		/// Internal only; setting it to a different edge recalculates every node position.
		/// </summary>
		internal DockSite DockAt
		{
			get { return (DockSite)GetValue(DockAtProperty); }
			set { SetValue(DockAtProperty, value); }
		}

		/// <summary>
		/// Privately set, only by LoadNodePositions.
		/// </summary>
		public Point RootNodePosition
		{
			get { return (Point)GetValue(RootNodePositionProperty); }
			private set { SetValue(RootNodePositionPropertyKey, value); }
		}
		#endregion
		#endregion
	}
}
