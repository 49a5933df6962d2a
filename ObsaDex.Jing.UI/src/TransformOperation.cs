/*
 * Moves or resizes an existing draw object. Start keeps the object's place and size, Update moves
 * it along with the mouse, and End keeps the new place and size; Undo and Redo put back the one or
 * the other. The resizing adorners run it without Update while their thumbs change the size. An
 * ArrowLine's place and size are its two end points, any other object's its canvas position and
 * size.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
	public class TransformOperation : BaseOperation
	{
		private Point _lastPoint;
		private double[] _initialBounds;
		private double[] _resultBounds;

		public TransformOperation(PaintCanvas targetCanvas, IDrawObject targetObject, Point startPoint)
			: base(targetCanvas, startPoint)
		{
			_targetObject = targetObject;
			_lastPoint = startPoint;
		}

		public override void Start()
		{
			_initialBounds = GetBounds();
			base.Start();
		}

		public override void Update(Point endPoint)
		{
			_targetObject.Translate(new Point(endPoint.X - _lastPoint.X, endPoint.Y - _lastPoint.Y));
			_lastPoint = endPoint;
		}

		/// <summary>
		/// True only when the object kept its change and did move or change size.
		/// </summary>
		public override bool End()
		{
			bool ended = base.End();
			_resultBounds = GetBounds();
			for (int i = 0; i < _initialBounds.Length; i++)
			{
				if (!_initialBounds[i].Equals(_resultBounds[i]))
				{
					return ended;
				}
			}
			return false;
		}

		public override void Undo()
		{
			ApplyBounds(_initialBounds);
		}

		public override void Redo()
		{
			ApplyBounds(_resultBounds);
		}

		private double[] GetBounds()
		{
			ArrowLine arrow = _targetObject as ArrowLine;
			if (arrow != null)
			{
				return new double[] { arrow.X1, arrow.Y1, arrow.X2, arrow.Y2 };
			}
			FrameworkElement element = (FrameworkElement)_targetObject;
			return new double[] { Canvas.GetLeft(element), Canvas.GetTop(element), element.Width, element.Height };
		}

		private void ApplyBounds(double[] bounds)
		{
			_targetObject.OperationStarted();
			ArrowLine arrow = _targetObject as ArrowLine;
			if (arrow != null)
			{
				arrow.X1 = bounds[0];
				arrow.Y1 = bounds[1];
				arrow.X2 = bounds[2];
				arrow.Y2 = bounds[3];
			}
			else
			{
				FrameworkElement element = (FrameworkElement)_targetObject;
				Canvas.SetLeft(element, bounds[0]);
				Canvas.SetTop(element, bounds[1]);
				element.Width = bounds[2];
				element.Height = bounds[3];
			}
			_targetObject.OperationEnded();
			_targetCanvas.SelectDrawObject(_targetObject);
		}
	}
}
