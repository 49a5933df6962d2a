/*
 * Groups arrow, highlight, rectangle and text tool settings, loaded through an XPathNavigator and
 * saved through an XmlWriter.
 */
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine {
	public interface IPaintToolSettings {
		ArrowSettings ArrowSettings { get; }
		void LoadSettings(XPathNavigator navigator);
		HighlightSettings HighlightSettings { get; }
		RectangleSettings RectangleSettings { get; }
		void SaveSettings(XmlWriter writer);
		TextSettings TextSettings { get; }
	}
}
