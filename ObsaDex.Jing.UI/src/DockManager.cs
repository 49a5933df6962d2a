/*
 * Decides where the launcher snaps when it is dropped. RefreshDragZones builds four strips per
 * screen along the working area's edges. Each strip is as thick as the launcher and inset by the
 * launcher's size at both ends, so the corners belong to no strip. GetMostIntersectingDragZone
 * picks the strip on the launcher's current screen that overlaps the launcher rect most.
 * DockLauncherAt passes that strip to the matching Adjust method, which sets the launcher flush
 * with that edge and clamps it into the strip along the edge. Initialize must run first, because
 * the zones depend on the stored launcher size and the list starts empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{

	/// <summary>
	/// The result of a dock: TopLeft is where the launcher's corner goes and Edge is the side it
	/// docks to. TopLeft is a public Point field, so the Adjust methods write its X and Y in place
	/// on each new instance.
	/// </summary>
	public class DockPosition
	{
		public Point TopLeft;
		private DockSite _edge;
		public DockSite Edge { get { return _edge;} set {_edge = value;} }
		
		/// <summary>
		/// A single shared sentinel returned when no zone is hit. The static constructor sets both
		/// coordinates of its TopLeft to positive infinity and leaves its Edge at the enum's
		/// default. Because every caller receives the same instance, a change made to it is seen by
		/// all later callers.
		/// </summary>
		private static DockPosition _empty;
		public static DockPosition Empty
		{
			get
			{ return _empty; }
		}
		
		static DockPosition() 
		{ 
			_empty = new DockPosition();
			_empty.TopLeft = new Point(Double.PositiveInfinity, Double.PositiveInfinity);
		}
		
		internal DockPosition()
		{
			
		}
	}
	
	/// <summary>
	/// A fixed strip along one edge of one screen: its rectangle, the edge it docks to, and the
	/// Screen it was built from, which GetScreenDragZones uses to filter zones by screen.
	/// </summary>
	internal class DragZone
	{
		private DockSite _edge;
		private Screen _screenInside;
		
		public Screen ScreenInside
		{
			get
			{
				return _screenInside;
			}
		}
		
		private Rect _rect = new Rect();
		internal double Left { get { return _rect.Left; } }
		internal double Top { get { return _rect.Top; } }
		internal double Width { get { return _rect.Width; } }
		internal double Height { get { return _rect.Height; } }
		internal DockSite Edge { get { return _edge; } }

		internal DragZone(Rect position, DockSite screenEdge, Screen screenInside)
		{
			_rect = position;
			_edge = screenEdge;
			_screenInside=screenInside;
		}
	}

	/// <summary>
	/// SunRays.AdjustRays catches this around the zone lookup and leaves the rays unchanged when it
	/// arrives.
	/// </summary>
	internal class OutOfDesktopBoundsException : System.Exception
	{
		internal OutOfDesktopBoundsException() : base()
		{ }
		internal OutOfDesktopBoundsException(string message) : base(message)
		{ }
		internal OutOfDesktopBoundsException(string message, System.Exception inner) : base(message, inner)
		{ }
	}

	/// Line up to the approporiate dock site given the a "dropped" window position
	/// that is in the essence a "request" to dock at the given dock site (which will
	/// be the site that the launcher intersects with the most).
	/// Given the dimensional size of the launcher, it is possible that the given "droppen" 
	/// position for the launcher will be forced to move all of the way to one side or another
	/// or to the top or bottom when part of the position is still a part of one of the docking 
	/// locations.

	/// <summary>
	/// A collection of dock locations that the launcher will consider attractive
	/// enough to snap the launcher into position.
	/// </summary>
	/// <example>
	/// Client code is expected to call Initialize before ever making a call to DockLauncherAt.
	/// Also, the drag zones will need to be refreshed whenever the current desktop configuration
	/// changes.  This can be done by either restarting the application or by calling RefreshDragZone.
	/// </example>
	internal static class DockManager
	{
		/// <summary>
		/// The list exists before Initialize runs, so RefreshDragZones can clear it on the first
		/// call; until then it stays empty and every lookup returns null.
		/// </summary>
		static DockManager()
		{
			_dragZones = new List<DragZone>();
		}

		private static List<DragZone> _dragZones;
		/// <summary>
		/// The launcher size, used as strip thickness and as the corner inset; it is zero until
		/// Initialize sets it.
		/// </summary>
		private static Size _size;

		/// <summary>
		/// Initializes this instance for the first time for the
		/// given primary monitor configuration.
		/// </summary>
		/// <param name="size">The size of the launcher that will be docked.</param>
		internal static void Initialize(Size size)
		{
			_size = size;

			// Zones are built at once from the given size; later desktop changes need another
			// RefreshDragZones call.
			RefreshDragZones();
		}

		/// <summary>
		/// Dock the launcher to a site given the intended position "requested"
		/// by the user by way of the remaining position where the launcher has been dropped.
		/// </summary>
		/// <param name="droppedPosition">The position that the user "dropped" the launcher
		/// for this docking maneuveur.</param>
		/// <returns>The new DockPosition of the launcher.</returns>
		internal static DockPosition DockLauncherAt(Rect droppedPosition)
		{
			// Starts as the Empty sentinel, which is returned unchanged when no zone intersects
			// the dropped rect.
			DockPosition newPosition = DockPosition.Empty;

			DragZone chosenZone = GetMostIntersectingDragZone(droppedPosition);
			if (chosenZone != null)
			{
				// The zone's Edge picks the Adjust method. Each Adjust method checks the edge
				// again and throws ArgumentException on a mismatch, so these cases must stay
				// paired one to one.
				switch (chosenZone.Edge)
				{
					case DockSite.Top:
						newPosition = AdjustTopEdgeIntersection(chosenZone, droppedPosition);
						break;
					case DockSite.Bottom:
						newPosition = AdjustBottomEdgeIntersection(chosenZone, droppedPosition);
						break;
					case DockSite.Left:
						newPosition = AdjustLeftEdgeIntersection(chosenZone, droppedPosition);
						break;
					case DockSite.Right:
						newPosition = AdjustRightEdgeIntersection(chosenZone, droppedPosition);
						break;
					default:
						break;
				}
			}

			return newPosition;
		}

		/// <summary>
		/// Adjust the top edge intersection of the dropped launcher
		/// and the drag zone the intersects the most to produce the true
		/// launcher docking position.
		/// </summary>
		/// <param name="topZone">The drag zone this the top edge of the screen
		/// that has been intersected with the launcher at the specified drop position.</param>
		/// <param name="droppedPosition">The position the launcher was dropped.</param>
		/// <returns>The top left position that the launcher will be docked.</returns>
		private static DockPosition AdjustTopEdgeIntersection(DragZone topZone, Rect droppedPosition)
		{
			if (topZone.Edge != DockSite.Top)
				throw new ArgumentException("topZone");

			DockPosition position = new DockPosition();

			// Copies the zone into a Rect so that Right and Bottom are available for clamping.
			Rect workingArea = new Rect(topZone.Left, topZone.Top, topZone.Width, topZone.Height);

			// Clamps along the edge. Example: a working area 1920 wide at X 0 and a 50x50 launcher
			// give a top zone from X 50 to 1870. A drop at X 30 is moved to 50. A drop at X 1850
			// has a Right of 1900, past 1870, so X becomes 1870 - 50 = 1820. A drop at X 600 stays
			// where it is.
			if (droppedPosition.Left < workingArea.Left)
			{
				position.TopLeft.X = workingArea.Left;
			}
			else if (droppedPosition.Right > workingArea.Right)
			{
				position.TopLeft.X = workingArea.Right - droppedPosition.Width;
			}
			else
			{
				position.TopLeft.X = droppedPosition.Left;
			}

			// Pins the launcher flush with the top of the working area, whatever its dropped Y
			// was.
			position.TopLeft.Y = workingArea.Top;

			position.Edge = DockSite.Top;

			return position;
		}

		/// <summary>
		/// Adjust the bottom edge intersection of the dropped launcher
		/// and the drag zone the intersects the most to produce the true
		/// launcher docking position.
		/// </summary>
		/// <param name="bottomZone">The drag zone this the bottom edge of the screen
		/// that has been intersected with the launcher at the specified drop position.</param>
		/// <param name="droppedPosition">The position the launcher was dropped.</param>
		/// <returns>The top left position that the launcher will be docked.</returns>
		private static DockPosition AdjustBottomEdgeIntersection(DragZone bottomZone, Rect droppedPosition)
		{
			if (bottomZone.Edge != DockSite.Bottom)
				throw new ArgumentException("bottomZone");

			DockPosition position = new DockPosition();

			Rect workingArea = new Rect(bottomZone.Left, bottomZone.Top, bottomZone.Width, bottomZone.Height);

			if (droppedPosition.Left < workingArea.Left)
			{
				position.TopLeft.X = workingArea.Left;
			}
			else if (droppedPosition.Right > workingArea.Right)
			{
				position.TopLeft.X = workingArea.Right - droppedPosition.Width;
			}
			else
			{
				position.TopLeft.X = droppedPosition.Left;
			}

			// Flush with the bottom. Example: a working area 1040 high at Y 0 and a 50-high
			// launcher give a zone from Y 990 to 1040, so the launcher's top goes to 1040 - 50 =
			// 990.
			position.TopLeft.Y = workingArea.Bottom - droppedPosition.Height;

			position.Edge = DockSite.Bottom;

			return position;
		}

		/// <summary>
		/// Adjust the left edge intersection of the dropped launcher
		/// and the drag zone the intersects the most to produce the true
		/// launcher docking position.
		/// </summary>
		/// <param name="leftZone">The drag zone this the left edge of the screen
		/// that has been intersected with the launcher at the specified drop position.</param>
		/// <param name="droppedPosition">The position the launcher was dropped.</param>
		/// <returns>The top left position that the launcher will be docked.</returns>
		private static DockPosition AdjustLeftEdgeIntersection(DragZone leftZone, Rect droppedPosition)
		{
			if (leftZone.Edge != DockSite.Left)
				throw new ArgumentException("leftZone");

			DockPosition position = new DockPosition();

			Rect workingArea = new Rect(leftZone.Left, leftZone.Top, leftZone.Width, leftZone.Height);

			// The same clamping as the top and bottom cases, but along Y. A drop above the zone is
			// moved down to the zone's top. A drop past the zone's bottom is moved up so the
			// launcher's bottom meets it.
			if (droppedPosition.Top < workingArea.Top)
			{
				position.TopLeft.Y = workingArea.Top;
			}
			else if (droppedPosition.Bottom > workingArea.Bottom)
			{
				position.TopLeft.Y = workingArea.Bottom - droppedPosition.Height;
			}
			else
			{
				position.TopLeft.Y = droppedPosition.Top;
			}

			// Flush with the left side of the working area.
			position.TopLeft.X = workingArea.Left;

			position.Edge = DockSite.Left;

			return position;
		}

		/// <summary>
		/// Adjust the right edge intersection of the dropped launcher
		/// and the drag zone the intersects the most to produce the true
		/// launcher docking position.
		/// </summary>
		/// <param name="rightZone">The drag zone this the right edge of the screen
		/// that has been intersected with the launcher at the specified drop position.</param>
		/// <param name="droppedPosition">The position the launcher was dropped.</param>
		/// <returns>The top left position that the launcher will be docked.</returns>
		private static DockPosition AdjustRightEdgeIntersection(DragZone rightZone, Rect droppedPosition)
		{
			if (rightZone.Edge != DockSite.Right)
				throw new ArgumentException("rightZone");

			DockPosition position = new DockPosition();

			Rect workingArea = new Rect(rightZone.Left, rightZone.Top, rightZone.Width, rightZone.Height);

			if (droppedPosition.Top < workingArea.Top)
			{
				position.TopLeft.Y = workingArea.Top;
			}
			else if (droppedPosition.Bottom > workingArea.Bottom)
			{
				position.TopLeft.Y = workingArea.Bottom - droppedPosition.Height;
			}
			else
			{
				position.TopLeft.Y = droppedPosition.Top;
			}

			// The launcher's right side meets the zone's right, which is the working area's right
			// edge; for example, a right edge at 1920 and a width of 50 give X 1870.
			position.TopLeft.X = workingArea.Right - droppedPosition.Width;

			position.Edge = DockSite.Right;

			return position;
		}

		/// <summary>
		/// Updates the DragZones that are used to determine dock locations.
		/// Zones are defined by the position of the desktop working area and
		/// the size of the static launcher as specified by the launcher size
		/// given to us by the surrounding frame work.
		/// </summary>
		internal static void RefreshDragZones()
		{
			// The zones are rebuilt from scratch each time, so strips from an earlier monitor
			// layout do not remain.
			_dragZones.Clear();

			// Each screen gets four zones tagged with that Screen, added in the order top, bottom,
			// left, right; this order settles ties in GetMostIntersectingDragZone.
			foreach (Screen screen in System.Windows.Forms.Screen.AllScreens)
			{
				System.Drawing.Rectangle workingScreenArea = screen.WorkingArea;

				// Some operating systems, like Windows 7 with certain settings on,
				// will have us calculate size based on DPI
				workingScreenArea = ScaleUI.TranslateDownScaleRectangle(workingScreenArea);

				double regionLeft;
				double regionTop;
				double regionWidth;
				double regionHeight;
				Rect regionRect;

				//Top zone
				regionLeft = workingScreenArea.Left + _size.Width;
				regionTop = workingScreenArea.Top;
				// The strip loses one launcher width at each end: a 1920-wide area and a 50-wide
				// launcher give Left 50 and Width 1820.
				regionWidth = workingScreenArea.Width - 2 * _size.Width;
				regionHeight = _size.Height;
				regionRect = new Rect(regionLeft, regionTop, regionWidth, regionHeight);
				DragZone topZone = new DragZone(regionRect, DockSite.Top, screen);
				_dragZones.Add(topZone);

				//Bottom zone
				regionLeft = workingScreenArea.Left + _size.Width;
				// The bottom strip's top sits one launcher height above the working area's bottom,
				// so the strip lies inside the area.
				regionTop = workingScreenArea.Bottom - _size.Height;
				regionWidth = workingScreenArea.Width - 2 * _size.Width;
				regionHeight = _size.Height;
				regionRect = new Rect(regionLeft, regionTop, regionWidth, regionHeight);
				DragZone bottomZone = new DragZone(regionRect, DockSite.Bottom, screen);
				_dragZones.Add(bottomZone);

				//Left zone
				regionLeft = workingScreenArea.Left;
				// The side strips are inset by one launcher height at each end, which leaves each
				// corner square outside every zone.
				regionTop = workingScreenArea.Top + _size.Height;
				regionWidth = _size.Width;
				regionHeight = workingScreenArea.Height - 2 * _size.Height;
				regionRect = new Rect(regionLeft, regionTop, regionWidth, regionHeight);
				DragZone leftZone = new DragZone(regionRect, DockSite.Left, screen);
				_dragZones.Add(leftZone);

				//Right zone
				regionLeft = (workingScreenArea.Right - _size.Width);
				// The right strip reuses regionTop, regionWidth and regionHeight from the left
				// strip and changes only its Left, so the left-zone lines must run first.
				regionRect = new Rect(regionLeft, regionTop, regionWidth, regionHeight);
				DragZone rightZone = new DragZone(regionRect, DockSite.Right, screen);
				_dragZones.Add(rightZone);
			}
		}

		/// <summary>
		/// Returns the subset of the known DragZones that are in the given screen.
		/// </summary>
		/// <param name="screen">The screen for whcih to find contained known DragZones.</param>
		/// <returns>An list of all known DragZones in then given screen.</returns>
		private static DragZone[] GetScreenDragZones(Screen screen)
		{
			// Filters the shared list down to the given screen's zones and returns a new array, so
			// callers never hold the list itself.
			List<DragZone> dragZones = new List<DragZone>();

			foreach (DragZone dragZone in _dragZones)
			{
				if (dragZone.ScreenInside == screen)
				{
					dragZones.Add(dragZone);
				}
			}

			DragZone[] zones = new DragZone[dragZones.Count];
			dragZones.CopyTo(zones);
			return zones;
		}
		/// <summary>
		/// Gets the docking position that the launcher will
		/// be at if it was dropped in its current position.
		/// </summary>
		/// <param name="launcherPosition">The current position of the launcher.</param>
		/// <returns>The docking position the launcher will be at if
		/// it is dropped in the current position specified.</returns>
		internal static DragZone GetMostIntersectingDragZone(Rect launcherPosition)
		{
			// Only zones on the screen that ScreenHelper reports for the launcher rect are
			// considered, so a launcher spanning two monitors can dock only on that one screen.
			Screen screen = ScreenHelper.DesktopScreenCurrentlyIn(launcherPosition);

			DragZone[] zones = GetScreenDragZones(screen);

			// Stays null when no zone overlaps. DockLauncherAt then returns DockPosition.Empty,
			// and AdjustRays leaves the rays unchanged.
			DragZone mostIntersectingDragZone = null;

			foreach (DragZone dragZone in zones)
			{
				Rect docker = new Rect(new Point(dragZone.Left, dragZone.Top), new Size(dragZone.Width, dragZone.Height));
				if (docker.IntersectsWith(launcherPosition))
				{
					// we have SOME DRAG ZONE that we can reside in...
					if (mostIntersectingDragZone == null)
					{
						// The first intersecting zone becomes the baseline; on that same pass both
						// areas below are equal, so it stays chosen.
						mostIntersectingDragZone = dragZone;
					}

					// see how much they really intersect...
					Rect intersectingArea = docker;
					// Intersect shrinks the copy to the overlap, and the area is width times
					// height. Example: a 50x50 launcher whose left 20 pixels lie in a left zone
					// overlaps it by 20 x 50 = 1000.
					intersectingArea.Intersect(launcherPosition);
					double pendingIntersectionArea = intersectingArea.Width * intersectingArea.Height;

					Rect chosenDocker = new Rect(new Point(mostIntersectingDragZone.Left, mostIntersectingDragZone.Top), new Size(mostIntersectingDragZone.Width, mostIntersectingDragZone.Height));
					chosenDocker.Intersect(launcherPosition);
					double chosenIntersectionArea = chosenDocker.Width * chosenDocker.Height;

					// Only a strictly larger overlap replaces the current choice, so on a tie the
					// zone found earlier in the top, bottom, left, right order wins.
					if (pendingIntersectionArea > chosenIntersectionArea || chosenDocker == Rect.Empty)
                    {
						mostIntersectingDragZone = dragZone;
                    }
				}
			}

			return mostIntersectingDragZone;
		}
	} 
}
