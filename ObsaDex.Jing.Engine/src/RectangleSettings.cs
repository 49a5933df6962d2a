/*
 * The frame tool's stroke colour, kept in the settings XML as #AARRGGBB.
 */
using System.Xml.XPath;
using System.Windows.Media;
using System.Xml;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Holds the frame tool's stroke colour, red until settings are loaded, which SaveSettings
	/// writes as a RectangleSettings element and LoadSettings reads back through the
	/// PaintToolSettings colour helpers.
	/// </summary>
	public class RectangleSettings
	{
		Color _strokeColor = Colors.Red;

		public RectangleSettings()
		{
		}

		public Color StrokeColor
		{
			get { return _strokeColor; }
			set { _strokeColor = value; }
		}

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("RectangleSettings");
			writer.WriteAttributeString("StrokeColor", PaintToolSettings.ColorToString(_strokeColor));
			writer.WriteEndElement();
		}

		public void LoadSettings(XPathNavigator navigator)
		{
			// Passes ReadColor the same StrokeColor attribute name that SaveSettings writes,
			// together with the current colour.
			_strokeColor = PaintToolSettings.ReadColor(navigator, "StrokeColor", _strokeColor);
		}
	}
}
