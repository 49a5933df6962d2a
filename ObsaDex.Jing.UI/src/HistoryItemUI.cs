/*
 * Draws a selectable history entry from DrawingVisuals kept in one VisualCollection: two rounded
 * background shapes, a centred name-and-size line and four square buttons. OnLoaded builds every
 * visual once from Width and Height, so both must be set before the element loads. After that,
 * Refresh mostly changes only Opacity to show or hide parts according to IsSelected and
 * SelectionCount; it also rebuilds the text. Mouse handlers hit-test the visuals and skip any with
 * zero opacity, so hidden buttons cannot be pressed. A button raises its routed event only when
 * the press and the release land on the same visual, and hovering a button sends the matching
 * ToolTips entry to ToolTipManager.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ObsaDex.Jing.UI
{
	class HistoryItemUI : FrameworkElement
	{
		#region Class Properties
		/// <summary>
		/// Used only when the text visual is built. A change triggers Refresh, which rebuilds the
		/// text in the new brush.
		/// </summary>
		public Brush TextBrush
		{
			get { return (Brush)GetValue(TextBrushProperty); }
			set { SetValue(TextBrushProperty, value); }
		}

		/// <summary>
		/// Selection shows the borders and the buttons. Deselection hides everything except the
		/// text.
		/// </summary>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}


		/// <summary>
		/// Any count above 1 replaces the view, share and delete buttons with the single
		/// multi-delete button. A count of 0 or 1 gives the single-selection set.
		/// </summary>
		public int SelectionCount
		{
			get { return (int) GetValue(SelectionCountProperty); }
			set { SetValue(SelectionCountProperty, value); }
		}

		HistoryItemFont _font = new HistoryItemFont();
		/// <summary>
		/// Only Family and Size are read, when the text is measured and drawn. A new value shows at
		/// the next text rebuild.
		/// </summary>
		internal HistoryItemFont Font
		{
			get { return _font; }
			set { _font = value; }
		}

		/// <summary>
		/// Side length of each square button. It is also part of every button's vertical position:
		/// Height minus 20 minus a 7 margin.
		/// </summary>
		double ButtonSize
		{
			get { return 20.0; }
		}

		HistoryItemBrushes _brushes = new HistoryItemBrushes();
		/// <summary>
		/// Read only while the visuals are first drawn in OnLoaded. Replacing it after load does
		/// not repaint anything.
		/// </summary>
		internal HistoryItemBrushes ItemBrushes
		{
			get { return _brushes; }
			set { _brushes = value; }
		}

		HistoryItemToolTips _toolTips;
		/// <summary>
		/// Starts null and is read in OnMouseMove whenever the pointer is over a visible button. It
		/// must be assigned before then.
		/// </summary>
		internal HistoryItemToolTips ToolTips
		{
			get { return _toolTips; }
			set { _toolTips = value; }
		}

		/// <summary>
		/// Trimmed and combined with FileSize each time the text is rebuilt. Neither property has a
		/// change callback, so new values appear only at the next Refresh.
		/// </summary>
		public string FileName
		{
			get { return (string)GetValue(FileNameProperty); }
			set { SetValue(FileNameProperty, value); }
		}

		public string FileSize
		{
			get { return (string)GetValue(FileSizeProperty); }
			set { SetValue(FileSizeProperty, value); }
		}

		#endregion //Class Properties

		#region Class Events
		/// <summary>
		/// These four bubbling routed events are raised only from OnMouseLeftButtonUp, after a
		/// completed click on the matching button.
		/// </summary>
		public event RoutedEventHandler ViewButtonClick
		{
			add { AddHandler(ViewButtonClickEvent, value); }
			remove { RemoveHandler(ViewButtonClickEvent, value); }
		}

		public event RoutedEventHandler ShareButtonClick
		{
			add { AddHandler(ShareButtonClickEvent, value); }
			remove { RemoveHandler(ShareButtonClickEvent, value); }
		}

		public event RoutedEventHandler DeleteButtonClick
		{
			add { AddHandler(DeleteButtonClickEvent, value); }
			remove { RemoveHandler(DeleteButtonClickEvent, value); }
		}

		public event RoutedEventHandler MultiDeleteButtonClick
		{
			add { AddHandler(MultiDeleteButtonClickEvent, value); }
			remove { RemoveHandler(MultiDeleteButtonClickEvent, value); }
		}
		
		void FireViewButtonClick()
		{
			RaiseEvent(new RoutedEventArgs(HistoryItemUI.ViewButtonClickEvent, this));
		}

		void FireShareButtonClick()
		{
			RaiseEvent(new RoutedEventArgs(HistoryItemUI.ShareButtonClickEvent, this));
		}

		void FireDeleteButtonClick()
		{
			RaiseEvent(new RoutedEventArgs(HistoryItemUI.DeleteButtonClickEvent, this));
		}

		void FireMultiDeleteButtonClick()
		{
			RaiseEvent(new RoutedEventArgs(HistoryItemUI.MultiDeleteButtonClickEvent, this));
		}
		#endregion //Class Events
		#region Constructors
		/// <summary>
		/// The collection is parented to this element so its visuals join the visual tree. Drawing
		/// waits for Loaded so that Width and Height are available.
		/// </summary>
		public HistoryItemUI()
		{
			_visuals = new VisualCollection(this);
			Loaded += OnLoaded;
		}

		/// <summary>
		/// Forwards the static dependency-property callback to the instance that changed.
		/// </summary>
		private static void IsSelected_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			bool bNewState = (bool)e.NewValue;
			bool bOldState = (bool) e.OldValue;
			if (bOldState != bNewState)
			{
				HistoryItemUI item = (HistoryItemUI)o;
				item.OnIsSelectedChanged(bNewState);
			}
		}

		private static void SelectionCount_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			int n = (int)e.NewValue;
			int n0 = (int)e.OldValue;
			if (n0 != n)
			{
				HistoryItemUI item = (HistoryItemUI)o;
				item.OnSelectionCountChanged(n);
			}
		}

		/// <summary>
		/// Compares brush references, so assigning a different brush object with the same colour
		/// still triggers a refresh.
		/// </summary>
		private static void TextBrush_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			Brush brush = (Brush)e.NewValue;
			Brush brush0 = (Brush)e.OldValue;
			if (brush0 != brush)
			{
				HistoryItemUI item = (HistoryItemUI)o;
				item.OnTextBrushChanged(brush);
			}
		}

		internal void OnIsSelectedChanged(bool newValue)
		{
			Refresh();
		}

		internal void OnSelectionCountChanged(int selectionCount)
		{
			Refresh();
		}

		internal void OnTextBrushChanged(Brush textBrush)
		{
			Refresh();
		}

		/// <summary>
		/// Add order sets paint and hit-test order: later visuals sit on top. Multi-delete is added
		/// after the view button it overlaps, so it is topmost in that spot. Refresh then applies
		/// the current selection state to the fresh visuals.
		/// </summary>
		void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (_visuals.Count == 0)
			{
				_visuals.Add(DrawUpperBorder());
				_visuals.Add(DrawLowerBorder());
				_visuals.Add(DrawFileSizeAndNameText());

				_visuals.Add(DrawViewButton());
				_visuals.Add(DrawShareButton());
				_visuals.Add(DrawDeleteButton());
				_visuals.Add(DrawMultiDeleteButton());

				Refresh();
			}
		}
		#endregion //Constructors

		#region Class Methods
		/// <summary>
		/// DrawVisible and DrawHidden each check IsSelected again, so exactly one of them does any
		/// work.
		/// </summary>
		void Refresh()
		{
			if(IsSelected)
				DrawVisible();
			else
				DrawHidden();
		}

		#region Static Buttons

		/// <summary>
		/// Created once; later calls return the cached visual. It fills the top 80% of the element.
		/// With Width 200 and Height 60, the rectangle runs from (0,0) to (200,48) with corner
		/// radius 6.
		/// </summary>
		DrawingVisual DrawUpperBorder()
		{
			if (_upperBorder == null)
			{
				_upperBorder = new DrawingVisual();
				using (DrawingContext dc = _upperBorder.RenderOpen())
				{
					dc.DrawRoundedRectangle(ItemBrushes.Background, null, new Rect(new Point(0.0, 0.0),
						new Point(Width, 0.8 * Height)), 6.0, 6.0);
				}
			}
			return _upperBorder;
		}

		/// <summary>
		/// Draws a tab under the left half of the element that overlaps the upper shape's bottom
		/// edge. With Height 60, step is 15, so the tab runs from y 43.5 to 58.5 and spans half the
		/// width.
		/// </summary>
		DrawingVisual DrawLowerBorder()
		{
			if (_lowerBorder == null)
			{
				_lowerBorder = new DrawingVisual();
				using (DrawingContext dc = _lowerBorder.RenderOpen())
				{
					double step = 0.25 * Height;
					dc.DrawRoundedRectangle(ItemBrushes.Background, null, new Rect(0.0, 0.8 * Height - (0.3 * step), 0.5 * Width, step), 6.0, 6.0);
				}
			}
			return _lowerBorder;
		}

		/// <summary>
		/// Sits 5 from the left edge. With Height 60 its top is 60 - 20 - 7 = 33.
		/// </summary>
		DrawingVisual DrawViewButton()
		{
			if (_viewButton == null)
			{
				_viewButton = new DrawingVisual();
				using (DrawingContext dc = _viewButton.RenderOpen())
				{
					dc.DrawRectangle(ItemBrushes.ViewButtonBrush, null, new Rect(5.0, Height - ButtonSize - 7.0, ButtonSize, ButtonSize));
				}
			}
			return _viewButton;
		}

		/// <summary>
		/// Centred in the left half: its centre is 0.25 * Width. With Width 200 the left edge is
		/// 0.5 * (100 - 20) = 40.
		/// </summary>
		DrawingVisual DrawShareButton()
		{
			if (_shareButton == null)
			{
				_shareButton = new DrawingVisual();
				using (DrawingContext dc = _shareButton.RenderOpen())
				{
					dc.DrawRectangle(ItemBrushes.ShareButtonBrush, null, new Rect(0.5 * (0.5 * Width - ButtonSize), Height - ButtonSize - 7.0, ButtonSize, ButtonSize));
				}
			}
			return _shareButton;
		}

		/// <summary>
		/// Its right edge ends 5 short of the middle. With Width 200 it spans x 75 to 95.
		/// </summary>
		DrawingVisual DrawDeleteButton()
		{
			if (_deleteButton == null)
			{
				_deleteButton = new DrawingVisual();
				using (DrawingContext dc = _deleteButton.RenderOpen())
				{
					dc.DrawRectangle(ItemBrushes.DeleteButtonBrush, null, new Rect(0.5 * Width - ButtonSize - 5.0,
						Height - ButtonSize - 7.0, ButtonSize, ButtonSize));
				}
			}
			return _deleteButton;
		}

		/// <summary>
		/// Occupies the view button's rectangle in the delete brush. It starts at zero opacity so
		/// it is neither drawn nor hit until several items are selected.
		/// </summary>
		DrawingVisual DrawMultiDeleteButton()
		{
			if (_multiDeleteButton == null)
			{
				_multiDeleteButton = new DrawingVisual();
				using (DrawingContext dc = _multiDeleteButton.RenderOpen())
				{
					dc.DrawRectangle(ItemBrushes.DeleteButtonBrush, null, new Rect(5.0, Height - ButtonSize - 7.0, ButtonSize, ButtonSize));
				}
				_multiDeleteButton.Opacity = 0.0;
			}
			return _multiDeleteButton;
		}
		#endregion //Static Buttons

		#region Text
		/// <summary>
		/// Centre alignment makes the x coordinate the middle of the text. The top is placed so the
		/// text's bottom sits a quarter of its own height above the upper border's bottom edge.
		/// With Height 60 and a text height of 16, y is 48 - 20 = 28.
		/// </summary>
		DrawingVisual DrawFileSizeAndNameText()
		{
			if (_fileSizeAndNameText == null)
			{
				_fileSizeAndNameText = new DrawingVisual();
				using (DrawingContext dc = _fileSizeAndNameText.RenderOpen())
				{
					string text = GenerateFileNameAndSizeString();
					FormattedText formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture,
											FlowDirection.LeftToRight, Font.Family, Font.Size, TextBrush);
					formattedText.TextAlignment = TextAlignment.Center;
					Point pt = new Point(0.5*Width, 0.8*Height - formattedText.Height - (0.25*formattedText.Height));
					dc.DrawText(formattedText, pt);
				}
			}
			return _fileSizeAndNameText;
		}
		#endregion //Text

		#region Visibility

		/// <summary>
		/// Bringing the borders to full opacity also makes them hit-testable again, although hits
		/// on them never count as button presses.
		/// </summary>
		void DrawVisible()
		{
			if (IsSelected)
			{
				if (SelectionCount > 1)
					DrawMultipleSelected();
				else
					DrawSingleSelected();

				if (_upperBorder != null)
					_upperBorder.Opacity = 1.0;

				if (_lowerBorder != null)
					_lowerBorder.Opacity = 1.0;

                //odd, but I have to remove the visual and recreate it because simply
                //redrawing "bolds" the text...
				if (_fileSizeAndNameText != null)
				{
					// Removing and re-adding moves the text to the end of the collection, above
					// the buttons in paint order. Rebuilding also picks up the current FileName,
					// FileSize, Font and TextBrush. This runs only once OnLoaded has created the
					// text.
					_visuals.Remove(_fileSizeAndNameText);
					_fileSizeAndNameText = null;
					_visuals.Add(DrawFileSizeAndNameText());
					_fileSizeAndNameText.Opacity = 1.0;
				}

			}
		}

		/// <summary>
		/// The text stays at full opacity; only the borders and buttons go to zero.
		/// </summary>
		void DrawHidden()
		{
			if (!IsSelected)
			{
				if (_upperBorder != null)
					_upperBorder.Opacity = 0.0;

				if (_lowerBorder != null)
					_lowerBorder.Opacity = 0.0;

				if (_viewButton != null)
					_viewButton.Opacity = 0.0;

				if (_shareButton != null)
					_shareButton.Opacity = 0.0;

				if (_deleteButton != null)
					_deleteButton.Opacity = 0.0;

                if (_multiDeleteButton != null)
					_multiDeleteButton.Opacity = 0.0;

                //odd, but I have to remove the visual and recreate it because simply
                //redrawing "bolds" the text...
                if (_fileSizeAndNameText != null)
                {
                    _visuals.Remove(_fileSizeAndNameText);
                    _fileSizeAndNameText = null;
                    _visuals.Add(DrawFileSizeAndNameText());
                    _fileSizeAndNameText.Opacity = 1.0;
                }
			}
		}

		/// <summary>
		/// Zero opacity also removes these buttons from hit-testing through
		/// IgnoreTransparentVisualsFilter.
		/// </summary>
		void DrawMultipleSelected()
		{
			if (_viewButton != null)
				_viewButton.Opacity = 0.0;
			if (_shareButton != null)
				_shareButton.Opacity = 0.0;
			if (_deleteButton != null)
				_deleteButton.Opacity = 0.0;
			if (_multiDeleteButton != null)
				_multiDeleteButton.Opacity = 1.0;
		}

		void DrawSingleSelected()
		{
			if (_viewButton != null)
				_viewButton.Opacity = 1.0;
			if (_shareButton != null)
				_shareButton.Opacity = 1.0;
			if (_deleteButton != null)
				_deleteButton.Opacity = 1.0;
			if (_multiDeleteButton != null)
				_multiDeleteButton.Opacity = 0.0;
		}
		#endregion //Visibility

		#region Button Pressing

		/// <summary>
		/// Press feedback. At 0.45 the button is still non-zero, so it remains hit-testable for the
		/// release.
		/// </summary>
		void DrawVisualPressed()
		{
			if (_pressedVisual != null)
				_pressedVisual.Opacity = 0.45;
		}

		/// <summary>
		/// Resets whichever visual was pressed to full opacity, even when the release falls outside
		/// it.
		/// </summary>
		void DrawVisualUnpressed()
		{
			if (_pressedVisual != null)
				_pressedVisual.Opacity = 1.0;
		}
		#endregion //Button Pressing

		#region Text

		/// <summary>
		/// Measures the full text in the current font and estimates an average character width from
		/// it. The space separator guarantees at least one character, so the division is defined.
		/// The overflow beyond Width - 24 becomes a count of characters to cut, plus 3.
		/// </summary>
		string GenerateFileNameAndSizeString()
		{
			string fileName = FileName.Trim(); 
			string sizeText = FileSize.Trim(); 
			string text = string.Format("{0} {1}", fileName, sizeText);
							
		    FormattedText formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, 
			    FlowDirection.LeftToRight, Font.Family, Font.Size, TextBrush);
          
			// Example: 30 characters measuring 180 give 6 per character. With Width 150 the budget
			// is 126, so the overflow of 54 becomes 9 characters, and 12 after the buffer.
			double charWidth = formattedText.Width/text.Length;
			double distBetweenButtons = Width - 24.0;
			int nChars2Chop = 0;
			if (formattedText.Width > distBetweenButtons)
				nChars2Chop = (int)Math.Ceiling((formattedText.Width - distBetweenButtons) / charWidth);

			//Adding a few more just for buffer space
			nChars2Chop += 3;

			string formattedFileName = fileName;
			// A count above 3 means the text actually overflowed. With a 20-character name and a
			// count of 12, the first 8 characters are kept and followed by an ellipsis. Names
			// shorter than the count fall through to the branches below.
			if (fileName.Length >= nChars2Chop && fileName.Length > 0 && nChars2Chop > 3)
			{
				formattedFileName = new string(fileName.ToCharArray(0, fileName.Length - nChars2Chop));
				formattedFileName = formattedFileName.Trim();
				text = string.Format("{0}... {1}", formattedFileName, sizeText);
			}
			else if (fileName.Length >= 14)
			{
				text = string.Format("{0}... {1}", formattedFileName, sizeText);
			}
			else
			{
				// Short names that fit are separated from the size by a tab instead of a space.
				text = string.Format("{0}\t{1}", formattedFileName, sizeText);
			}

			return text;
		}
		#endregion //Text

		#region HitTesting

		/// <summary>
		/// The bounds check comes first, and VisualTreeHelper does the hit test. The result arrives
		/// through the callback's write to _pressedVisual rather than as a return value.
		/// </summary>
		DrawingVisual MouseLeftDownHitTest(Point pt)
		{
			DrawingVisual button = null;
			Rect rect = new Rect(0.0, 0.0, Width, Height);
			if (rect.Contains(pt))
			{
				// Perform the hit test against a given portion of the visual object tree.
				VisualTreeHelper.HitTest(this,
					IgnoreTransparentVisualsFilter,
					MouseLeftButtonDownHitTestResult,
					new PointHitTestParameters(pt));

				button = _pressedVisual;
			}

			return button;
		}

		/// <summary>
		/// Called for each hit from top to bottom. Non-button hits such as the text or borders
		/// reset the field and continue, and the first button found stops the walk.
		/// </summary>
		HitTestResultBehavior MouseLeftButtonDownHitTestResult(HitTestResult result)
		{
			// Retrieve the result of the hit test.
			HitTestResultBehavior behavior = HitTestResultBehavior.Continue;
			_pressedVisual = null;
			DrawingVisual hit = result.VisualHit as DrawingVisual;
			if (hit != null)
			{
				if (hit == _viewButton || hit == _shareButton || hit == _deleteButton || hit == _multiDeleteButton )
				{
					_pressedVisual = hit;
					behavior = HitTestResultBehavior.Stop;
				}
			}

			return behavior;
		}

		/// <summary>
		/// Because of mouse capture, a release outside the element still arrives here. The bounds
		/// check then rejects it, so no event fires.
		/// </summary>
		DrawingVisual MouseLeftUpHitTest(Point pt)
		{
			DrawingVisual button = null;
			Rect rect = new Rect(0.0, 0.0, Width, Height);
			if (rect.Contains(pt))
			{
				// Perform the hit test against a given portion of the visual object tree.
				VisualTreeHelper.HitTest(this,
					IgnoreTransparentVisualsFilter,
					MouseLeftButtonUpHitTestResult,
					new PointHitTestParameters(pt));

				button = _clickedVisual;
			}

			return button;
		}

		/// <summary>
		/// A release counts only on the same visual that received the press. Pressing one button
		/// and releasing over another yields no click.
		/// </summary>
		HitTestResultBehavior MouseLeftButtonUpHitTestResult(HitTestResult result)
		{
			// Retrieve the result of the hit test.
			HitTestResultBehavior behavior = HitTestResultBehavior.Continue;
			_clickedVisual = null;
			DrawingVisual hit = result.VisualHit as DrawingVisual;
			if (hit != null && hit == _pressedVisual)
			{
				behavior = HitTestResultBehavior.Stop;
				_clickedVisual = hit;
			}

			return behavior;
		}

		/// <summary>
		/// Same walk as the press callback, but it records the hovered button for tooltip
		/// selection.
		/// </summary>
		HitTestResultBehavior MouseMoveHitTestResult(HitTestResult result)
		{
			// Retrieve the result of the hit test.
			HitTestResultBehavior behavior = HitTestResultBehavior.Continue;
			_hoveredVisual = null;
			DrawingVisual hit = result.VisualHit as DrawingVisual;
			if (hit != null)
			{	
				if (hit == _viewButton || hit == _shareButton || hit == _deleteButton || hit == _multiDeleteButton )
				{
					_hoveredVisual = hit;
					behavior = HitTestResultBehavior.Stop;
				}
			}

			return behavior;
		}

		/// <summary>
		/// Skipping zero-opacity visuals keeps hidden buttons and the borders of an unselected item
		/// out of every hit test, including the overlap of multi-delete and view.
		/// </summary>
		HitTestFilterBehavior IgnoreTransparentVisualsFilter(DependencyObject potentialTarget)
		{
			HitTestFilterBehavior behavior = HitTestFilterBehavior.Continue;
			DrawingVisual visual = potentialTarget as DrawingVisual;
			if (visual != null && visual.Opacity == 0.0)
				behavior = HitTestFilterBehavior.ContinueSkipSelfAndChildren;

			return behavior;
		}
		#endregion //HitTesting

		#region Overidden Methods
		/// <summary>
		/// These two overrides expose _visuals to WPF as this element's children for rendering and
		/// hit-testing.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return _visuals.Count; }
		}

		/// <summary>
		/// WPF asks for indexes below VisualChildrenCount; anything else throws.
		/// </summary>
		protected override Visual GetVisualChild(int index)
		{
			if (index < 0 || index >= _visuals.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}

			return _visuals[index];
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			Point pt = e.GetPosition(this);

			DrawingVisual pressedVisual = MouseLeftDownHitTest(pt);
			if (pressedVisual != null)
			{
				Focus();  //bad... used because the scrollview captures the mouse 
				//  and we must take the manual focus for keyboard commands
				ToolTipManager.Hide();
				if (e.ButtonState == MouseButtonState.Pressed)
				{
					//capture the left mouse button to click this thing.
					CaptureMouse();
					if (IsMouseCaptured)
					{
						if (e.ButtonState == MouseButtonState.Pressed)
						{
							DrawVisualPressed();
							e.Handled = true;
						}
						else
						{
							ReleaseMouseCapture();
						}
					}
				}
			}

			// The base call always runs, whether or not a button was hit.
			base.OnMouseLeftButtonDown(e);
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			// Undims first, because the release can land anywhere.
			DrawVisualUnpressed();
			Point pt = e.GetPosition(this);
			DrawingVisual clickedVisual = MouseLeftUpHitTest(pt);
			if(clickedVisual != null)
			{
				if (clickedVisual == _viewButton)
					FireViewButtonClick();
				else if (clickedVisual == _shareButton)
					FireShareButtonClick();
				else if (clickedVisual == _deleteButton)
					FireDeleteButtonClick();
				else if (clickedVisual == _multiDeleteButton)
					FireMultiDeleteButtonClick();
				// Clearing both fields means a later stray release cannot repeat the click.
				_pressedVisual = null;
				_clickedVisual = null;
				e.Handled = true;
			}

			// Capture is released in every case, clicked or not.
			if (IsMouseCaptured)
			{
				ReleaseMouseCapture();
			}

			base.OnMouseLeftButtonUp(e);
		}

		/// <summary>
		/// Tooltip content is chosen only while no left button is held, so a drag over buttons
		/// shows none.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point pt = e.GetPosition(this);
			Rect rect = new Rect(0.0, 0.0, Width, Height);
			if (rect.Contains(pt))
			{
				Object newSource = null;
				VisualTreeHelper.HitTest(this,
					IgnoreTransparentVisualsFilter,
					MouseMoveHitTestResult,
					new PointHitTestParameters(pt));
				if (_hoveredVisual != null && Mouse.LeftButton != MouseButtonState.Pressed)
				{
					if (_hoveredVisual == _viewButton)
						newSource = ToolTips.ViewToolTip;
					else if (_hoveredVisual == _shareButton)
						newSource = ToolTips.ShareToolTip;
					else if (_hoveredVisual == _deleteButton)
						newSource = ToolTips.DeleteToolTip;
					else if (_hoveredVisual == _multiDeleteButton)
						newSource = ToolTips.MultiDeleteToolTip;
					
					_hoveredVisual = null;
				}
				// Called on every move inside the bounds. It passes null when the pointer is over
				// no visible button or the left button is down.
				ToolTipManager.Move(newSource);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			// Leaving the element always passes null, whatever is hovered.
			ToolTipManager.Move(null);
			base.OnMouseLeave(e);
		}
		
		#endregion //Overridden Methods
		#endregion //Class Methods

		#region Member Data
		/// <summary>
		/// Order in this collection is both paint order and reverse hit-test order.
		/// </summary>
		VisualCollection _visuals;

		//The object is made up of 3 main components...
		DrawingVisual _upperBorder;
		DrawingVisual _lowerBorder;

		//The buttons
		DrawingVisual _viewButton;
		DrawingVisual _shareButton;
		DrawingVisual _deleteButton;
		DrawingVisual _multiDeleteButton;

		//The text
		DrawingVisual _fileSizeAndNameText;
		/// <summary>
		/// Set by the press hit test, compared against on release and cleared after a click.
		/// </summary>
		DrawingVisual _pressedVisual;
		DrawingVisual _clickedVisual;
		/// <summary>
		/// Cleared once a tooltip has been chosen from it.
		/// </summary>
		DrawingVisual _hoveredVisual;
		#endregion //Member Data

		#region Member Dependency Properties
		/// <summary>
		/// Defaults to a black brush; its change callback refreshes the item.
		/// </summary>
		public static readonly DependencyProperty TextBrushProperty =
				DependencyProperty.Register("TextBrush",
				typeof(System.Windows.Media.Brush),
				typeof(HistoryItemUI),
				new System.Windows.PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black),
					new PropertyChangedCallback(TextBrush_Changed)));

		/// <summary>
		/// Defaults to false, so after loading only the text is visible.
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty =
				DependencyProperty.Register("IsSelected",
				typeof(System.Boolean),
				typeof(HistoryItemUI),
				new System.Windows.FrameworkPropertyMetadata(false,
					FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(IsSelected_Changed)));

		/// <summary>
		/// Defaults to 0, which shows the single-selection buttons once selected.
		/// </summary>
		public static readonly DependencyProperty SelectionCountProperty =
				DependencyProperty.Register("SelectionCount",
				typeof(int),
				typeof(HistoryItemUI),
				new System.Windows.FrameworkPropertyMetadata(0,
					FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(SelectionCount_Changed)));

		/// <summary>
		/// Both strings default to empty. They are trimmed when the text is built, so they must not
		/// be set to null.
		/// </summary>
		public static readonly DependencyProperty FileNameProperty =
				DependencyProperty.Register("FileName",
				typeof(string),
				typeof(HistoryItemUI),
				new System.Windows.PropertyMetadata(string.Empty));

		public static readonly DependencyProperty FileSizeProperty =
				DependencyProperty.Register("FileSize",
				typeof(string),
				typeof(HistoryItemUI),
				new System.Windows.PropertyMetadata(string.Empty));
        #endregion //Member Dependency Properties
        #region Member Routed Events
        public static readonly RoutedEvent ViewButtonClickEvent =
			EventManager.RegisterRoutedEvent("ViewButtonClick",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(HistoryItemUI));

		public static readonly RoutedEvent ShareButtonClickEvent =
			EventManager.RegisterRoutedEvent("ShareButtonClick",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(HistoryItemUI));

		public static readonly RoutedEvent DeleteButtonClickEvent =
			EventManager.RegisterRoutedEvent("DeleteButtonClick",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(HistoryItemUI));

		public static readonly RoutedEvent MultiDeleteButtonClickEvent =
			EventManager.RegisterRoutedEvent("MultiDeleteButtonClick",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(HistoryItemUI));
		#endregion //Member Routed Events
	}

	/// <summary>
	/// Brush set for the item's visuals. The background is a fully opaque solid colour built in the
	/// constructor, and each button has its own solid brush.
	/// </summary>
	class HistoryItemBrushes
	{
		Brush _background;
		public Brush Background
		{
            get { return _background; }
            set { _background = value; }
		}

		Brush _viewButtonBrush = new SolidColorBrush(Colors.Green);
		public Brush ViewButtonBrush
		{
			get { return _viewButtonBrush; }
			set { _viewButtonBrush = value; }
		}

		Brush _shareButtonBrush = new SolidColorBrush(Colors.Red);
		public Brush ShareButtonBrush
		{
			get { return _shareButtonBrush; }
			set { _shareButtonBrush = value; }
		}

		Brush _deleteButtonBrush = new SolidColorBrush(Colors.Blue);
		public Brush DeleteButtonBrush
		{
			get { return _deleteButtonBrush; }
			set { _deleteButtonBrush = value; }
		}

        public HistoryItemBrushes()
		{
        	Color c = new Color();
			c.A = 255;
			c.R = 255;
			c.G = 208;
			c.B = 42;

			_background = new SolidColorBrush(c);
		}
	}

	/// <summary>
	/// Style, Weight and Stretch hold default structs and are used only when the constructor builds
	/// Family. Setting them later does not change Family, which is the only typeface the item
	/// reads.
	/// </summary>
	class HistoryItemFont
	{
		double _fontSize;
		FontStyle _fontStyle;
		FontWeight _fontWeight;
		FontStretch _fontStretch;
		Typeface _typeface;
		public double Size
		{
			get { return _fontSize; }
			set { _fontSize = value; }
		}
		public FontStyle Style
		{
			get { return _fontStyle; }
			set { _fontStyle = value; }
		}
		public FontWeight Weight
		{
			get { return _fontWeight; }
			set { _fontWeight = value; }
		}
		public FontStretch Stretch
		{
			get { return _fontStretch; }
			set { _fontStretch = value; }
		}
		public Typeface Family
		{
			get { return _typeface; }
			set { _typeface = value; }
		}

		public HistoryItemFont()
		{
			_fontSize = 11.0;
			_fontStyle = new FontStyle();
			_fontWeight = new FontWeight();
			_fontStretch = new FontStretch();
			_typeface = new Typeface(SystemFonts.MessageFontFamily, _fontStyle, _fontWeight, _fontStretch);
		}
	}

	/// <summary>
	/// Holder for the tooltip content of each button. Values are passed to ToolTipManager unchanged
	/// and stay null until set.
	/// </summary>
	class HistoryItemToolTips
	{
		object _viewButtonToolTip;
		object _shareButtonToolTip;
		object _deleteButtonToolTip;
		object _multiDeleteButtonToolTip;

		public object ViewToolTip
		{
			get { return _viewButtonToolTip; }
			set { _viewButtonToolTip = value; }
		}
		public object ShareToolTip
		{
			get { return _shareButtonToolTip; }
			set { _shareButtonToolTip = value; }
		}
		public object DeleteToolTip
		{
			get { return _deleteButtonToolTip; }
			set { _deleteButtonToolTip = value; }
		}
		public object MultiDeleteToolTip
		{
			get { return _multiDeleteButtonToolTip; }
			set { _multiDeleteButtonToolTip = value; }
		}

		public HistoryItemToolTips()
		{
		}
	}
}
