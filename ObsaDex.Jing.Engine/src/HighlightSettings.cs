/*
 * The highlight tool's fill colour, kept in the settings XML as #AARRGGBB.
 */
using System.Windows.Media;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public class HighlightSettings
	{
		#region Fields

		/// <summary>
		/// Yellow until LoadSettings reads another colour.
		/// </summary>
		private Color _fillColor = Colors.Yellow;

		#endregion

		#region Constructor

		public HighlightSettings()
		{
		}

		#endregion

		#region Properties

		public Color FillColor
		{
		  get 
			{
				return _fillColor;
			}
			set
			{
				_fillColor = value;
			}
		}

		#endregion

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("HighlightSettings");
			// Written as text by PaintToolSettings.ColorToString, the form that ReadColor reads
			// back.
			writer.WriteAttributeString("FillColor", PaintToolSettings.ColorToString(_fillColor));
			writer.WriteEndElement();
		}

		public void LoadSettings(XPathNavigator navigator)
		{
			// The current colour is the fallback, so an element without FillColor keeps it.
			_fillColor = PaintToolSettings.ReadColor(navigator, "FillColor", _fillColor);
		}
	}
}
