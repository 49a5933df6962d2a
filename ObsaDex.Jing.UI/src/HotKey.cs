/*
 * Wraps the Win32 hotkey calls for WPF. Gestures become virtual-key codes that are registered or
 * unregistered on a window handle under a caller-chosen id. Incoming hotkey lParams are matched
 * back to a gesture, and gestures are formatted as text with a localized Print Screen name.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using ObsaDex.Win32Interop;
using Keys = System.Windows.Forms.Keys;

namespace ObsaDex.Jing.UI
{
	public static class HotKey
	{
		public static bool UnRegisterHotkey( IntPtr hWnd, int id )
		{
			return User32.UnregisterHotKey( hWnd, id );
		}

		public static bool UnRegisterHotkey( Window window, int id )
		{
			// WindowInteropHelper returns IntPtr.Zero until the window's handle exists, so the
			// Window overloads need a window that already has one.
			IntPtr hwnd = new WindowInteropHelper( window ).Handle;
			return User32.UnregisterHotKey( hwnd, id );
		}

		public static bool RegisterHotkey( KeyGesture gesture, IntPtr hWnd, int id )
		{
			int virtualKeyCode = GetVirtualKeyCode( gesture.Key );

			return User32.RegisterHotKey( hWnd, id, gesture.Modifiers, virtualKeyCode );
		}

		public static bool RegisterHotkey( KeyGesture gesture, Window window, int id )
		{
			IntPtr hWnd = new WindowInteropHelper( window ).Handle;
			return HotKey.RegisterHotkey( gesture, hWnd, id );
		}

		/// <summary>
		/// Converts through KeyInterop into Windows Forms Keys, then masks with Keys.KeyCode to drop
		/// modifier bits.
		/// </summary>
		public static int GetVirtualKeyCode( Key key ) {
			Keys keys = (Keys)KeyInterop.VirtualKeyFromKey( key );
			keys &= Keys.KeyCode;
			return (int)keys;
		}

		public static bool DoesMatchLParam( KeyGesture gesture, IntPtr lParam ) {
			int lParamInt = (int)lParam;
			int gestureKeyCode = GetVirtualKeyCode( gesture.Key );
			if (gesture.Key == Key.None) {
				return false;
			}
			// A WM_HOTKEY lParam holds the virtual key in its high word and the modifiers in its
			// low word, and only the low byte is compared here. Example: Ctrl+Shift is
			// ModifierKeys 6, so the low byte must be 6.
			return (((lParamInt >> 16) == gestureKeyCode) && ((lParamInt & 255) == (int)gesture.Modifiers));
		}

		// based on KeyGestureConverter.KeyGestureToString except that
		// it adds the localized print screen text (and that's it).
		public static string KeyGestureToString( KeyGesture keyGesture ) {
			return KeyGestureToString( keyGesture.Key, keyGesture.Modifiers );
		}
		/// <summary>
		/// Example: Control with Key.Snapshot gives "Ctrl+" plus the localized Print Screen text,
		/// while no modifiers with Key.None gives an empty string.
		/// </summary>
		public static string KeyGestureToString( Key key, ModifierKeys modifiers ) {
			System.Windows.Input.ModifierKeysConverter modifierKeysConverter = new System.Windows.Input.ModifierKeysConverter();
			string result = modifierKeysConverter.ConvertToString(modifiers);
			if( result.Length > 0 ) {
				result = result + "+";
			}
			if( key == Key.Snapshot ) {
				result = result + App.GetResourceString("PrintScreen");
			} else if( key != Key.None ) {
				result = result + key.ToString();
			}
			return result;
		}
	}
}
