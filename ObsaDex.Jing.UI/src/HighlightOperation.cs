/*
 * Draws a highlight by dragging a rectangle in the highlighter's fill colour.
 */
using System.Windows;

namespace ObsaDex.Jing.UI
{
	public class HighlightOperation : FrameOperation
	{
		public HighlightOperation(PaintCanvas targetCanvas, Point startPoint)
			: base(targetCanvas, startPoint)
		{
		}

		protected override FrameObject CreateObject()
		{
			HighlightObject highlight = new HighlightObject();
			highlight.ChangeColor(ToolSettings.HighlightSettings.FillColor);
			return highlight;
		}
	}
}
