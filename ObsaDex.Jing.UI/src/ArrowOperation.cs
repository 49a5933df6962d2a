/*
 * Draws an arrow by dragging: Start puts an ArrowLine of the arrow tool's colour at the mouse-down
 * point, and Update moves its head to the mouse.
 */
using System.Windows;

namespace ObsaDex.Jing.UI
{
	public class ArrowOperation : BaseDrawOperation
	{
		public ArrowOperation(PaintCanvas targetCanvas, Point startPoint)
			: base(targetCanvas, startPoint)
		{
		}

		public override void Start()
		{
			ArrowLine arrow = new ArrowLine();
			arrow.X1 = _startPoint.X;
			arrow.Y1 = _startPoint.Y;
			arrow.X2 = _startPoint.X;
			arrow.Y2 = _startPoint.Y;
			arrow.ChangeColor(ToolSettings.ArrowSettings.DrawColor);

			_targetObject = arrow;
			_targetCanvas.Children.Add(arrow);

			base.Start();
		}

		public override void Update(Point endPoint)
		{
			ArrowLine arrow = (ArrowLine)_targetObject;
			arrow.X2 = endPoint.X;
			arrow.Y2 = endPoint.Y;
		}

		public override void DeleteObject()
		{
			_targetCanvas.Children.Remove(_targetObject as UIElement);
		}
	}
}
