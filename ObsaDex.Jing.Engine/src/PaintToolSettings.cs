/*
 * The annotation tools' settings (arrow, highlight, frame and text), kept together in the settings
 * XML.
 */
using System.Globalization;
using System.Windows.Media;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Owns one settings object per tool for its whole life, and the getters hand out those same
	/// instances, so callers change them in place.
	/// </summary>
	public class PaintToolSettings : IPaintToolSettings
	{
		private ArrowSettings _arrowSettings = new ArrowSettings();
		private HighlightSettings _highlightSettings = new HighlightSettings();
		private RectangleSettings _rectangleSettings = new RectangleSettings();
		private TextSettings _textSettings = new TextSettings();

		public ArrowSettings ArrowSettings
		{
			get { return _arrowSettings; }
		}

		public HighlightSettings HighlightSettings
		{
			get { return _highlightSettings; }
		}

		public RectangleSettings RectangleSettings
		{
			get { return _rectangleSettings; }
		}

		public TextSettings TextSettings
		{
			get { return _textSettings; }
		}

		/// <summary>
		/// Each tool writes itself inside the one PaintToolSettings element, in the order arrow,
		/// highlight, rectangle, text.
		/// </summary>
		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("PaintToolSettings");
			_arrowSettings.SaveSettings(writer);
			_highlightSettings.SaveSettings(writer);
			_rectangleSettings.SaveSettings(writer);
			_textSettings.SaveSettings(writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The navigator must stand on the PaintToolSettings element, because the children are
		/// looked up relative to it; a tool whose element is absent keeps its current values.
		/// </summary>
		public void LoadSettings(XPathNavigator navigator)
		{
			XPathNavigator node = navigator.SelectSingleNode("ArrowSettings");
			if (node != null) _arrowSettings.LoadSettings(node);
			node = navigator.SelectSingleNode("HighlightSettings");
			if (node != null) _highlightSettings.LoadSettings(node);
			node = navigator.SelectSingleNode("RectangleSettings");
			if (node != null) _rectangleSettings.LoadSettings(node);
			node = navigator.SelectSingleNode("TextSettings");
			if (node != null) _textSettings.LoadSettings(node);
		}

		/// <summary>
		/// A colour as the tools' settings keep it: #AARRGGBB.
		/// </summary>
		internal static string ColorToString(Color color)
		{
			// Each channel is two upper-case hex digits with alpha first, so opaque red (A 255, R
			// 255, G 0, B 0) gives #FFFF0000.
			return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
		}

		internal static Color ReadColor(XPathNavigator navigator, string name, Color value)
		{
			string text = navigator.GetAttribute(name, string.Empty);
			// An absent or empty attribute returns the fallback value; otherwise ColorConverter
			// parses text such as #FFFF0000 and throws on text it cannot read.
			return text.Length == 0 ? value : (Color)ColorConverter.ConvertFromString(text);
		}
	}
}
