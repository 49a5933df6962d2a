/*
 * The annotation tools' settings (arrow, highlight, frame and text), kept together in the settings
 * XML.
 */
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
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

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("PaintToolSettings");
			_arrowSettings.SaveSettings(writer);
			_highlightSettings.SaveSettings(writer);
			_rectangleSettings.SaveSettings(writer);
			_textSettings.SaveSettings(writer);
			writer.WriteEndElement();
		}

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
	}
}
