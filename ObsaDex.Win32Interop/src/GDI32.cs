/*
 * gdi32.dll calls used by the UI: window-shape regions and the screen's pixels per inch.
 */
using System;
using System.Runtime.InteropServices;

namespace ObsaDex.Win32Interop
{
	public static class GDI32
	{
		/// <summary>
		/// Only the mode this UI needs is declared; RGN_OR makes the destination the union of both
		/// source regions.
		/// </summary>
		public enum CombineRgnStyles
		{
			RGN_OR = 2
		}

		/// <summary>
		/// Pixels per logical inch across and down the screen, which is 96 at 100% scaling.
		/// </summary>
		public enum DeviceCap
		{
			LOGPIXELSX = 88,
			LOGPIXELSY = 90
		}

		/// <summary>
		/// The last two arguments are the width and height of the ellipse that rounds each corner.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int w, int h);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

		[DllImport("gdi32.dll")]
		public static extern int CombineRgn(IntPtr hrgnDst, IntPtr hrgnSrc1, IntPtr hrgnSrc2, CombineRgnStyles iMode);

		/// <summary>
		/// A region handed to a window by SetWindowRgn belongs to the system and must not be
		/// deleted here.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, DeviceCap index);
	}
}
