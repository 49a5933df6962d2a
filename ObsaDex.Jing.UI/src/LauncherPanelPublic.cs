/*
 * Event wiring and layout passes for the panel. On load, or when the dock edge changes,
 * LoadNodePositions asks the current calculator for every node's positions and stores them as
 * attached properties. Measure gives each child its natural size, which those calculations need,
 * and Arrange places each child at its NodePosition. DockAt flows through DockSite_Changed to
 * FireDockSiteChangedEvent to the handler that replaces _layoutManager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Events
		#region Private Events
		/// <summary>
		/// Subscribed in the constructor and on load, removed on unload; it links the DockAt callback to the
		/// instance handler.
		/// </summary>
		private event DockSiteChangedEvent DockSiteChanged;
		#endregion
		#endregion

		#region Methods
		#region Public Methods
		/// <summary>
		/// Its only caller is DockSite_Changed; with no subscribers it does nothing.
		/// </summary>
		internal void FireDockSiteChangedEvent(DockSite newSite)
		{
			if (DockSiteChanged != null)
				DockSiteChanged(newSite);
		}
		#endregion


		#region Private Methods
		/// <summary>
		/// Runs after the first measure, so each DesiredSize read by LoadNodePositions is already
		/// set.
		/// </summary>
		private void LauncherPanel_Loaded(object sender, RoutedEventArgs e)
		{
			DockSiteChanged -= LauncherPanel_DockSiteChanged;
			DockSiteChanged += LauncherPanel_DockSiteChanged;
			LoadNodePositions();
		}

		private void LauncherPanel_Unloaded(object sender, RoutedEventArgs e)
		{
			DockSiteChanged -= LauncherPanel_DockSiteChanged;
		}

		/// <summary>
		/// An edge other than these four keeps the current calculator but still recomputes
		/// positions.
		/// </summary>
		private void LauncherPanel_DockSiteChanged(DockSite newSite)
		{
			switch (newSite)
			{
				case DockSite.Top:
					_layoutManager = new CalcTopSiteNodeLayout();
					break;
				case DockSite.Bottom:
					_layoutManager = new CalcBottomSiteNodeLayout();
					break;
				case DockSite.Left:
					_layoutManager = new CalcLeftSiteNodeLayout();
					break;
				case DockSite.Right:
					_layoutManager = new CalcRightSiteNodeLayout();
					break;
			}

			LoadNodePositions();
		}

		/// <summary>
		/// Puts every child at its inactive spot, which is on the root center, and stores all the
		/// other states for later moves.
		/// </summary>
		private void LoadNodePositions()
		{
			// When no root is set, the first child is used, or an empty element if the panel has
			// none.
			if (RootNode == null)
			{
				RootNode = (Children.Count > 0) ? Children[0] : new UIElement();
			}

			// The panel's Width and Height properties, not its arranged size, so both must be set
			// before load.
			Size panelSize = new Size(Width, Height);
			Point rootNodePos = _layoutManager.CalcRootNodePosition(RootNode.DesiredSize, panelSize);
			RootNodePosition = rootNodePos;

			// The root itself gets only a current position and a drag position; its other state
			// slots keep their defaults.
			SetNodePosition(RootNode, rootNodePos);
			Point dragPos = _layoutManager.CalcDragPosition(RootNode.DesiredSize, panelSize);
			SetNodeDragPosition(RootNode, dragPos);

			bool hitRootNode = false;
			for (int i = 0; i < this.Children.Count; i++)
			{
				UIElement node = Children[i];
				if (node != RootNode)
				{
					// Clears any running animation so the local values set below take effect
					// instead of being masked.
					node.BeginAnimation(NodePositionProperty, null);

					// if the we are past the root node in the collection
					// we have to subtract one to accurately set the index of
					// the item to position
					int index = (hitRootNode) ? (i - 1) : i;

					Size childSize = node.DesiredSize;
					// The root is excluded from the count, so with 4 children the calculators
					// receive 3 and child indices 0 to 2.
					int numOfChildren = Children.Count - 1;

					Point nodePos = _layoutManager.CalcInactivePosition(index, numOfChildren, childSize, RootNode.DesiredSize, panelSize);
					SetNodeInactivePosition(node, nodePos);

					// Children start collapsed onto the root, so a later move to the normal or
					// expanded spot fans them out.
					SetNodePosition(node, nodePos);

					nodePos = _layoutManager.CalcNormalPosition(index, numOfChildren, childSize, RootNode.DesiredSize, panelSize);
					SetNodeNormalPosition(node, nodePos);

					nodePos = _layoutManager.CalcContractedPosition(index, numOfChildren, childSize, RootNode.DesiredSize, panelSize);
					SetNodeContractPosition(node, nodePos);

					nodePos = _layoutManager.CalcExpandedPosition(index, numOfChildren, childSize, RootNode.DesiredSize, panelSize);
					SetNodeExpandPosition(node, nodePos);

					nodePos = _layoutManager.CalcDragPosition(childSize, panelSize);
					SetNodeDragPosition(node, nodePos);
				}
				else
				{
					hitRootNode = true;
				}
			}
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			double width = 0;
			double height = 0;

			foreach (UIElement node in Children)
			{
				// Unbounded space lets each child report its natural size, which the calculators
				// and Arrange use.
				node.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
				width += node.DesiredSize.Width;
				height += node.DesiredSize.Height;
			}

			return new Size(width, height);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (RootNode == null)
			{
				RootNode = (Children.Count > 0) ? Children[0] : new UIElement();
			}

			foreach (UIElement node in Children)
			{
				// Each child is placed at its own NodePosition at its desired size; NodePosition
				// can be negative, so nodes can reach past the panel edge.
				node.Arrange(new Rect(GetNodePosition(node), node.DesiredSize));
			}

			return finalSize;
		}
		#endregion
		#endregion
	}
}
