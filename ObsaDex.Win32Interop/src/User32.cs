/*
 * user32.dll calls used by the UI: hotkeys, window rectangle, position and region, cursor position,
 * messages and the screen device context.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace ObsaDex.Win32Interop
{
	public static class User32
	{
		/// <summary>
		/// MOD_ flags of RegisterHotKey; the same values as System.Windows.Input.ModifierKeys.
		/// </summary>
		[Flags]
		public enum KeyModifier : uint
		{
			Alt = 1,
			Control = 2,
			Shift = 4
		}

		public enum WindowMessage
		{
			WM_SYSCOMMAND = 0x112,
			/// <summary>
			/// Sent to the window that registered a hotkey; wParam carries the id given to
			/// RegisterHotKey.
			/// </summary>
			WM_HOTKEY = 0x312
		}

		[Flags]
		public enum SetWindowPosFlags : uint
		{
			/// <summary>
			/// With NoSize the cx and cy arguments are ignored, so the call only moves the window
			/// to X and Y.
			/// </summary>
			NoSize = 1
		}

		/// <summary>
		/// This overload takes WPF ModifierKeys directly; its flag values equal KeyModifier's, so
		/// both overloads send the same bits.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, ModifierKeys fsModifiers, int vk);

		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifier fsModifiers, int vk);

		/// <summary>
		/// hWnd and id must be the same pair that was passed to RegisterHotKey.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		/// <summary>
		/// SetLastError lets a failure be read with Marshal.GetLastWin32Error straight after the
		/// call.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetCursorPos(ref POINT lpPoint);

		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SetWindowPosFlags uFlags);

		/// <summary>
		/// After a successful call the system owns hRgn, so the caller must not delete it or use it
		/// again.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, [MarshalAs(UnmanagedType.Bool)] bool bRedraw);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, WindowMessage Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// IntPtr.Zero gives the device context of the whole screen, which GDI32.GetDeviceCaps can
		/// query for pixels per inch.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		/// <summary>
		/// Each context from GetDC must be released with the same hWnd it was obtained for.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
	}
}
