/*
 * Extends KeyGesture with XML save and load hooks for a hot key.
 */
using System.Windows.Input;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine {
	public partial class HotKeyGesture : KeyGesture {
		/// <summary>
		/// Runs once before the type is first used and sets _currentVersion to 1.
		/// </summary>
		private static uint _currentVersion;

		static HotKeyGesture() {
			_currentVersion = 1u;
		}

		public HotKeyGesture(Key key, ModifierKeys modifiers) : base(key, modifiers) {
		}

		public void SaveSettings(XmlWriter writer) {
		}

		public static HotKeyGesture LoadSettings(XPathNavigator xNav) {
			return null;
		}
	}
}
