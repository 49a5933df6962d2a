/*
 * Text tool settings: font colour, outline colour, font family and size, kept in the settings XML.
 */
using System.Windows.Media;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// The field defaults (black text, white outline, Arial, 16) stay in force when nothing was
	/// loaded or an attribute is missing.
	/// </summary>
	public class TextSettings
	{
		private Color _fontColor = Colors.Black;
		private Color _outlineColor = Colors.White;
		private FontFamily _fontFamily = new FontFamily("Arial");
		private double _fontSize = 16;

		public Color FontColor
		{
			get { return _fontColor; }
			set { _fontColor = value; }
		}

		public Color OutlineColor
		{
			get { return _outlineColor; }
			set { _outlineColor = value; }
		}

		public FontFamily FontFamily
		{
			get { return _fontFamily; }
			set { _fontFamily = value; }
		}

		public double FontSize
		{
			get { return _fontSize; }
			set { _fontSize = value; }
		}

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("TextSettings");
			// Colours go through PaintToolSettings.ColorToString so that LoadSettings can read
			// them back with PaintToolSettings.ReadColor.
			writer.WriteAttributeString("FontColor", PaintToolSettings.ColorToString(_fontColor));
			writer.WriteAttributeString("OutlineColor", PaintToolSettings.ColorToString(_outlineColor));
			writer.WriteAttributeString("FontFamily", _fontFamily.Source);
			// XmlConvert writes the number the same way in every culture, so 16.5 is stored as
			// "16.5".
			writer.WriteAttributeString("FontSize", XmlConvert.ToString(_fontSize));
			writer.WriteEndElement();
		}

		public void LoadSettings(XPathNavigator navigator)
		{
			// The current value is passed as the fallback, so a missing attribute leaves the
			// colour unchanged.
			_fontColor = PaintToolSettings.ReadColor(navigator, "FontColor", _fontColor);
			_outlineColor = PaintToolSettings.ReadColor(navigator, "OutlineColor", _outlineColor);
			string family = navigator.GetAttribute("FontFamily", string.Empty);
			// GetAttribute returns an empty string when the attribute is absent, and that case
			// keeps the current family.
			if (family.Length > 0)
			{
				_fontFamily = new FontFamily(family);
			}
			string size = navigator.GetAttribute("FontSize", string.Empty);
			if (size.Length > 0)
			{
				_fontSize = XmlConvert.ToDouble(size);
			}
		}
	}
}
