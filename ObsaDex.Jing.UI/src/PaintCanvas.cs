/*
 * The annotation surface of ImagePreview: the capture is its background, and the mouse draws,
 * selects and moves draw objects on it. Every change runs as an IOperation: Start, Update while
 * the mouse drags, End; an operation whose End returns true goes on the undo stack and clears the
 * redo stack, while a draw operation whose End returns false deletes the object it made. Undo and
 * Redo move operations between the two stacks.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ObsaDex.Jing.UI
{
	public class PaintCanvas : Canvas
	{
		public enum ToolModes
		{
			Invalid,
			ArrowTool,
			TextTool,
			ShapeTool,
			HighlighterTool
		}

		private readonly Stack<IOperation> _undoStack = new Stack<IOperation>();
		private readonly Stack<IOperation> _redoStack = new Stack<IOperation>();
		private IOperation _currentOperation;
		private IDrawObject _selectedObject;
		private BitmapSource _backgroundImage;

		/// <summary>
		/// Focusable, so that a press on the canvas takes the keys from the title and text boxes
		/// and Delete, Ctrl+Z and Ctrl+Y reach the window's command bindings.
		/// </summary>
		public PaintCanvas()
		{
			Focusable = true;
			FocusVisualStyle = null;
		}

		public ToolModes ToolMode { get; set; }

		public BitmapSource BackgroundImage
		{
			get { return _backgroundImage; }
			set
			{
				_backgroundImage = value;
				Background = new ImageBrush(value);
			}
		}

		/// <summary>
		/// An edit that was undone again leaves the capture as it was.
		/// </summary>
		public bool CaptureIsChanged
		{
			get { return _undoStack.Count > 0; }
		}

		/// <summary>
		/// Renders the canvas, drawings included, at the background's pixel size. A VisualBrush
		/// leaves out the canvas's own down-scaling layout transform.
		/// </summary>
		public BitmapSource RenderCanvas()
		{
			DeselectDrawingObject();

			int width = _backgroundImage.PixelWidth;
			int height = _backgroundImage.PixelHeight;
			VisualBrush brush = new VisualBrush(this);
			brush.ViewboxUnits = BrushMappingMode.Absolute;
			brush.Viewbox = new Rect(RenderSize);

			DrawingVisual visual = new DrawingVisual();
			using (DrawingContext context = visual.RenderOpen())
			{
				context.DrawRectangle(brush, null, new Rect(0, 0, width, height));
			}
			RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
			bitmap.Render(visual);
			bitmap.Freeze();
			return bitmap;
		}

		public bool CanDelete()
		{
			return _selectedObject != null && _currentOperation == null;
		}

		public bool CanUndo()
		{
			return _undoStack.Count > 0 && _currentOperation == null;
		}

		public bool CanRedo()
		{
			return _redoStack.Count > 0 && _currentOperation == null;
		}

		public void DeleteSelectedObject()
		{
			IDrawObject target = _selectedObject;
			DeselectDrawingObject();
			StartOperation(new DeleteOperation(this, target));
			EndOperation();
		}

		public void Undo()
		{
			DeselectDrawingObject();
			IOperation operation = _undoStack.Pop();
			operation.Undo();
			_redoStack.Push(operation);
		}

		public void Redo()
		{
			DeselectDrawingObject();
			IOperation operation = _redoStack.Pop();
			operation.Redo();
			_undoStack.Push(operation);
		}

		public void ChangeSelectedObjectColor(Color color)
		{
			if (_selectedObject != null && _selectedObject.PaintColor != color)
			{
				StartOperation(new ColorOperation(this, _selectedObject, _selectedObject.PaintColor, color));
				EndOperation();
			}
		}

		public void DeselectDrawingObject()
		{
			if (_selectedObject != null)
			{
				_selectedObject.OnDeselected();
				_selectedObject = null;
			}
		}

		public void SelectDrawObject(IDrawObject drawObject)
		{
			if (_selectedObject != drawObject)
			{
				DeselectDrawingObject();
			}
			_selectedObject = drawObject;
			drawObject.OnSelected();
		}

		/// <summary>
		/// Also used by the resizing adorners, whose thumbs lie outside the canvas.
		/// </summary>
		internal void StartOperation(IOperation operation)
		{
			_currentOperation = operation;
			operation.Start();
		}

		/// <summary>
		/// Ends the running operation and selects what it acted on, if that is still shown. Redo
		/// operations dropped by a new change delete the objects they made, which no remaining
		/// operation can reach any more.
		/// </summary>
		internal void EndOperation()
		{
			IOperation operation = _currentOperation;
			if (operation == null)
			{
				return;
			}
			_currentOperation = null;

			if (operation.End())
			{
				_undoStack.Push(operation);
				foreach (IOperation dropped in _redoStack)
				{
					IDrawOperation droppedDraw = dropped as IDrawOperation;
					if (droppedDraw != null)
					{
						droppedDraw.DeleteObject();
					}
				}
				_redoStack.Clear();
			}
			else if (operation is IDrawOperation)
			{
				((IDrawOperation)operation).DeleteObject();
				return;
			}

			UIElement target = operation.TargetDrawObject as UIElement;
			if (target != null && target.Visibility == Visibility.Visible)
			{
				SelectDrawObject(operation.TargetDrawObject);
				TextBubble bubble = target as TextBubble;
				if (bubble != null && operation is TextOperation)
				{
					bubble.TextControl.Focus();
				}
			}
		}

		/// <summary>
		/// A press on a draw object selects and moves it, except inside the text of the selected
		/// text bubble, where the press is left to the text box. A press elsewhere starts the
		/// current tool.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonDown(e);
			if (_currentOperation != null)
			{
				return;
			}

			Point position = e.GetPosition(this);
			IDrawObject hitObject = FindDrawObject(e.OriginalSource as DependencyObject);
			TextBubble bubble = hitObject as TextBubble;
			if (bubble != null && bubble == _selectedObject && IsInside(e.OriginalSource as DependencyObject, bubble.TextControl))
			{
				return;
			}

			Focus();
			if (hitObject != null)
			{
				SelectDrawObject(hitObject);
				StartOperation(new TransformOperation(this, hitObject, position));
			}
			else
			{
				DeselectDrawingObject();
				IOperation operation = CreateToolOperation(position);
				if (operation == null)
				{
					return;
				}
				StartOperation(operation);
			}
			if (!CaptureMouse())
			{
				EndOperation();
			}
			e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_currentOperation != null && IsMouseCaptured)
			{
				_currentOperation.Update(e.GetPosition(this));
			}
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (IsMouseCaptured)
			{
				ReleaseMouseCapture();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Losing the capture for any reason, the button going up included, ends the operation.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);
			EndOperation();
		}

		private IOperation CreateToolOperation(Point startPoint)
		{
			switch (ToolMode)
			{
				case ToolModes.ArrowTool:
					return new ArrowOperation(this, startPoint);
				case ToolModes.TextTool:
					return new TextOperation(this, startPoint);
				case ToolModes.ShapeTool:
					return new FrameOperation(this, startPoint);
				case ToolModes.HighlighterTool:
					return new HighlightOperation(this, startPoint);
			}
			return null;
		}

		/// <summary>
		/// Walks up from the pressed element to the canvas child holding it. Text content
		/// elements are not visuals, so their logical parent is taken instead.
		/// </summary>
		private IDrawObject FindDrawObject(DependencyObject source)
		{
			while (source != null)
			{
				DependencyObject parent = (source is Visual) ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
				if (parent == this)
				{
					UIElement child = source as UIElement;
					if (child != null && child.Visibility == Visibility.Visible)
					{
						return source as IDrawObject;
					}
					return null;
				}
				source = parent;
			}
			return null;
		}

		private static bool IsInside(DependencyObject source, DependencyObject ancestor)
		{
			while (source != null && source != ancestor)
			{
				source = (source is Visual) ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
			}
			return source != null;
		}
	}
}
