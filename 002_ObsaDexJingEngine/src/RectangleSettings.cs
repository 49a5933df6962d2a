/*
 * Holds a rectangle stroke colour with XML save and load hooks. The setter and both hooks do
 * nothing, so StrokeColor always reads default(Color).
 */
using System.Xml.XPath;
using System.Windows.Media;
using System.Xml;

namespace ObsaDex.Jing.Engine
{
	public class RectangleSettings
	{
		Color _strokeColor;

		public RectangleSettings()
		{
		}

		public Color StrokeColor
		{
			get { return _strokeColor; }
			set {}
		}

		public void SaveSettings(XmlWriter writer)
		{
		}

		public void LoadSettings(XPathNavigator navigator)
		{
		}
	}
}
