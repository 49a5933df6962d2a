/*
 * Extends KeyGesture with XML save and load for a hot key: <HotKeyGesture Version Key Modifiers/>.
 * KeyGesture refuses a letter or digit without Ctrl, Alt or Windows (NotSupportedException).
 */
using System;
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
			writer.WriteStartElement("HotKeyGesture");
			writer.WriteAttributeString("Version", XmlConvert.ToString(_currentVersion));
			writer.WriteAttributeString("Key", Key.ToString());
			writer.WriteAttributeString("Modifiers", Modifiers.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Makes the gesture from the HotKeyGesture element xNav stands on.
		/// </summary>
		public static HotKeyGesture LoadSettings(XPathNavigator xNav) {
			string version = xNav.GetAttribute("Version", string.Empty);
			if (version.Length > 0 && XmlConvert.ToUInt32(version) > _currentVersion) {
				throw new FutureVersionException("The hot key was saved by a newer version.");
			}
			Key key = (Key)Enum.Parse(typeof(Key), xNav.GetAttribute("Key", string.Empty));
			ModifierKeys modifiers = (ModifierKeys)Enum.Parse(typeof(ModifierKeys), xNav.GetAttribute("Modifiers", string.Empty));
			return new HotKeyGesture(key, modifiers);
		}
	}
}
