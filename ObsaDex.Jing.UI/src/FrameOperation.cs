/*
 * Draws a frame by dragging a rectangle, like BlurOperation. HighlightOperation reuses it with
 * another object.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
	public class FrameOperation : BaseDrawOperation
	{
		public FrameOperation(PaintCanvas targetCanvas, Point startPoint)
			: base(targetCanvas, startPoint)
		{
		}

		public override void Start()
		{
			FrameObject frame = CreateObject();
			// The frame starts at zero size, and FrameObject.OperationEnded returns false until
			// width or height passes 3, so a click without a drag ends with nothing worth keeping.
			frame.Width = 0;
			frame.Height = 0;
			Canvas.SetLeft(frame, _startPoint.X);
			Canvas.SetTop(frame, _startPoint.Y);

			_targetObject = frame;
			_targetCanvas.Children.Add(frame);

			base.Start();
		}

		public override void Update(Point endPoint)
		{
			RefreshBounds(endPoint);
		}

		public override void DeleteObject()
		{
			_targetCanvas.Children.Remove(_targetObject as UIElement);
		}

		/// <summary>
		/// Subclasses override only this factory; HighlightOperation returns a HighlightObject in
		/// its fill colour while Start, Update and DeleteObject stay shared.
		/// </summary>
		protected virtual FrameObject CreateObject()
		{
			FrameObject frame = new FrameObject();
			frame.ChangeColor(ToolSettings.RectangleSettings.StrokeColor);
			return frame;
		}
	}
}
