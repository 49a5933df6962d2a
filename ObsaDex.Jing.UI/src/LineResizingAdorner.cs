/*
 * Two thumbs on the ends of an ArrowLine: one drags X1/Y1, the other X2/Y2. Each drag runs as a
 * TransformOperation on the PaintCanvas holding the arrow, so it can be undone. The thumbs follow
 * every change of the end points, a move of the whole arrow included.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
	public class LineResizingAdorner : Adorner
	{
		private const double ThumbSize = 10;
		private readonly ArrowLine _arrow;
		private readonly VisualCollection _visuals;
		private readonly Thumb _startThumb;
		private readonly Thumb _endThumb;

		public LineResizingAdorner(ArrowLine adornedElement)
			: base(adornedElement)
		{
			_arrow = adornedElement;
			_visuals = new VisualCollection(this);
			_startThumb = CreateThumb();
			_startThumb.DragDelta += OnStartDragDelta;
			_endThumb = CreateThumb();
			_endThumb.DragDelta += OnEndDragDelta;

			// Watching all four end-point properties re-arranges the thumbs whenever any code sets
			// X1, Y1, X2 or Y2, not only when a thumb is dragged.
			foreach (DependencyProperty property in new DependencyProperty[] { ArrowLine.X1Property, ArrowLine.Y1Property, ArrowLine.X2Property, ArrowLine.Y2Property })
			{
				DependencyPropertyDescriptor.FromProperty(property, typeof(ArrowLine)).AddValueChanged(_arrow, OnEndPointChanged);
			}
		}

		private void OnEndPointChanged(object sender, EventArgs e)
		{
			// InvalidateArrange makes WPF run ArrangeOverride again, which places the thumbs on
			// the new end points.
			InvalidateArrange();
		}

		protected override int VisualChildrenCount
		{
			get { return _visuals.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return _visuals[index];
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// Each thumb is centred on its end point: for X1 = 100 and Y1 = 40 the 10-unit thumb's
			// rectangle starts at (95, 35).
			_startThumb.Arrange(new Rect(_arrow.X1 - ThumbSize / 2, _arrow.Y1 - ThumbSize / 2, ThumbSize, ThumbSize));
			_endThumb.Arrange(new Rect(_arrow.X2 - ThumbSize / 2, _arrow.Y2 - ThumbSize / 2, ThumbSize, ThumbSize));
			return finalSize;
		}

		private Thumb CreateThumb()
		{
			Thumb thumb = new Thumb();
			thumb.Cursor = Cursors.SizeAll;
			thumb.Width = ThumbSize;
			thumb.Height = ThumbSize;
			thumb.Background = Brushes.Navy;
			thumb.Opacity = 0.6;
			thumb.DragStarted += OnDragStarted;
			thumb.DragCompleted += OnDragCompleted;
			// Adding the thumb to _visuals makes it a visual child through VisualChildrenCount and
			// GetVisualChild; without that it would neither render nor take the mouse.
			_visuals.Add(thumb);
			return thumb;
		}

		private void OnStartDragDelta(object sender, DragDeltaEventArgs e)
		{
			_arrow.X1 += e.HorizontalChange;
			_arrow.Y1 += e.VerticalChange;
		}

		private void OnEndDragDelta(object sender, DragDeltaEventArgs e)
		{
			_arrow.X2 += e.HorizontalChange;
			_arrow.Y2 += e.VerticalChange;
		}

		private PaintCanvas TargetCanvas
		{
			// The canvas is looked up from the arrow's current visual parent on every use instead
			// of being stored.
			get { return VisualTreeHelper.GetParent(_arrow) as PaintCanvas; }
		}

		private void OnDragStarted(object sender, DragStartedEventArgs e)
		{
			// Drag start opens a TransformOperation and drag completion ends it, so all the
			// DragDelta moves in between form one undoable step.
			TargetCanvas.StartOperation(new TransformOperation(TargetCanvas, _arrow, new Point()));
		}

		private void OnDragCompleted(object sender, DragCompletedEventArgs e)
		{
			TargetCanvas.EndOperation();
		}
	}
}
