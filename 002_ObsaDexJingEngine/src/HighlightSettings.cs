using System.Windows.Media;
using System.Windows.Ink;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public class HighlightSettings
	{
		#region Fields

		private Color _fillColor;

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
				return Color.FromArgb(0,0,0,0);
			}
			set
			{
			}
		}

		#endregion

		public void SaveSettings(XmlWriter writer)
		{
		}

		public void LoadSettings(XPathNavigator navigator)
		{
		}
	}
}
