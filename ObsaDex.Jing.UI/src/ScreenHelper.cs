/*
 * Maps a window rectangle in unscaled coordinates to a Windows Forms Screen, and converts between
 * screens and indexes into Screen.AllScreens. Screen working areas go through
 * ScaleUI.TranslateDownScaleRectangle before they are compared with the window. The WPF
 * virtual-screen bounds serve as the desktop check. Both desktop methods throw
 * OutOfDesktopBoundsException when the window or screen falls outside those bounds.
 */
using System.Windows;
using System.Windows.Forms;

namespace ObsaDex.Jing.UI
{
	static class ScreenHelper
	{
		/// <summary>
		/// Find the DESKTOP screen the given window, window position, is located mostly on
		/// </summary>
		/// <param name="windowPosition">NONSCALED rect of window</param>
		/// <exception cref="OutOfDesktopBoundsException">The given window is completely outside the desktop bounds</exception>
		/// <returns>Screen containing window</returns>
		internal static Screen DesktopScreenCurrentlyIn(Rect windowPosition)
		{
			var desktopBounds = new Rect(SystemParameters.VirtualScreenLeft,
			                             SystemParameters.VirtualScreenTop,
			                             SystemParameters.VirtualScreenWidth,
			                             SystemParameters.VirtualScreenHeight);

			// if the window position is outside the desktop...
			if (!desktopBounds.IntersectsWith(windowPosition))
			{
				throw new OutOfDesktopBoundsException();
			}

			return ScreenContaining(windowPosition);
		}

		/// <summary>
		/// Find the screen the given window is located mostly on
		/// </summary>
		/// <param name="windowPosition">NONSCALED rect of window</param>
		/// <returns></returns>
		internal static Screen ScreenContaining(Rect windowPosition)
		{
			// The primary screen is returned when no screen's working area overlaps the window.
			var foundScreen = Screen.PrimaryScreen;
			foreach (var screen in Screen.AllScreens)
			{
				// See which display the window is currently on
				var bounds = ScaleUI.TranslateDownScaleRectangle(screen.WorkingArea);
				var rectBounds = new Rect(bounds.Left, bounds.Top, bounds.Width, bounds.Height);

				// check for intersection of window/desktop
				if (!rectBounds.IntersectsWith(windowPosition))
				{
					continue;
				}

				var newRect = rectBounds;
				newRect.Intersect(windowPosition);
				var area = (newRect.Width * newRect.Height);

				// The best screen's overlap is recomputed on each pass rather than stored.
				var oldScreenBounds =
					ScaleUI.TranslateDownScaleRectangle(foundScreen.WorkingArea);
				var oldScreenArea = new Rect(oldScreenBounds.Left, oldScreenBounds.Top,
				                             oldScreenBounds.Width, oldScreenBounds.Height);
				oldScreenArea.Intersect(windowPosition);
				var oldScreenAreaNum = (oldScreenArea.Width * oldScreenArea.Height);

				// If the window misses the current best screen, the intersection is Rect.Empty,
				// whose width and height are negative infinity, making its area positive infinity;
				// the Empty test lets any overlapping screen win then. Ties keep the earlier
				// screen. Example: a 200x100 window with 150 pixels on a second screen and 50 on
				// the primary gives 15000 against 5000, so the second screen wins.
				if (area <= oldScreenAreaNum && oldScreenArea != Rect.Empty)
				{
					continue;
				}
				foundScreen = screen;
			}
			return foundScreen;
		}

		internal static uint GetScreenIndexFromScreen(Screen screen)
		{
			// Returns Screen.AllScreens.Length when nothing matches, an index that
			// DesktopScreenFromIndex rejects.
			uint i = 0;
			for (; i < Screen.AllScreens.Length; ++i)
			{
				if (Screen.AllScreens[i] != screen)
				{
					continue;
				}
				break;
			}
			return i;
		}

		/// <summary>
		/// Gets the screen matching the given <paramref name="screenIndex"/>. Ensures given screen is
		/// inside the desktop bounds, if it is not an exception is thrown.
		/// </summary>
		/// <param name="screenIndex">Index of Screen.AllScreens</param>
		/// <returns>Screen matching given index</returns>
		internal static Screen DesktopScreenFromIndex(uint screenIndex)
		{
			// This range check guarantees the loop below finds a screen, so screen is not null
			// after it.
			if (screenIndex >= Screen.AllScreens.Length)
			{
				throw new OutOfDesktopBoundsException("screenIndex did not map to a screen ");
			}

			Screen screen = null;
			var allScreens = Screen.AllScreens;
			for (uint currentIndex = 0; currentIndex < allScreens.Length; ++currentIndex)
			{
				if (currentIndex == screenIndex)
				{
					screen = (allScreens[currentIndex]);
					break;
				}
			}

			var screenBounds = ScaleUI.TranslateDownScaleRectangle(screen.WorkingArea);
			var foundRect = new Rect(screenBounds.Left, screenBounds.Top,
			                         screenBounds.Width, screenBounds.Height);

			// The whole working area must lie inside the virtual screen, not just overlap it as in
			// DesktopScreenCurrentlyIn.
			var desktopBounds = new Rect(SystemParameters.VirtualScreenLeft,
			                             SystemParameters.VirtualScreenTop,
			                             SystemParameters.VirtualScreenWidth,
			                             SystemParameters.VirtualScreenHeight);

			// Ensure that this screen is part of the desktop, 
			// as it sometimes casues problems later in the program (Jing hangs)
			if (!desktopBounds.Contains(foundRect))
			{
				throw new OutOfDesktopBoundsException("The Screen matching screenIndex is not inside the desktop bounds");
			}

			return screen;
		}

	}
}
