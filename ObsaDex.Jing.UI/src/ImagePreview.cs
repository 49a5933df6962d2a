/*
 * Shows a fresh capture in a borderless preview window where the user titles it and draws
 * annotations on a PaintCanvas before choosing an output. The constructor loads the capture and
 * shared tool settings into the canvas. OnLoaded centres the content once layout sizes exist, and
 * UpdateSize reshapes the window into a union of GDI regions on every resize. Three switches map
 * each tool mode to the colour property that tool uses, and they must stay in step. OnClosing
 * hands the title, a change flag and the rendered canvas to _previewWindowHelper before the base
 * class runs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Win32;
using ObsaDex.Jing.Dialog;
using ObsaDex.Jing.Engine;
using ObsaDex.Win32Interop;
using Point=System.Windows.Point;
using Size=System.Windows.Size;
using System.Diagnostics;
using System.IO;

namespace ObsaDex.Jing.UI {
	/// <summary>
	/// Interaction logic for ImagePreview.xaml
	/// </summary>
	public partial class ImagePreview : PreviewWindowBase {
		#region Construction

		public ImagePreview(IPreviewWindowImpl previewWindowImpl, ImageHistoryItem imageHistoryItem)
			: base(previewWindowImpl, imageHistoryItem) {
			InitializeComponent();
			SizeChanged += OnSizeChanged;
			// ToolSettings must be assigned before UpdateColorButton, which reads the arrow colour
			// from it.
			ToolSettings.PaintToolSettings = _previewWindowImpl.PaintToolSettings;
			_paintCanvas.ToolMode = PaintCanvas.ToolModes.ArrowTool;
			UpdateColorButton(PaintCanvas.ToolModes.ArrowTool);
			_paintToolArrow.IsChecked = true;
			ImageDocument captureDocument = imageHistoryItem.ContentDocument as ImageDocument;
			_paintCanvas.BackgroundImage = captureDocument.Image;
			// The canvas takes the capture's media size, and the layout transform then scales it
			// down for display.
			_paintCanvas.Width = captureDocument.MediaDimensions.Width;
			_paintCanvas.Height = captureDocument.MediaDimensions.Height;
			_paintCanvas.LayoutTransform = ScaleUI.DownScaleTransform;

			_contentType = ContentType.Image;
			_goProExpander.Visibility = previewWindowImpl.ShowGoProUIs ? Visibility.Visible : Visibility.Hidden;
			PositionWindow();
		}

		#endregion

		#region Overridden Methods

		protected override TextBox GetTitleTextBox() {
			return _titleTextBox;
		}

		/// <summary>
		/// A click anywhere, losing focus or moving the window all close the colour popup and drop
		/// the canvas selection, so a popup is never left floating away from its button.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
			ClosePopups();
			base.OnMouseLeftButtonDown(e);
		}

		protected override void OnLostFocus(RoutedEventArgs e) {
			ClosePopups();
			base.OnLostFocus(e);
		}

		protected override void OnLocationChanged(EventArgs e) {
			ClosePopups();
			base.OnLocationChanged(e);
		}

		protected void ClosePopups() {
			_colorSelector.IsOpen = false;
			_paintCanvas.DeselectDrawingObject();
		}

		protected override void OnLoaded(object sender, RoutedEventArgs args) {
			base.OnLoaded(sender, args);
			// An empty captured title leaves the text box with whatever the markup set.
			if (!string.IsNullOrEmpty(_captureData.Title)) {
				_titleTextBox.Text = _captureData.Title;
			}

			SetTitleTextBoxWidth(_titleTextBox);

			// set the center content area to be centered using the buffer size on the top, left,
			// bottom, and right sides
			Size contentBuffer = new Size();
			// This runs after layout, so ActualWidth and ActualHeight are real. Each margin is
			// half the spare space. For example, columns of 300 and 500 around a 600-wide host
			// give floor((800 - 600) / 2) = 100 on the left and right. A host wider than the
			// buffer gives a negative margin.
			contentBuffer.Width = _outputButtonColumn.ActualWidth + _contentBufferColumn.ActualWidth;
			contentBuffer.Height = _drawingButtonRow.ActualHeight + _contentBufferRow.ActualHeight;
			Thickness newMargin = new Thickness();
			newMargin.Left = Math.Floor((contentBuffer.Width - _canvasHost.ActualWidth) / 2);
			newMargin.Top = Math.Floor((contentBuffer.Height - _canvasHost.ActualHeight) / 2);
			newMargin.Right = newMargin.Left;
			newMargin.Bottom = newMargin.Top;
			_contentArea.Margin = newMargin;

			// focus on the text box and select all of its content
			_titleTextBox.Focus();
			_titleTextBox.SelectAll();
		}

		/// <summary>
		/// The share target buttons sit in TargetButtonStackPanel, ahead of the fixed Edit and
		/// Cancel buttons.
		/// </summary>
		protected override UIElementCollection TargetButtonList {
			// Get the list of buttons from the StackPanel
			get { return TargetButtonStackPanel.Children; }
		}

		protected override void OnClosing(object sender, CancelEventArgs args) {
			// A blank or whitespace-only title falls back to the captured title rather than being
			// saved empty.
			if (_titleTextBox.Text.Trim().Length > 0) {
				_previewWindowHelper.Title = _titleTextBox.Text.Trim();
			} else {
				_previewWindowHelper.Title = _captureData.Title;
			}

			// The image counts as changed if the canvas was edited or the media file is no longer
			// on disk. These values are set before base.OnClosing so the base class sees them.
			_previewWindowHelper.ImageHasBeenChanged = _paintCanvas.CaptureIsChanged || !File.Exists(_captureData.ContentDocument.FullPathToMediaFile);
			_previewWindowHelper.CurrentImage = _paintCanvas.RenderCanvas();

			base.OnClosing(sender, args);
		}

		private void OnScrollChanged(object sender, ScrollChangedEventArgs args) {
			// round off scroll offset to make sure it is an even pixel, otherwise subpixel math in WPF scrollviewer
			// results in rendering that looks inconsistent from one part of the canvas to the next. 
			_canvasHost.ScrollToHorizontalOffset(Math.Floor(args.HorizontalOffset));
			// Scrolling to a floored offset raises one more ScrollChanged whose offsets are
			// already whole, so flooring again changes nothing and the handler settles.
			_canvasHost.ScrollToVerticalOffset(Math.Floor(args.VerticalOffset));

			// we don't want the ScrollViewer to further handle this event, we're taking over scroll for both
			// horizontal and vertical axis
			args.Handled = true;
		}
		#endregion

		#region Event Handlers
		private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
			UpdateSize(e.NewSize);
		}

		/// <summary>
		/// The window shape is built in device pixels, which is why every layout size passes
		/// through ScaleUI.UpScaleX or UpScaleY. Anything outside the final region is clipped and
		/// not drawn.
		/// </summary>
		protected override void UpdateSize(Size NewSize) {
			PositionWindow();

			WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);

			// Create Region of Window
			IntPtr region0 = GDI32.CreateRoundRectRgn(
				(int)ScaleUI.UpScaleX(_drawingButtonColumn.ActualWidth),
				0,
				(int)ScaleUI.UpScaleX(NewSize.Width),
				(int)ScaleUI.UpScaleY(_borderBarTopRow.ActualHeight + 10),
				(int)ScaleUI.UpScaleX(16.0),
				(int)ScaleUI.UpScaleY(16.0)
			);
			// The body rectangle starts at the bottom of the top bar, while the rounded strip
			// above reaches 10 units lower. At a scale of 1 with a 30 top row, the strip covers y
			// 0 to 40 and the rectangle starts at 30. The strip's rounded lower corners are
			// therefore hidden, and only its top corners show.
			IntPtr region1 = GDI32.CreateRectRgn(
				(int)ScaleUI.UpScaleX(_drawingButtonColumn.ActualWidth),
				(int)ScaleUI.UpScaleY(_borderBarTopRow.ActualHeight),
				(int)ScaleUI.UpScaleX(NewSize.Width),
				(int)ScaleUI.UpScaleY(NewSize.Height - _outputButtonRow.ActualHeight)
			);

			// Merge Window 
			IntPtr regionMerge0 = GDI32.CreateRectRgn(0, 0, 0, 0);
			// RGN_OR writes the union into the empty region passed first. A result region must
			// already exist before CombineRgn can fill it.
			GDI32.CombineRgn(regionMerge0, region0, region1, GDI32.CombineRgnStyles.RGN_OR);

			// Create Drawing Button Bar Region
			IntPtr region2 = GDI32.CreateRoundRectRgn(
				0,
				(int)ScaleUI.UpScaleY(_borderBarTopRow.ActualHeight),
				(int)ScaleUI.UpScaleX(_drawingButtonColumn.ActualWidth + 3.0),
				(int)ScaleUI.UpScaleY(_drawingButtonRow.ActualHeight + _borderBarTopRow.ActualHeight + 1.0),
				(int)ScaleUI.UpScaleX(3.0),
				(int)ScaleUI.UpScaleY(3.0)
			);

			// Create Output Button Bar Region
			int left = (int)ScaleUI.UpScaleX(_drawingButtonColumn.ActualWidth + _borderBarLeftColumn.ActualWidth + 1.0);
			// The output bar rises 10 units into the body and runs 2 units past the bottom edge.
			// Its lower rounded corners fall outside the window, so only the top corners look
			// round. Its left edge follows the drawing column, the 8-wide border column and one
			// more unit.
			int top = (int)ScaleUI.UpScaleY(NewSize.Height - _outputButtonRow.ActualHeight - 10);

			IntPtr regionAdd0 = GDI32.CreateRoundRectRgn(
				left,
				top,
				left + (int)ScaleUI.UpScaleX(_outputButtonColumn.ActualWidth),
				(int)ScaleUI.UpScaleY(NewSize.Height + 2.0),
				(int)ScaleUI.UpScaleX(15.0),
				(int)ScaleUI.UpScaleY(15.0)
			);

			// Merge Drawing Button Bar and Output Button Bar
			IntPtr regionMerge1 = GDI32.CreateRectRgn(0, 0, 0, 0);
			IntPtr regionMerge1Add = GDI32.CreateRectRgn(0, 0, 0, 0);
			GDI32.CombineRgn(regionMerge1, regionMerge0, region2, GDI32.CombineRgnStyles.RGN_OR);
			// The final union is body plus drawing bar plus output bar. SetWindowRgn is asked to
			// redraw right away.
			GDI32.CombineRgn(regionMerge1Add, regionAdd0, regionMerge1, GDI32.CombineRgnStyles.RGN_OR);

			// Apply Region to Window
			User32.SetWindowRgn(windowInteropHelper.Handle, regionMerge1Add, true);

			// The window now owns the final region; the intermediate regions are released.
			GDI32.DeleteObject(region0);
			GDI32.DeleteObject(region1);
			GDI32.DeleteObject(regionMerge0);
			GDI32.DeleteObject(region2);
			GDI32.DeleteObject(regionAdd0);
			GDI32.DeleteObject(regionMerge1);
		}
		#endregion

		#region Canvas Command Events
		/// <summary>
		/// CanExecute can be queried before _paintCanvas is assigned, hence the null checks in all
		/// three commands.
		/// </summary>
		private void CommandDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = (_paintCanvas != null) && _paintCanvas.CanDelete();
		}

		private void CommandDelete_Executed(object sender, RoutedEventArgs e) {
			_paintCanvas.DeleteSelectedObject();
		}

		private void CommandUndo_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = (_paintCanvas != null) && _paintCanvas.CanUndo();
		}

		private void CommandUndo_Executed(object sender, RoutedEventArgs e) {
			_paintCanvas.Undo();
		}

		private void CommandRedo_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = (_paintCanvas != null) && _paintCanvas.CanRedo();
		}

		private void CommandRedo_Executed(object sender, RoutedEventArgs e) {
			_paintCanvas.Redo();
		}
		#endregion

		#region Tool Button Events

		public void colorDialog_ColorPicked(object sender, ColorSelector.ColorPickedEventArgs args) {
			// The tool mode is read before any change so the same mode picks both the setting
			// updated here and the button colour refreshed below.
			PaintCanvas.ToolModes toolMode = _paintCanvas.ToolMode;
			switch (toolMode) {
				case PaintCanvas.ToolModes.ArrowTool:
					ToolSettings.ArrowSettings.DrawColor = args.ColorPicked;
					break;

				case PaintCanvas.ToolModes.TextTool:
					// The text tool's colour is its outline colour, the frame tool's is its
					// stroke, and the highlighter's is its fill. SelectPaintToolColor and
					// UpdateColorButton use the same mapping.
					ToolSettings.TextSettings.OutlineColor = args.ColorPicked;
					break;

				case PaintCanvas.ToolModes.ShapeTool:
					ToolSettings.RectangleSettings.StrokeColor = args.ColorPicked;
					break;

				case PaintCanvas.ToolModes.HighlighterTool:
					ToolSettings.HighlightSettings.FillColor = args.ColorPicked;
					break;
			}

			// update currently selected drawing as well
			_paintCanvas.ChangeSelectedObjectColor(args.ColorPicked);

			// update button background
			UpdateColorButton(toolMode);
		}


		public void SelectPaintToolColor(object sender, RoutedEventArgs args) {
			PaintCanvas.ToolModes toolMode = _paintCanvas.ToolMode;

			// get the current position of the mouse pointer
			this.PointToScreen(Mouse.GetPosition(this));

			// pop up a color selector.
			_colorSelector.PlacementTarget = _paintToolColor;
			_colorSelector.Placement = PlacementMode.Bottom;
			switch (toolMode) {
				case PaintCanvas.ToolModes.ArrowTool:
					// The popup opens on the colour of the current tool. A mode outside the four
					// cases keeps the popup's previous starting colour.
					_colorSelector.StartingColor = ToolSettings.ArrowSettings.DrawColor;
					break;

				case PaintCanvas.ToolModes.TextTool:
					_colorSelector.StartingColor = ToolSettings.TextSettings.OutlineColor;
					break;

				case PaintCanvas.ToolModes.ShapeTool:
					_colorSelector.StartingColor = ToolSettings.RectangleSettings.StrokeColor;
					break;

				case PaintCanvas.ToolModes.HighlighterTool:
					_colorSelector.StartingColor = ToolSettings.HighlightSettings.FillColor;
					break;
			}
			_colorSelector.IsOpen = true;
		}

		public void SelectPaintTool(object sender, RoutedEventArgs args) {
			PaintCanvas.ToolModes newToolMode = PaintCanvas.ToolModes.Invalid;
			RadioButton radioButton = sender as RadioButton;
			if (null != radioButton) {
				string toolModeString = radioButton.Tag as string;
				if (toolModeString != null) {
					try {
						// An unknown tag makes Enum.Parse throw ArgumentException. The canvas then
						// keeps its current tool, and newToolMode stays Invalid, so the colour
						// button falls back to red.
						newToolMode = (PaintCanvas.ToolModes)Enum.Parse(typeof(PaintCanvas.ToolModes), toolModeString);
						_paintCanvas.ToolMode = newToolMode;
					} catch (ArgumentException) {
					}
				}
			}
			UpdateColorButton(newToolMode);
		}

		public void UpdateColorButton(PaintCanvas.ToolModes newToolMode) {
			// Red is shown for any mode without a case, such as Invalid.
			Color colorToUse = System.Windows.Media.Colors.Red;

			if (_paintCanvas != null) {
				switch (newToolMode) {
					case PaintCanvas.ToolModes.ArrowTool:
						colorToUse = ToolSettings.ArrowSettings.DrawColor;
						break;

					case PaintCanvas.ToolModes.TextTool:
						colorToUse = ToolSettings.TextSettings.OutlineColor;
						break;

					case PaintCanvas.ToolModes.ShapeTool:
						colorToUse = ToolSettings.RectangleSettings.StrokeColor;
						break;

					case PaintCanvas.ToolModes.HighlighterTool:
						colorToUse = ToolSettings.HighlightSettings.FillColor;
						break;
				}
				SolidColorBrush colorBrush = _paintToolColor.Background as SolidColorBrush;
				// A frozen brush cannot be modified, so a new brush replaces it. An unfrozen brush
				// is recoloured in place.
				if ((colorBrush != null) && (!colorBrush.IsFrozen)) {
					colorBrush.Color = colorToUse;
				} else {
					_paintToolColor.Background = new SolidColorBrush(colorToUse);
				}
			}
		}

		#endregion

		#region Button Events

		private void OnTargetButtonMouseEnter(object sender, MouseEventArgs e) {
			TargetButtonUI button = sender as TargetButtonUI;
			// Target buttons take their hint from the target's ButtonName, while the fixed buttons
			// use their Tag string. Both write into the same ButtonTipTextBlock, which leaving a
			// button clears.
			string buttonText = button.Impl.ButtonName;
			UpdateTooltip(button, buttonText, ButtonTipTextBlock, OutputButtonArea);
		}

		private void OnStaticButtonMouseEnter(object sender, MouseEventArgs e) {
			Button button = sender as Button;
			string buttonText = button.Tag as string;
			UpdateTooltip(button, buttonText, ButtonTipTextBlock, OutputButtonArea);
		}

		private void OnButtonMouseLeave(object sender, MouseEventArgs e) {
			ButtonTipTextBlock.Text = string.Empty;
		}
		#endregion

		#region Go Pro Account Status

		void OnUserAlreadyWentProClick(object sender, EventArgs e) {
			var dialog = new GoProInstructionsDialog { Owner = this };
			dialog.ShowDialog();
		}

		void OnUserWantsToGoPro(object sender, EventArgs e) {
			// Opens the purchase page for the ScreencastCredentials.MasterEmail account.
			UtilityMethods.OpenPurchasePageFor(ScreencastCredentials.MasterEmail);
		}

		void OnUserDeclinedToGoPro(object sender, EventArgs e) {
			// Declining only collapses the expander; it stays visible.
			_goProExpander.IsExpanded = false;
		}
		#endregion

		void EditInSnagit(object sender, RoutedEventArgs e) {
			Process snagitProcess = null;
			var snagitProductInfos = ObsaDexProducts.GetSnagitInfos();
			// The list is walked from its last entry backward. The walk stops entirely at the
			// first entry older than 7.1.0 and otherwise takes the first one whose executable
			// exists.
			for (int index = (snagitProductInfos.Count - 1); index >= 0; index--) {
				if (!(snagitProductInfos[index].version >= new Version(7, 1, 0))) {
					break;
				}

				if (File.Exists(snagitProductInfos[index].exePath)) {
					// Clear the button we used to set the snagit image to okay.
					_previewWindowHelper.TargetButtonSelected = new EmptyTargetButtonImpl();
					// The window closes before the copy, so OnClosing has already stored the title
					// and rendered canvas. The file copied below is the one at
					// FullPathToMediaFile, with its extension kept.
					Close();

					//copy image to snagit image inbox!

					string fileSafeTitle = FilenameValidation.GetFileSafeString(_titleTextBox.Text, "_");
					string imageName = Path.Combine(snagitProductInfos[index].mediaFolderPath, fileSafeTitle + Path.GetExtension(_captureData.ContentDocument.FullPathToMediaFile));
					imageName = PathUtilities.GetUniqueName(imageName);
					// The media folder is created if missing, since the copy needs an existing
					// target directory.
					Directory.CreateDirectory(snagitProductInfos[index].mediaFolderPath);
					File.Copy(_captureData.ContentDocument.FullPathToMediaFile, imageName);

					// A sibling executable in the same folder is preferred, and the listed
					// executable is used only when that file is absent. The image path is quoted
					// so spaces survive as one argument.
					var snagitPath = Path.Combine(Path.GetDirectoryName(snagitProductInfos[index].exePath), "SnagitEditor.exe");
					if (!File.Exists(snagitPath)) {
						snagitPath = snagitProductInfos[index].exePath;
					}
					snagitProcess = Process.Start(snagitPath, " \"" + imageName + "\"");
					break;
				}
			}

			// A null process means no usable entry was found or nothing was started, and a
			// fallback dialog is shown owned by this window.
			if (snagitProcess == null) {
				var snagitDialog = new GetSnagitWindow { Owner = this };
				snagitDialog.ShowDialog();
			}
		}
	}
}
