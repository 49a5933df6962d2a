/*
 * Event data carrying a hot-key KeyGesture. The constructor stores nothing, and HotKeyGesture
 * always returns null.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace ObsaDex.Jing.Engine
{
	public class SetCaptureKeyArgs : EventArgs
	{
		KeyGesture _hotKeyGesture;
		public SetCaptureKeyArgs( KeyGesture hotKeyGesture ) {}
		public KeyGesture HotKeyGesture { get { return null; } }
	}
}
