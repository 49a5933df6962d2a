/*
 * shell32.dll call used by the UI: the taskbar's rectangle and edge.
 */
using System;
using System.Runtime.InteropServices;

namespace ObsaDex.Win32Interop
{
	public static class Shell32
	{
		public enum AppBarMessage : uint
		{
			ABM_GETTASKBARPOS = 5,
			GetTaskbarPos = ABM_GETTASKBARPOS
		}

		public enum TaskBarEdge : uint
		{
			ABE_LEFT = 0,
			ABE_TOP = 1,
			ABE_RIGHT = 2,
			ABE_BOTTOM = 3
		}

		/// <summary>
		/// Callers pass a fresh APPBARDATA, so cbSize is filled in here before the shell reads it.
		/// </summary>
		public static IntPtr SHAppBarMessage(AppBarMessage dwMessage, ref APPBARDATA pData)
		{
			pData.cbSize = (uint)Marshal.SizeOf<APPBARDATA>();
			return NativeSHAppBarMessage(dwMessage, ref pData);
		}

		[DllImport("shell32.dll", EntryPoint = "SHAppBarMessage")]
		private static extern IntPtr NativeSHAppBarMessage(AppBarMessage dwMessage, ref APPBARDATA pData);
	}
}
