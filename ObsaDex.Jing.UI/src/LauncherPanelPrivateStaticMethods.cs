/*
 * Static property-changed callbacks that connect the dependency properties to instance behavior.
 * They keep NodeCenter in step with NodePosition, route dock changes to the instance event, and
 * make sure the root node is a child.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Methods
		#region Private Static Methods
		private static void NodePosition_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			UIElement node = o as UIElement;

			if (node != null)
			{
				Point nodePos = (Point)e.NewValue;
				// Uses the node's current DesiredSize, so the center is only right once the node
				// has been measured.
				Point nodeCenter = CalcNodeLayout.CalcNodeCenter(nodePos, node.DesiredSize);
				SetNodeCenter(node, nodeCenter);
			}
		}

		private static void DockSite_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			DockSite newSite = (DockSite)e.NewValue;
			DockSite oldSite = (DockSite)e.OldValue;

			// Guards against raising the event when the old and new edges are the same.
			if (newSite != oldSite)
			{
				LauncherPanel panel = (LauncherPanel)o;
				panel.FireDockSiteChangedEvent(newSite);
			}
		}

		private static void RootNode_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			LauncherPanel panel = o as LauncherPanel;
			if (panel != null)
			{
				UIElement node = e.NewValue as UIElement;

				// Clearing the root falls back to the first child or to a new empty element for
				// the containment check below.
				if (node == null)
				{
					node = (panel.Children.Count > 0) ? panel.Children[0] : new UIElement();
				}

				// The check avoids adding the same element twice.
				if (panel.Children.Contains(node) == false)
				{
					panel.Children.Add(node);
				}
			}
		}
		#endregion
		#endregion
	}
}
