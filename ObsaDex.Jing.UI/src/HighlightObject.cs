/*
 * A highlight drawn on a capture: a half-transparent filled rectangle without outline or shadow.
 */
using System.Windows;
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
	public class HighlightObject : FrameObject
	{
		public HighlightObject()
		{
			BorderThickness = new Thickness(0);
			Opacity = 0.5;
		}

		public override bool OperationEnded()
		{
			return Width > 3 || Height > 3;
		}

		public override void ChangeColor(Color color)
		{
			Background = new SolidColorBrush(color);
		}

		public override Color PaintColor
		{
			get { return (Background as SolidColorBrush).Color; }
		}
	}
}
