/*
 * Layout calculators that turn a node's index, the child count and the sizes into the top-left
 * corner of each child for each state. Every public Calc*Position call funnels into one abstract
 * CalcChildNodePosition per dock edge, with a Position value choosing the radius. The calculators
 * keep no state, so a new one can be swapped in at any time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class LauncherPanel : Panel
	{
		#region Types
		#region Nested Types: CalcNodeLayout
		/// <summary>
		/// Subclasses supply the root's corner and the angle sweep for one edge; the rest is shared
		/// here.
		/// </summary>
		protected abstract class CalcNodeLayout
		{
			#region Public Methods
			public Point CalcNormalPosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize)
			{
				return CalcChildNodePosition(index, numOfChildren, childSize, rootSize, panelSize, Position.Normal);
			}


			public Point CalcInactivePosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize)
			{
				return CalcChildNodePosition(index, numOfChildren, childSize, rootSize, panelSize, Position.Inactive);
			}

			public Point CalcContractedPosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize)
			{
				return CalcChildNodePosition(index, numOfChildren, childSize, rootSize, panelSize, Position.Contracted);
			}

			public Point CalcExpandedPosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize)
			{
				return CalcChildNodePosition(index, numOfChildren, childSize, rootSize, panelSize, Position.Expanded);
			}

			/// <summary>
			/// Centers a node of childSize in the panel, for example panel 200x100 and child 40x20
			/// give (80, 40).
			/// </summary>
			public Point CalcDragPosition(Size childSize, Size panelSize)
			{
				return new Point()
				{
					X = 0.5 * (panelSize.Width - childSize.Width),
					Y = 0.5 * (panelSize.Height - childSize.Height)
				};
			}

			/// <summary>
			/// Converts a top-left corner to a center, so root 40x40 at (80, -20) has center (100,
			/// 0).
			/// </summary>
			public static Point CalcNodeCenter(Point nodePos, Size nodeSize)
			{
				return new Point()
				{
					X = nodePos.X + (nodeSize.Width / 2.0),
					Y = nodePos.Y + (nodeSize.Height / 2.0)
				};
			}
			#endregion

			#region Private Methods
			/// <summary>
			/// Splits a half circle into numOfChildren + 1 equal gaps, so nodes never sit on the
			/// ends; for 3 children it gives 45 degrees, and for 0 children it gives 180.
			/// </summary>
			protected static double DegreesPerNode(int numOfChildren)
			{
				double numOfNodes = (double)(numOfChildren + 1);
				double totalDegrees = 180.0;
				double degrees = totalDegrees / numOfNodes;

				return degrees;
			}

			public abstract Point CalcRootNodePosition(Size rootSize, Size panelSize);
			protected abstract Point CalcChildNodePosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize, Position pos);
			#endregion

			#region Nested Types
			/// <summary>
			/// Selects the radius: Inactive collapses onto the root center, Contracted uses the
			/// summed half heights, Normal the summed half diagonals, and Expanded adds 10 to
			/// those.
			/// </summary>
			protected enum Position
			{
				Inactive,
				Contracted,
				Normal,
				Expanded
			}
			#endregion
		}
		#endregion

		#region Nested Types: CalcRightSiteNodeLayout
		/// <summary>
		/// Fans children out to the left of a root whose center lies on the right edge.
		/// </summary>
		protected class CalcRightSiteNodeLayout : CalcNodeLayout
		{
			#region Public Methods
			public override Point CalcRootNodePosition(Size rootSize, Size panelSize)
			{
				return new Point(panelSize.Width - (rootSize.Width / 2), (panelSize.Height - rootSize.Height) / 2.0);
			}
			#endregion

			#region Private Methods
			protected override Point CalcChildNodePosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize, Position pos)
			{
				Point rootPos = CalcRootNodePosition(rootSize, panelSize);
				Point rootCenter = CalcNodeCenter(rootPos, rootSize);

				// Sums the half diagonals so the corners cannot overlap, for example root 40x40
				// and child 30x30 give 28.28 + 21.21 = 49.5.
				double radius = Math.Sqrt(Math.Pow(rootSize.Width / 2.0, 2.0) + Math.Pow(rootSize.Height / 2.0, 2.0))
					+ Math.Sqrt(Math.Pow(childSize.Width / 2.0, 2.0) + Math.Pow(childSize.Height / 2.0, 2.0));

				switch (pos)
				{
					case Position.Inactive:
						radius = 0;
						break;
					case Position.Contracted:
						radius = (rootSize.Height / 2.0) + (childSize.Height / 2.0);
						break;
					case Position.Expanded:
						radius += 10;
						break;
				}
				double degrees = DegreesPerNode(numOfChildren);

				// Angles fall from 270 degrees; with 3 children they are 225, 180 and 135, meaning
				// above-left, left and below-left, since y grows downward.
				double rads1 = ((270 - ((index + 1) * degrees)) * (Math.PI / 180));
				// Subtracting half the child size makes the computed point the child's center, not
				// its corner.
				double dx = radius * Math.Cos(rads1) - childSize.Width / 2.0;
				double dy = radius * Math.Sin(rads1) - childSize.Height / 2.0;

				dx += rootCenter.X;
				dy += rootCenter.Y;

				return new Point(dx, dy);
			}
			#endregion
		}
		#endregion
		#endregion
	}
}
