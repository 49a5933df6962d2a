/*
 * Layout calculators for the top, bottom and left edges, matching the right-edge one. Each puts
 * the root half off its edge, centered along it, and sweeps children through a half circle that
 * points into the panel. The only differences are the root's corner and the base angle with its
 * direction.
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
		#region Nested Types: CalcTopSiteNodeLayout
		protected class CalcTopSiteNodeLayout : CalcNodeLayout
		{
			#region Public Methods
			public override Point CalcRootNodePosition(Size rootSize, Size panelSize)
			{
				// The root's center lies on the top edge at mid width, for example panel width 200
				// and root 40x40 give (80, -20).
				return new Point((panelSize.Width - rootSize.Width) / 2.0, 0 - rootSize.Height / 2.0);
			}
			#endregion

			#region Private Methods
			protected override Point CalcChildNodePosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize, Position pos)
			{
				Point rootPos = CalcRootNodePosition(rootSize, panelSize);
				Point rootCenter = CalcNodeCenter(rootPos, rootSize);

				// Inactive overrides this to 0, so the child is centered on the root center;
				// Contracted uses half heights only, for example 20 + 15 = 35.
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

				// For 3 children the angles are 135, 90 and 45 degrees; a positive sine means
				// downward, so the fan opens below the top edge from left to right.
				double rads1 = ((180 - ((index + 1) * degrees)) * (Math.PI / 180));
				double dx = radius * Math.Cos(rads1) - childSize.Width / 2.0;
				double dy = radius * Math.Sin(rads1) - childSize.Height / 2.0;

				dx += rootCenter.X;
				dy += rootCenter.Y;

				return new Point(dx, dy);
			}
			#endregion
		}
		#endregion

		#region Nested Types: CalcBottomSiteNodeLayout
		protected class CalcBottomSiteNodeLayout : CalcNodeLayout
		{
			#region Public Methods
			public override Point CalcRootNodePosition(Size rootSize, Size panelSize)
			{
				// The root's center lies on the bottom edge at mid width.
				return new Point((panelSize.Width - rootSize.Width) / 2.0, panelSize.Height - (rootSize.Height / 2));
			}
			#endregion

			#region Private Methods
			protected override Point  CalcChildNodePosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize, Position pos)
			{
				Point rootPos = CalcRootNodePosition(rootSize, panelSize);
				Point rootCenter = CalcNodeCenter(rootPos, rootSize);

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

				// For 3 children the angles are 225, 270 and 315 degrees, meaning up-left, up and
				// up-right, so the fan opens above the bottom edge.
				double rads1 = ((180 + ((index + 1) * degrees)) * (Math.PI / 180));
				double dx = radius * Math.Cos(rads1) - childSize.Width / 2.0;
				double dy = radius * Math.Sin(rads1) - childSize.Height / 2.0;

				dx += rootCenter.X;
				dy += rootCenter.Y;

				return new Point(dx, dy);
			}
			#endregion
		}
		#endregion

		#region Nested Types: CalcLeftSiteNodeLayout
		protected class CalcLeftSiteNodeLayout : CalcNodeLayout
		{
			#region Public Methods
			public override Point CalcRootNodePosition(Size rootSize, Size panelSize)
			{
				// The root's center lies on the left edge at mid height.
				return new Point(0 - rootSize.Width / 2.0, (panelSize.Height - rootSize.Height) / 2.0);
			}
			#endregion

			#region Private Methods
			protected override Point CalcChildNodePosition(int index, int numOfChildren, Size childSize, Size rootSize, Size panelSize, Position pos)
			{
				Point rootPos = CalcRootNodePosition(rootSize, panelSize);
				Point rootCenter = CalcNodeCenter(rootPos, rootSize);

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

				// For 3 children the angles are 315, 360 and 405 degrees, the last matching 45;
				// cosine stays positive, so the fan opens rightward, from above to below.
				double rads1 = ((270 + ((index + 1) * degrees)) * (Math.PI / 180));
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
