/*
 * Static accessors for the positions attached to each child node. Getters are public, and all
 * setters but SetNodePosition are private because they write read-only properties through their
 * keys. LoadNodePositions fills the precomputed positions, and setting NodePosition also refreshes
 * NodeCenter through its change callback.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Public Methods
		public static Point GetNodeCenter(UIElement node)
		{
			return (Point)node.GetValue(NodeCenterProperty);
		}

		/// <summary>
		/// Writes through the private key, so only this class can change a node's center;
		/// NodePosition_Changed is its caller.
		/// </summary>
		private static void SetNodeCenter(UIElement node, Point center)
		{
			node.SetValue(NodeCenterPropertyKey, center);
		}

		public static Point GetNodePosition(UIElement node)
		{
			return (Point)node.GetValue(NodePositionProperty);
		}

		/// <summary>
		/// The one public setter: changing it moves the node on the next arrange and recomputes
		/// NodeCenter from the node's DesiredSize.
		/// </summary>
		public static void SetNodePosition(UIElement node, Point position)
		{
			node.SetValue(NodePositionProperty, position);
		}

		public static Point GetNodeNormalPosition(UIElement node)
		{
			return (Point)node.GetValue(NodeNormalPositionProperty);
		}

		private static void SetNodeNormalPosition(UIElement node, Point position)
		{
			node.SetValue(NodeNormalPositionPropertyKey, position);
		}


		public static Point GetNodeExpandPosition(UIElement node)
		{
			return (Point)node.GetValue(NodeExpandPositionProperty);
		}

		private static void SetNodeExpandPosition(UIElement node, Point position)
		{
			node.SetValue(NodeExpandPositionPropertyKey, position);
		}

		public static Point GetNodeContractPosition(UIElement node)
		{
			return (Point)node.GetValue(NodeContractPositionProperty);
		}

		private static void SetNodeContractPosition(UIElement node, Point position)
		{
			node.SetValue(NodeContractPositionPropertyKey, position);
		}

		public static Point GetNodeInactivePosition(UIElement node)
		{
			return (Point)node.GetValue(NodeInactivePositionProperty);
		}

		private static void SetNodeInactivePosition(UIElement node, Point position)
		{
			node.SetValue(NodeInactivePositionPropertyKey, position);
		}

		/// <summary>
		/// Every node's drag position centers that node in the panel, whatever the dock edge.
		/// </summary>
		public static Point GetNodeDragPosition(UIElement node)
		{
			return (Point)node.GetValue(NodeDragPositionProperty);
		}

		private static void SetNodeDragPosition(UIElement node, Point position)
		{
			node.SetValue(NodeDragPositionPropertyKey, position);
		}
		#endregion
	}
}
