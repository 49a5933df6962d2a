/*
 * Native structs used by the UI, in their Win32 layout.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObsaDex.Win32Interop
{
	/// <summary>
	/// Win32 RECT (left, top, right, bottom); Width and Height are worked out from the edges.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int Left;
		public int Top;
		private int _right;
		private int _bottom;

		public int Width
		{
			get { return _right - Left; }
		}

		public int Height
		{
			get { return _bottom - Top; }
		}

		public Rectangle ToRectangle()
		{
			return new Rectangle(Left, Top, Width, Height);
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct APPBARDATA
	{
		internal uint cbSize;
		private IntPtr _hWnd;
		private uint _uCallbackMessage;
		public uint uEdge;
		public RECT rc;
		private IntPtr _lParam;
	}
}
