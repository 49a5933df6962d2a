/*
 * Gives the annotation tools one shared place to read and store their settings: the preview
 * window hands in the IPaintToolSettings of the preview implementation before any tool is used.
 */
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public static class ToolSettings
	{
		private static IPaintToolSettings _paintToolSettings;

		public static IPaintToolSettings PaintToolSettings
		{
			set { _paintToolSettings = value; }
		}

		public static ArrowSettings ArrowSettings
		{
			get { return _paintToolSettings.ArrowSettings; }
		}

		public static TextSettings TextSettings
		{
			get { return _paintToolSettings.TextSettings; }
		}

		public static RectangleSettings RectangleSettings
		{
			get { return _paintToolSettings.RectangleSettings; }
		}

		public static HighlightSettings HighlightSettings
		{
			get { return _paintToolSettings.HighlightSettings; }
		}
	}
}
