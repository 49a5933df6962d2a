/*
 * Event data carrying the new capture hot key.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace ObsaDex.Jing.Engine
{
	public class SetCaptureKeyArgs : EventArgs
	{
		KeyGesture _hotKeyGesture;
		public SetCaptureKeyArgs( KeyGesture hotKeyGesture ) { _hotKeyGesture = hotKeyGesture; }
		public KeyGesture HotKeyGesture { get { return _hotKeyGesture; } }
	}
}
