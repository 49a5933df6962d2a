/*
 * Keeps the rectangles of the visible top-level windows, in screen pixels, in the z-order
 * EnumWindows gives (topmost first), so the selection can snap to the window under the mouse.
 * A window the compositor hides (cloaked: another virtual desktop, a suspended app) is left out,
 * and a window's rectangle is its frame as drawn, without the invisible resizing borders.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using ObsaDex.Win32Interop;

namespace ObsaDex.Jing.UI
{
	public class WindowFinder
	{
		private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool IsWindowVisible(IntPtr hWnd);

		private const int DWMWA_EXTENDED_FRAME_BOUNDS = 9;
		private const int DWMWA_CLOAKED = 14;

		[DllImport("dwmapi.dll")]
		private static extern int DwmGetWindowAttribute(IntPtr hWnd, int attribute, out RECT value, int size);

		[DllImport("dwmapi.dll")]
		private static extern int DwmGetWindowAttribute(IntPtr hWnd, int attribute, out int value, int size);

		private readonly List<Rect> _windowRects = new List<Rect>();

		public WindowFinder()
		{
		}

		public void Refresh()
		{
			_windowRects.Clear();
			EnumWindows(AddWindow, IntPtr.Zero);
		}

		public void Clear()
		{
			_windowRects.Clear();
		}

		public Rect GetRectFromPoint(Point point)
		{
			foreach (Rect windowRect in _windowRects)
			{
				if (windowRect.Contains(point))
				{
					return windowRect;
				}
			}
			// Not Rect.Empty: the caller offsets the result, which Rect.Empty does not allow.
			return new Rect(point, new Size());
		}

		private bool AddWindow(IntPtr hWnd, IntPtr lParam)
		{
			if (!IsWindowVisible(hWnd))
			{
				return true;
			}
			int cloaked;
			if (DwmGetWindowAttribute(hWnd, DWMWA_CLOAKED, out cloaked, sizeof(int)) == 0 && cloaked != 0)
			{
				return true;
			}
			RECT rect;
			if (DwmGetWindowAttribute(hWnd, DWMWA_EXTENDED_FRAME_BOUNDS, out rect, Marshal.SizeOf(typeof(RECT))) != 0)
			{
				User32.GetWindowRect(hWnd, ref rect);
			}
			if (rect.Width > 0 && rect.Height > 0)
			{
				_windowRects.Add(new Rect(rect.Left, rect.Top, rect.Width, rect.Height));
			}
			return true;
		}
	}
}
