/*
 * Four corner thumbs that resize the adorned canvas element; a thumb on the left or top edge moves
 * that edge and keeps the opposite one in place. Each drag runs as a TransformOperation on the
 * PaintCanvas holding the element, so it can be undone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
	public class ResizingAdorner : Adorner
	{
		private const double ThumbSize = 10;
		/// <summary>
		/// Holds the four thumbs as this adorner's visual children. VisualChildrenCount and
		/// GetVisualChild expose them to WPF, without which they would not render or get input.
		/// </summary>
		private readonly VisualCollection _visuals;
		private readonly Thumb _topLeft;
		private readonly Thumb _topRight;
		private readonly Thumb _bottomLeft;
		private readonly Thumb _bottomRight;

		public ResizingAdorner(UIElement adornedElement)
			: base(adornedElement)
		{
			_visuals = new VisualCollection(this);
			// The flags say which edges a thumb moves: top-left moves both, while bottom-right
			// moves neither and grows the element right and down.
			_topLeft = CreateThumb(Cursors.SizeNWSE, true, true);
			_topRight = CreateThumb(Cursors.SizeNESW, false, true);
			_bottomLeft = CreateThumb(Cursors.SizeNESW, true, false);
			_bottomRight = CreateThumb(Cursors.SizeNWSE, false, false);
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
			// Each thumb is centred on a corner of the element's render size. For a 100×50
			// element, the bottom-right thumb covers (95,45) to (105,55).
			double width = AdornedElement.RenderSize.Width;
			double height = AdornedElement.RenderSize.Height;
			ArrangeThumb(_topLeft, 0, 0);
			ArrangeThumb(_topRight, width, 0);
			ArrangeThumb(_bottomLeft, 0, height);
			ArrangeThumb(_bottomRight, width, height);
			return finalSize;
		}

		private static void ArrangeThumb(Thumb thumb, double x, double y)
		{
			thumb.Arrange(new Rect(x - ThumbSize / 2, y - ThumbSize / 2, ThumbSize, ThumbSize));
		}

		private Thumb CreateThumb(Cursor cursor, bool movesLeft, bool movesTop)
		{
			Thumb thumb = new Thumb();
			thumb.Cursor = cursor;
			thumb.Width = ThumbSize;
			thumb.Height = ThumbSize;
			thumb.Background = Brushes.Navy;
			thumb.Opacity = 0.6;
			thumb.DragStarted += OnDragStarted;
			thumb.DragCompleted += OnDragCompleted;
			// The handler captures this thumb's movesLeft and movesTop, so one Resize method
			// serves all four thumbs.
			thumb.DragDelta += delegate(object sender, DragDeltaEventArgs e)
			{
				Resize(e.HorizontalChange, e.VerticalChange, movesLeft, movesTop);
			};
			_visuals.Add(thumb);
			return thumb;
		}

		/// <summary>
		/// An auto-sized element (Width NaN) starts from its actual size.
		/// </summary>
		private void Resize(double horizontalChange, double verticalChange, bool movesLeft, bool movesTop)
		{
			FrameworkElement element = (FrameworkElement)AdornedElement;
			double width = double.IsNaN(element.Width) ? element.ActualWidth : element.Width;
			double height = double.IsNaN(element.Height) ? element.ActualHeight : element.Height;
			// Dragging a left thumb 20 to the right on a width of 100 gives 80. The Max keeps at
			// least ThumbSize, so a 95 drag gives 10, not 5.
			double newWidth = Math.Max(ThumbSize, movesLeft ? width - horizontalChange : width + horizontalChange);
			double newHeight = Math.Max(ThumbSize, movesTop ? height - verticalChange : height + verticalChange);

			if (movesLeft)
			{
				// The left position shifts by the width actually lost (100→80 adds 20, or 90 when
				// clamped to 10), so the right edge stays where it was.
				Canvas.SetLeft(element, Canvas.GetLeft(element) + width - newWidth);
			}
			if (movesTop)
			{
				Canvas.SetTop(element, Canvas.GetTop(element) + height - newHeight);
			}
			element.Width = newWidth;
			element.Height = newHeight;
		}

		private PaintCanvas TargetCanvas
		{
			// The canvas is found through the element's visual parent, cast with as.
			get { return VisualTreeHelper.GetParent(AdornedElement) as PaintCanvas; }
		}

		private void OnDragStarted(object sender, DragStartedEventArgs e)
		{
			// The operation opens at drag start and closes at DragCompleted, so every DragDelta
			// resize in between falls inside it; the adorned element is cast to IDrawObject.
			TargetCanvas.StartOperation(new TransformOperation(TargetCanvas, (IDrawObject)AdornedElement, new Point()));
		}

		private void OnDragCompleted(object sender, DragCompletedEventArgs e)
		{
			TargetCanvas.EndOperation();
		}
	}
}
