/*
 * Keeps the rectangles of the visible top-level windows, in screen pixels, in the z-order
 * EnumWindows gives (topmost first), so the selection can snap to the window under the mouse.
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
			RECT rect = new RECT();
			if (IsWindowVisible(hWnd) && User32.GetWindowRect(hWnd, ref rect) && rect.Width > 0 && rect.Height > 0)
			{
				_windowRects.Add(new Rect(rect.Left, rect.Top, rect.Width, rect.Height));
			}
			return true;
		}
	}
}
