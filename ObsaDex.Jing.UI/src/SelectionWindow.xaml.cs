/*
 * Runs one region-selection session over a frozen copy of the whole virtual desktop:
 * StartSelection captures the screen while the overlay is still hidden, shows a gray copy, and
 * reveals the color pixels only inside the selected rectangle. Mouse handlers drive two states: in
 * InitialSelection the user hovers to pick a window or drags a region, and in ModifySelection
 * eight handles resize it and its inside moves it. Holding Shift or Ctrl sets a preset list that
 * locks drags to 16:9 or 4:3 and snaps near preset sizes. Toolbar buttons set the result type,
 * EndSelection fills Result, hides the window and raises SelectionEnded. The DataContext must be
 * an ISelectionVm before OnLoaded and StartSelection run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ObsaDex.Jing.Engine;
using DrawingColor = System.Drawing.Color;
using DrawingImage = System.Drawing.Image;
using Point = System.Windows.Point;

namespace ObsaDex.Jing.UI
{
	public partial class SelectionWindow : Window
	{
		#region Static Funcs

		/// <summary>
		/// Called after Show so the overlay becomes the foreground window and the Escape, Shift and
		/// Ctrl key presses it handles reach it.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		#endregion Static Funcs

		/// <summary>
		/// One RichSelection reused for every session; EndSelection overwrites all of its fields
		/// before raising SelectionEnded, so subscribers read it inside the handler.
		/// </summary>
		public RichSelection Result { get; private set; }

		/// <summary>
		/// Distance, in the same up-scaled units as the selection, within which a drag snaps onto a
		/// preset size; also the slack CalculateNextLockPoint allows before moving on to the next
		/// larger preset.
		/// </summary>
		private const double _lockRadius = 15.0;

		/// <summary>
		/// Refreshed at the start of each session and cleared at its end; maps a hover point in
		/// screen coordinates to a window rectangle.
		/// </summary>
		private WindowFinder _listOfWindows;

		/// <summary>
		/// Fetched once, after the first Show, and kept for later sessions.
		/// </summary>
		private IntPtr _hWnd = IntPtr.Zero;

		/// <summary>
		/// EndSelection invokes this delegate directly as its last step.
		/// </summary>
		private OnSelectionEnded _onSelectionEndedEvent;

		/// <summary>
		/// Starts at the enum default, InitialSelection, and SwitchState is the only place that
		/// changes it.
		/// </summary>
		private SelectionState _selectState;

		/// <summary>
		/// Handle being dragged right now; CalculateModifiedRect may flip it mid-drag when the
		/// rectangle is dragged through itself, for example W becomes E.
		/// </summary>
		private SelectionModifyDirection _selectionModifyDirection;

		/// <summary>
		/// Handle chosen at mouse down, never flipped during the drag; it is what the webcam check
		/// receives.
		/// </summary>
		private SelectionModifyDirection _mouseDownModifyDirection;

		/// <summary>
		/// In ModifySelection this is moved to the last drag point after every move, so each move
		/// applies only the delta since the previous one.
		/// </summary>
		private Point _mouseDownStartPoint;

		/// <summary>
		/// Preset sizes in ascending order, filled on the first StartSelection and kept afterwards;
		/// the first entry also gives the ratio, 320/240 = 1.333 here.
		/// </summary>
		private List<Point> _4x3Points = new List<Point>();
		private List<Point> _16x9Points = new List<Point>();
		/// <summary>
		/// Empty means no aspect locking. It holds a reference to one of the preset lists, and
		/// key-up compares by reference to decide which lock to end.
		/// </summary>
		private List<Point> _currentLockingList = new List<Point>();

		private bool _mouseButtonDown;

		/// <summary>
		/// Becomes true once the pressed mouse moves more than 4 units, which separates a click
		/// that picks a window from a drag that draws a region.
		/// </summary>
		private bool _draggingARegion;

		/// <summary>
		/// Latest pointer position in up-scaled units; aspect locking and snapping may overwrite it
		/// with the constrained point.
		/// </summary>
		private Point _dragPosition;

		/// <summary>
		/// Current selection in up-scaled units relative to the window's top-left corner; adding
		/// ScreenMin gives screen coordinates.
		/// </summary>
		private Rect _selectedArea;

		/// <summary>
		/// Reset to Canceled at every start; only the Image and Video buttons change it.
		/// </summary>
		private RichSelection.SelectionResult _selectionResult;

		/// <summary>
		/// Up-scaled origin of the virtual screen, which is negative when a monitor lies left of or
		/// above the primary one.
		/// </summary>
		private Point _screenMin;

		private BitmapSource _desktopColorBitmap;

		private readonly WebCamEventOverlay _webCamOverlay;

		/// <summary>
		/// Starts as a detached Button whose Tag is null, so UpdateTooltip has an object to read;
		/// it is reset to a fresh Button on mouse leave.
		/// </summary>
		private Button _currentlyMousedOverButton = new Button();

		/// <summary>
		/// Set by SetSelectedRectangle so the next StartSelection opens directly in ModifySelection
		/// with that rectangle; cleared once used.
		/// </summary>
		private bool _showSelected;
		private ProgramImpl _programImpl;

		public event OnSelectionEnded SelectionEnded
		{
			add { _onSelectionEndedEvent += value; }
			remove { _onSelectionEndedEvent -= value; }
		}

		public Point ScreenMin
		{
			get { return _screenMin; }
		}

		/// <summary>
		/// InitialSelection covers hovering and dragging a new region; ModifySelection covers
		/// handles, moving and the toolbar.
		/// </summary>
		private enum SelectionState
		{
			InitialSelection,
			ModifySelection
		}

		private enum SideToCheck
		{
			Left,
			Top,
			Right,
			Bottom
		}

		public delegate void OnSelectionEnded(SelectionWindow selectionWindow);

		/// <summary>
		/// Re-casts the DataContext on every access; it is null when the DataContext is not an
		/// ISelectionVm, and most methods here dereference it without a check.
		/// </summary>
		private ISelectionVm SelectionVm
		{
			get { return DataContext as ISelectionVm; }
		}

		/// <summary>
		/// Only creates helpers; the desktop capture and all per-session state are set up in
		/// StartSelection.
		/// </summary>
		public SelectionWindow(ProgramImpl programImpl)
		{
			InitializeComponent();
			_programImpl = programImpl;
			_webCamOverlay = new WebCamEventOverlay();
			_listOfWindows = new WindowFinder();
			Result = new RichSelection();
			DataContextChanged += OnDataContextChanged;
		}

		/// <summary>
		/// Captures the desktop, builds both images, sizes the window to the virtual screen, then
		/// shows and focuses it. The capture runs before Show, so the overlay is not in the
		/// screenshot, and the window is sized before the crosshair lines read Width and Height.
		/// </summary>
		public void StartSelection()
		{
			_selectionResult = RichSelection.SelectionResult.Canceled;

			// The VM's webcam element is hosted again each session; EndSelection sets this child
			// back to null.
			WebCamTransitionControl.WebCamHostBorder.Child = SelectionVm.WebCamWin32WPFElement;

			_desktopColorBitmap = ScreenCapturing.CaptureDesktop();
			_desktopColorImage.Source = _desktopColorBitmap;
			SelectionVm.ScreenImageSource = _desktopColorBitmap;

			// The gray background is a Gray8 conversion of the same capture, so the color cutout
			// drawn over it lines up pixel for pixel.
			var grayImage = new FormatConvertedBitmap(_desktopColorBitmap, PixelFormats.Gray8,
				BitmapPalettes.Gray256, 1.0);
			_desktopGray.Source = grayImage;
			// Both images get the same transform; if only one were down-scaled the color cutout
			// would no longer sit over the matching gray pixels.
			_desktopGray.LayoutTransform = ScaleUI.DownScaleTransform;
			_desktopColorImage.LayoutTransform = ScaleUI.DownScaleTransform;

			SetWindowToFullScreen();
			_listOfWindows.Refresh();

			// Reopening with a rectangle given through SetSelectedRectangle skips hovering and
			// shows the handles and toolbar at once.
			if (_showSelected)
			{
				SwitchState(SelectionState.ModifySelection);
				SelectionVm.AdjustWebCamButtonVisibility();
				_showSelected = false;
			}

			_crossHoriz.X1 = 0.0;
			_crossHoriz.X2 = Width;
			_crossVert.Y1 = 0.0;
			_crossVert.Y2 = Height;

			if (_4x3Points.Count == 0)
			{
				_4x3Points.Add(new Point(320, 240));
				_4x3Points.Add(new Point(400, 300));
				_4x3Points.Add(new Point(640, 480));
				_4x3Points.Add(new Point(800, 600));
				_4x3Points.Add(new Point(1024, 768));
			}

			if (_16x9Points.Count == 0)
			{
				_16x9Points.Add(new Point(640, 360));
				_16x9Points.Add(new Point(800, 450));
				_16x9Points.Add(new Point(960, 540));
				_16x9Points.Add(new Point(1024, 576));
				_16x9Points.Add(new Point(1280, 720));
			}

			// The native handle exists only once the window has been shown, so it is read after
			// Show and cached for later sessions.
			Show();
			if (_hWnd == IntPtr.Zero)
			{
				var helper = new WindowInteropHelper(this);
				_hWnd = helper.Handle;
			}
			SetForegroundWindow(_hWnd);
			SetCrosshairVisibility(Visibility.Visible);
			Focus();
		}

		/// <summary>
		/// Program sets a new view model when the account turns Pro or Free, which may come after
		/// OnLoaded; its events are then moved over from the old one.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsLoaded)
			{
				UnhookSelectionVmEvents((ISelectionVm)e.OldValue);
				_webCamOverlay.DataContext = SelectionVm;
				HookUpSelectionVMEvents();
			}
		}

		/// <summary>
		/// Wires the webcam overlay and VM events once for the window's lifetime; OnClosed removes
		/// the same handlers.
		/// </summary>
		public void OnLoaded(object sender, RoutedEventArgs args)
		{
			_webCamOverlay.Owner = this;
			_webCamOverlay.DataContext = SelectionVm;

			HookUpSelectionVMEvents();
			HookUpWebCamOverlayEvents();
		}

		/// <summary>
		/// The webcam overlay is a separate owned window, so its mouse and key events are forwarded
		/// here; dragging or pressing keys over the webcam then behaves as it does over the
		/// desktop.
		/// </summary>
		private void HookUpWebCamOverlayEvents()
		{
			_webCamOverlay.MouseMove += OnMouseMove;
			_webCamOverlay.MouseLeftButtonUp += _webCamOverlay_MouseLeftButtonUp;
			_webCamOverlay.MouseLeftButtonDown += _webCamOverlay_MouseLeftButtonDown;
			_webCamOverlay.KeyDown += OnSelectionWindowKeyDown;
		}

		/// <summary>
		/// Calls the override directly, so a press on the overlay runs the same handle hit test as
		/// a press on this window.
		/// </summary>
		private void _webCamOverlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			OnMouseLeftButtonDown(e);
		}

		private void _webCamOverlay_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			OnMouseLeftButtonUp(e);
		}

		private void HookUpSelectionVMEvents()
		{
			SelectionVm.UpdateToolTip += _selectionVm_UpdateToolTip;
			SelectionVm.TransitionToWebCam += WebCamTransitionControl.TransitionToWebCamWithRefresh;
			SelectionVm.TransitionToScreen += WebCamTransitionControl.TransitionToScreen;
			SelectionVm.ErrorCaught += _selectionVm_ErrorCaught;
		}

		protected override void OnClosed(EventArgs e)
		{
			UnhookSelectionVmEvents(SelectionVm);
			UnhookWebCamOverlayEvents();
			base.OnClosed(e);
		}

		private void UnhookWebCamOverlayEvents()
		{
			_webCamOverlay.MouseMove -= OnMouseMove;
			_webCamOverlay.MouseLeftButtonUp -= _webCamOverlay_MouseLeftButtonUp;
			_webCamOverlay.MouseLeftButtonDown -= _webCamOverlay_MouseLeftButtonDown;
			_webCamOverlay.KeyDown -= OnSelectionWindowKeyDown;
		}

		private void UnhookSelectionVmEvents(ISelectionVm selectionVm)
		{
			selectionVm.UpdateToolTip -= _selectionVm_UpdateToolTip;
			selectionVm.TransitionToWebCam -= WebCamTransitionControl.TransitionToWebCamWithRefresh;
			selectionVm.TransitionToScreen -= WebCamTransitionControl.TransitionToScreen;
			selectionVm.ErrorCaught -= _selectionVm_ErrorCaught;
		}

		/// <summary>
		/// Shows the WebCamProblem resource text with the exception details, modally over this
		/// window.
		/// </summary>
		private void _selectionVm_ErrorCaught(object sender, ErrorEventArgs e)
		{
			var warningWindow = new WarningWithDetails((string)TryFindResource("WebCamProblem"), e.CaughtException);
			warningWindow.ShowDialog(this);
		}

		/// <summary>
		/// With no button hovered the placeholder Button is in no window, where PointToScreen
		/// would throw, and there is no tip to refresh.
		/// </summary>
		private void _selectionVm_UpdateToolTip(object sender, EventArgs e)
		{
			if (_currentlyMousedOverButton.IsLoaded)
				UpdateTooltip();
		}

		private void UpdateCursors(Cursor cursor)
		{
			SelectionVm.SelectionWindowCursor = cursor;
		}

		/// <summary>
		/// Window placement uses the WPF units from SystemParameters, while ScreenMin keeps the
		/// same origin in up-scaled units. Example: a monitor left of the primary gives
		/// VirtualScreenLeft -1920, so the window starts at x = -1920.
		/// </summary>
		private void SetWindowToFullScreen()
		{
			_screenMin = new Point((ScaleUI.UpScaleX(SystemParameters.VirtualScreenLeft)), (ScaleUI.UpScaleY(SystemParameters.VirtualScreenTop)));
			Left = SystemParameters.VirtualScreenLeft;
			Top = SystemParameters.VirtualScreenTop;
			Width = SystemParameters.VirtualScreenWidth;
			Height = SystemParameters.VirtualScreenHeight;
		}

		/// <summary>
		/// Converts a rectangle in up-scaled screen coordinates into window-relative coordinates by
		/// subtracting the window's current Left and Top, up-scaled. Example at scale 1 with Left
		/// -1920: a rectangle at x = 100 is stored at x = 2020.
		/// </summary>
		public void SetSelectedRectangle(Rect RestartRectangle)
		{
			RestartRectangle.Offset((-ScaleUI.UpScaleX(Left)), (-ScaleUI.UpScaleY(Top)));
			_selectedArea = RestartRectangle;
			_showSelected = true;
		}

		private void SetCrosshairVisibility(Visibility newVisibility)
		{
			_crossHoriz.Visibility = newVisibility;
			_crossVert.Visibility = newVisibility;
		}

		/// <summary>
		/// With Alt held, WPF reports Key.System and the real key in SystemKey, so both are read.
		/// Shift selects 16:9 and Ctrl 4:3. Every key is marked handled, so none passes on.
		/// </summary>
		private void OnSelectionWindowKeyDown(object sender, KeyEventArgs e)
		{
			Key key = e.Key == Key.System ? e.SystemKey : e.Key;

			switch (key)
			{
				case Key.Escape:
					CancelSelection();
					break;
				case Key.LeftShift:
				case Key.RightShift:
					AspectStarted(_16x9Points,"16:9");
					break;
				case Key.LeftCtrl:
				case Key.RightCtrl:
					AspectStarted(_4x3Points,"4:3");
					break;
			}
			e.Handled = true;
		}

		/// <summary>
		/// A lock ends only when the released key belongs to the active list. Example: hold Shift
		/// for 16:9, then press Ctrl to switch to 4:3; releasing Shift now leaves 4:3 active.
		/// </summary>
		private void OnSelectionWindowKeyUp(object sender, KeyEventArgs e)
		{
			Key key = e.Key == Key.System ? e.SystemKey : e.Key;
			switch (key)
			{
				case Key.LeftShift:
				case Key.RightShift:
					if (_currentLockingList.Equals(_16x9Points))
					{
						AspectEnded();
					}
					break;
				case Key.LeftCtrl:
				case Key.RightCtrl:
					if (_currentLockingList.Equals(_4x3Points))
					{
						AspectEnded();
					}
					break;
			}
			e.Handled = true;
		}

		/// <summary>
		/// Sets the label text and the active list; the label itself becomes visible later, when
		/// LockMouseToAspect positions it. The cross cursor replaces the crosshair lines only while
		/// a new region is being dragged.
		/// </summary>
		private void AspectStarted(List<Point> lockingList,string aspect)
		{
			_aspectText.Text = string.Format((string)TryFindResource("AspectText"), aspect);
			_currentLockingList = lockingList;

			if (_selectState == SelectionState.InitialSelection && _draggingARegion)
			{
				UpdateCursors(Cursors.Cross);
				SetCrosshairVisibility(Visibility.Hidden);
			}
		}

		/// <summary>
		/// Assigns a new empty list instead of clearing the current one, because the field refers
		/// to a preset list and Clear would erase those presets for the rest of the session.
		/// </summary>
		private void AspectEnded()
		{
			_aspectBorder.Visibility = Visibility.Hidden;
			_currentLockingList = new List<Point>();
			SetLockGuideVisibility(Visibility.Hidden);

			if (_selectState == SelectionState.InitialSelection)
			{
				UpdateCursors(Cursors.None);
				SetCrosshairVisibility(Visibility.Visible);
			}
		}

		private void CancelSelection()
		{
			_selectionResult = RichSelection.SelectionResult.Canceled;

			EndSelection();
		}

		/// <summary>
		/// WindowFinder works in screen coordinates, so the window-relative point is shifted by the
		/// up-scaled window origin and the result is shifted back. Example at scale 1 with Left
		/// -1920: a mouse x of 100 is looked up at -1820.
		/// </summary>
		private Rect FindSelectedWindowArea(Point mousePosition)
		{
			var selectPoint = mousePosition;
			selectPoint.Offset(ScaleUI.UpScaleX(Left), ScaleUI.UpScaleY(Top));

			var selectedWindow = _listOfWindows.GetRectFromPoint(selectPoint);

			selectedWindow.Offset(-ScaleUI.UpScaleX(Left), -ScaleUI.UpScaleY(Top));
			return selectedWindow;
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// Up-scaled to match the units of the selection and the press point.
			var MousePosition = ScaleUI.UpScalePoint(e.GetPosition(this));
			_dragPosition = MousePosition;

			var dragVector = _dragPosition - _mouseDownStartPoint;

			// Reset on every move; CheckResolutionLocking turns the size text green again only
			// while the drag is snapped to a preset.
			_sizeText.Foreground = System.Windows.Media.Brushes.Goldenrod;

			if (_selectState == SelectionState.InitialSelection)
			{
				if (_mouseButtonDown && !_draggingARegion)
				{
					// The threshold is per axis. Example: pressing at (100,100) and moving to
					// (103,104) is still a click, while moving to (105,100) starts a drag.
					if (Math.Abs(dragVector.X) > 4 || Math.Abs(dragVector.Y) > 4)
					{
						_draggingARegion = true;
					}
				}

				// Snapshot of the previous selection so the color cutout and VM are redrawn only
				// when the rectangle really changed.
				var previousSelectedArea = _selectedArea;
				if (_mouseButtonDown && _draggingARegion)
				{
					// Aspect locking runs first and snapping second, so the snap test measures the
					// already ratio-constrained point.
					_dragPosition = LockMouseToAspect(_mouseDownStartPoint, MousePosition);
					CheckResolutionLocking(_mouseDownStartPoint, _dragPosition);

					// Normalises the rectangle for any drag direction. Example: pressing at
					// (300,200) and dragging to (100,250) gives x 100, y 200, width 200, height
					// 50.
					var newLeft = Math.Min(_dragPosition.X, _mouseDownStartPoint.X);
					var newTop = Math.Min(_dragPosition.Y, _mouseDownStartPoint.Y);
					var newWidth = Math.Abs(_dragPosition.X - _mouseDownStartPoint.X);
					var newHeight = Math.Abs(_dragPosition.Y - _mouseDownStartPoint.Y);
					_selectedArea = new Rect(newLeft, newTop, newWidth, newHeight);
				}
				else
				{
					// Without a drag, the selection follows the window under the pointer.
					_selectedArea = FindSelectedWindowArea(_dragPosition);
				}

				if (!previousSelectedArea.Equals(_selectedArea))
					UpdateSelectedArea();

				if (_selectingGrid.Visibility != Visibility.Visible)
					_selectingGrid.Visibility = Visibility.Visible;

				MoveDimensionsIndicator(_dragPosition);

				// The crosshair lines live on the down-scaled canvas, so the up-scaled position is
				// converted back.
				_crossHoriz.Y1 = ScaleUI.DownScaleY(_dragPosition.Y);
				_crossHoriz.Y2 = ScaleUI.DownScaleY(_dragPosition.Y);
				_crossVert.X1 = ScaleUI.DownScaleX(_dragPosition.X);
				_crossVert.X2 = ScaleUI.DownScaleX(_dragPosition.X);
			}
			else
			{
				// Only a drag that started on a handle or inside the selection changes it;
				// otherwise the move just updates the cursor for what lies under the pointer.
				if (_mouseButtonDown && _selectionModifyDirection != SelectionModifyDirection.None)
				{
					// Kept so the dimensions label can follow the real pointer after locking and
					// the webcam check have replaced the drag point.
					var dragRealPosition = _dragPosition;
					_dragPosition = CheckPointForWebCam();
					switch (_selectionModifyDirection)
					{
						// For edge handles the base corner is chosen by comparing the free space
						// left of the selection with the space right of it; NSEW_LockMouseToAspect
						// then sets the width from the ratio and recentres it.
						case SelectionModifyDirection.N:
							if (_selectedArea.Left < SystemParameters.VirtualScreenWidth - _selectedArea.Right)
							{
								NSEW_LockMouseToAspect(_selectedArea.BottomRight, new Point(_selectedArea.Left, _dragPosition.Y));
							}
							else
							{
								NSEW_LockMouseToAspect(_selectedArea.BottomLeft, new Point(_selectedArea.Right, _dragPosition.Y));
							}

							break;
						// Corner handles lock against the opposite, fixed corner.
						case SelectionModifyDirection.NE:
							_dragPosition = LockMouseToAspect(_selectedArea.BottomLeft, _dragPosition);
							CheckResolutionLocking(_selectedArea.BottomLeft, _dragPosition);
							break;
						case SelectionModifyDirection.E:
							if (_selectedArea.Top < SystemParameters.VirtualScreenHeight - _selectedArea.Bottom)
							{
								NSEW_LockMouseToAspect(_selectedArea.BottomLeft, new Point(_dragPosition.X,
																			  _selectedArea.Top));
							}
							else
							{
								NSEW_LockMouseToAspect(_selectedArea.TopLeft, new Point(_dragPosition.X,
																			   _selectedArea.Bottom));
							}
							break;
						case SelectionModifyDirection.SE:
							_dragPosition = LockMouseToAspect(_selectedArea.TopLeft, _dragPosition);
							CheckResolutionLocking(_selectedArea.TopLeft, _dragPosition);
							break;
						case SelectionModifyDirection.S:
							if (_selectedArea.Left < SystemParameters.VirtualScreenWidth - _selectedArea.Right)
							{
								NSEW_LockMouseToAspect(_selectedArea.TopRight, new Point(_selectedArea.Left, _dragPosition.Y));
							}
							else
							{
								NSEW_LockMouseToAspect(_selectedArea.TopLeft, new Point(_selectedArea.Right, _dragPosition.Y));
							}
							break;
						case SelectionModifyDirection.SW:
							_dragPosition = LockMouseToAspect(_selectedArea.TopRight, _dragPosition);
							CheckResolutionLocking(_selectedArea.TopRight, _dragPosition);
							break;
						case SelectionModifyDirection.W:
							if (_selectedArea.Top < SystemParameters.VirtualScreenHeight - _selectedArea.Bottom)
							{
								NSEW_LockMouseToAspect(_selectedArea.BottomRight, new Point(_dragPosition.X,
																			   _selectedArea.Top));
							}
							else
							{
								NSEW_LockMouseToAspect(_selectedArea.TopRight, new Point(_dragPosition.X,
																			_selectedArea.Bottom));
							}
							break;
						case SelectionModifyDirection.NW:
							_dragPosition = LockMouseToAspect(_selectedArea.BottomRight, _dragPosition);
							CheckResolutionLocking(_selectedArea.BottomRight, _dragPosition);
							break;
					}
					// Applies only the delta since the previous move; for edge handles
					// NSEW_LockMouseToAspect has already set the perpendicular dimension, so this
					// changes just the dragged axis.
					_selectedArea = CalculateModifiedRect(_selectionModifyDirection,
										  _mouseDownStartPoint,
										  _dragPosition, _selectedArea);

					// The next move measures from here. Example: with the S edge at y 300 and the
					// pointer moving to 310, the height grows by 10 and the next delta starts at
					// 310.
					_mouseDownStartPoint = _dragPosition;
					_dragPosition = dragRealPosition;
					UpdateSelectedArea();

					MoveDimensionsIndicator(_dragPosition);
				}
				else
				{
					UpdateCursors(SelectCursorBasedOnPoint(_selectedArea, _dragPosition));
				}
			}
		}
		/// <summary>
		/// Checks if the new selectedArea and dragPoint combo are overlapping the webcam, and adjusts the dragpoint
		/// back to not overlap the webcam.
		/// </summary>
		/// <returns>The new point that the drag should occur on.</returns>
		private Point CheckPointForWebCam()
		{
			// A ratio of 0 tells the VM that no aspect lock is active; with the 16:9 list it is
			// 640/360, about 1.778.
			var aspectRatio = 0.0;
			if (_currentLockingList.Count > 0)
				aspectRatio = _currentLockingList[0].X/_currentLockingList[0].Y;
			return SelectionVm.CheckSelectionPointsForWebCam(_selectedArea, _dragPosition, _mouseDownModifyDirection, aspectRatio);
		}

		/// <summary>
		/// Locks the mouse position to the aspect ratio while an edge handle is dragged, and keeps the selection
		/// centred along the other axis.
		/// </summary>
		/// <param name="selectionBase">The coordinate from which the next lock points are calculated.</param>
		/// <param name="dragPoint">The coordinate of the mouse's position.</param>
		private void NSEW_LockMouseToAspect(Point selectionBase, Point dragPoint)
		{
			// After locking, the dimension across the dragged edge becomes the distance from the
			// base, at least 1, and the rectangle shifts by half the change to keep its centre.
			// Example: width 400 at x 100 growing to 480 moves x to 60, so the centre stays at
			// 300.
			_dragPosition = LockMouseToAspect(selectionBase, dragPoint);
			CheckResolutionLocking(selectionBase, _dragPosition);

			double origDim;

			if (_selectionModifyDirection == SelectionModifyDirection.N || _selectionModifyDirection == SelectionModifyDirection.S)
			{
				origDim = _selectedArea.Width;
				_selectedArea.Width = Math.Max(Math.Abs(_dragPosition.X - selectionBase.X), 1);
				_selectedArea.X += (origDim - _selectedArea.Width) / 2;
			}
			else
			{
				origDim = _selectedArea.Height;
				_selectedArea.Height = Math.Max(Math.Abs(_dragPosition.Y - selectionBase.Y), 1);
				_selectedArea.Y += (origDim - _selectedArea.Height) / 2;
			}
		}

		/// <summary>
		/// Locks the mouse position to the closest aspect ratio, used for actual resizing and the rectangle that follows the mouse.
		/// </summary>
		/// <param name="selectionBase">The base coordinate from which the aspect points/size are calculated from.</param>
		/// <param name="dragPoint">The coordinate of the current mouse position.</param>
		/// <returns>The new position of the mouse</returns>
		private Point LockMouseToAspect(Point selectionBase, Point dragPoint)
		{
			// Builds two candidates: keep the pointer's X and derive Y from the ratio, or keep Y
			// and derive X. Example with 16:9, base (0,0), pointer (320,90): candidates (320,180)
			// and (160,90); for a corner, 320 > 90 × 1.778 picks (320,180), a 320 × 180 region.
			var retVal = dragPoint;

			//will only set position if there is an aspect ratio to lock to
			if (_currentLockingList.Count > 0)
			{
				double ratio = _currentLockingList[0].X / _currentLockingList[0].Y;
				
				var mouseOffset = dragPoint - selectionBase;
				var alignedToHeight = new Point(dragPoint.X, selectionBase.Y + Math.Sign(mouseOffset.Y) *
					Math.Abs(mouseOffset.X) / ratio);
				var alignedToWidth = new Point(selectionBase.X + Math.Sign(mouseOffset.X) * Math.Abs(mouseOffset.Y) * ratio,
											   dragPoint.Y);

				// If a candidate would leave the virtual screen, both candidates are rebuilt to
				// end exactly on that screen edge, with the other coordinate derived from the
				// ratio.
				if (alignedToHeight.Y > SystemParameters.VirtualScreenHeight || alignedToWidth.X > SystemParameters.VirtualScreenWidth)
				{
					alignedToHeight.X = selectionBase.X + Math.Sign(mouseOffset.X) *
					 Math.Abs(SystemParameters.VirtualScreenHeight - selectionBase.Y) * ratio;
					alignedToHeight.Y = SystemParameters.VirtualScreenHeight;

					alignedToWidth.Y = selectionBase.Y + Math.Sign(mouseOffset.Y) * Math.Abs(SystemParameters.VirtualScreenWidth - selectionBase.X) / ratio;
					alignedToWidth.X = SystemParameters.VirtualScreenWidth;
				}
				else if (alignedToHeight.Y < 0 || alignedToWidth.X < 0)
				{
					alignedToHeight.X = selectionBase.X + Math.Sign(mouseOffset.X) * selectionBase.Y * ratio;
					alignedToHeight.Y = 0;

					alignedToWidth.Y = selectionBase.Y + Math.Sign(mouseOffset.Y) * selectionBase.X / ratio;
					alignedToWidth.X = 0;
				}

				// E and W handles move X, so Y is derived; N and S move Y, so X is derived. For
				// corners the dominant offset wins, and when the two are exactly in ratio the
				// pointer is kept, as it already lies on the ratio.
				if (_selectionModifyDirection == SelectionModifyDirection.E || _selectionModifyDirection == SelectionModifyDirection.W)
				{
					retVal = alignedToHeight;
				}
				else if (_selectionModifyDirection == SelectionModifyDirection.N || _selectionModifyDirection == SelectionModifyDirection.S)
				{
					retVal = alignedToWidth;
				}
				else if (Math.Abs(mouseOffset.X) > Math.Abs(mouseOffset.Y) * ratio)
				{
					retVal = alignedToHeight;
				}
				else if (Math.Abs(mouseOffset.Y) > Math.Abs(mouseOffset.X) / ratio)
				{
					retVal = alignedToWidth;
				}

				// The aspect label sits in the selection's corner on the base side, with only its
				// inward-facing corner rounded; it is hidden while the selection is narrower than
				// the label text.
				if (_selectedArea.Width > _aspectText.ActualWidth)
				{
					var controlWidthMargin = (_lockingTextBG.IsVisible) &&
						((int)_selectionModifyDirection % 2 == 0) ? 2 : 0;
					var leftSide = (mouseOffset.X > 0);
					var topSide = (mouseOffset.Y > 0);
					var left = leftSide ? _selectedArea.Left + controlWidthMargin :
						_selectedArea.Right - _aspectBorder.ActualWidth - controlWidthMargin;
					var top = topSide ? _selectedArea.Top + controlWidthMargin :
						_selectedArea.Bottom - _aspectBorder.ActualHeight - controlWidthMargin;
					_aspectBorder.CornerRadius = new CornerRadius(4 * Convert.ToDouble(!leftSide && !topSide),
						4 * Convert.ToDouble(leftSide && !topSide), 4 * Convert.ToDouble(leftSide && topSide),
						4 * Convert.ToDouble(!leftSide && topSide));
					Canvas.SetLeft(_aspectBorder, left);
					Canvas.SetTop(_aspectBorder, top);
					_aspectBorder.Visibility = Visibility.Visible;
				}
				else
				{
					_aspectBorder.Visibility = Visibility.Hidden;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Checks the current mouse position against each lock point, and sets the locking rectangle accordingly
		/// </summary>
		/// <param name="selectionBase">The point from which the lock points are calculated.</param>
		/// <param name="dragPoint">The current position of the drag.</param>
		private void CheckResolutionLocking(Point selectionBase, Point dragPoint)
		{
			// The lock point is a signed offset from the base; within the lock radius the drag
			// jumps onto it. Example with 16:9 and base (100,100): pointer (745,463) is offset
			// (645,363), 5.8 from 640 × 360, so the drag becomes (740,460) and turns green.
			var selectionPoint = CalculateNextLockPoint(selectionBase, dragPoint);
			var vectorDiff = (Vector)selectionPoint - (dragPoint - selectionBase); //vector from current position to the selection point

			DisplayLockingGuide(selectionBase, selectionPoint);

			if (vectorDiff.Length < _lockRadius)
			{
				// A zero lock point means no preset applies, so nothing snaps even when the
				// pointer is near the base.
				if (!selectionPoint.Equals(new Point()))
				{
					_sizeText.Foreground = Brushes.LimeGreen;
					_dragPosition.X = selectionBase.X + selectionPoint.X;
					_dragPosition.Y = selectionBase.Y + selectionPoint.Y;
				}
			}
		}

		/// <summary>
		/// Walks the ascending presets and moves to the next one while the drag length exceeds the
		/// current preset's length plus the radius. Example: a drag 800 long passes 640 × 360 (734
		/// + 15) and stops at 800 × 450 (918 + 15). Past the last preset, or with no list, the
		/// result is zero.
		/// </summary>
		private Point CalculateNextLockPoint(Point selectionBase, Point dragPoint)
		{
			var dragVector = dragPoint - selectionBase;
			var lockPoint = _currentLockingList.Count > 0 ? _currentLockingList[0] : new Point();

			foreach (var element in _currentLockingList)
			{
				var lockVector = (Vector)element;
				var nextLockIndex = _currentLockingList.IndexOf(element) + 1;
				if (!(dragVector.Length > lockVector.Length + _lockRadius))
				{
					break;
				}

			    Point point;
			    if (nextLockIndex >= _currentLockingList.Count)
				{
					point = new Point();
				}
				else
				{
					point = _currentLockingList[nextLockIndex];
				}
				lockPoint = point;
			}
			

			LockpointQuadrantSynch(dragVector, ref lockPoint);
			LockpointScreenSynch(selectionBase, ref lockPoint);
			return lockPoint;
		}

		/// <summary>
		/// Calculates and sets the position to be in the same quadrant as the mouse's offset from the base.
		/// </summary>
		/// <param name="mouseOffset">The distance/direction of the mouse from the selection base.</param>
		/// <param name="nextLock">The next calculated lock point.</param>
		private void LockpointQuadrantSynch(Vector mouseOffset, ref Point nextLock)
		{
			// Mirrors the preset into the drag's quadrant. Example: dragging up and left turns 640
			// × 360 into (-640,-360).
			nextLock.X = (mouseOffset.X < 0) ? -nextLock.X : nextLock.X;
			nextLock.Y = (mouseOffset.Y < 0) ? -nextLock.Y : nextLock.Y;
		}

		/// <summary>
		/// Checks whether the current nextLock lies within the virtual screen, and clears the point if it does not.
		/// </summary>
		/// <param name="selectionBase">The base point from which the lock point is being calculated from.</param>
		/// <param name="nextLock">The current lock point being checked.</param>
		private void LockpointScreenSynch(Point selectionBase, ref Point nextLock)
		{
			// Compared against the window-relative range from zero to the virtual screen size, so
			// a preset that would end off the overlay is dropped instead of being offered.
			var testLockX = selectionBase.X + nextLock.X;
			var testLockY = selectionBase.Y + nextLock.Y;

			if (testLockX < 0 || testLockY < 0 || testLockX > SystemParameters.VirtualScreenWidth ||
				testLockY > SystemParameters.VirtualScreenHeight)
			{
				nextLock = new Point();
			}
		}

		/// <summary>
		/// Draws a dashed rectangle from the base to base plus the lock point and labels it with
		/// the preset size in its far inner corner. For edge handles the base is shifted so the
		/// guide is centred on the selection. Example for N/S: a lock width of 640 on a 400-wide
		/// selection moves the base left by 120.
		/// </summary>
		private void DisplayLockingGuide(Point selectionBase, Point lockingPoint)
		{
			if (!lockingPoint.Equals(new Point()))
			{
				//correct for dragging either direction. locking point is a number based on the selectionBase.
				if (_selectionModifyDirection == SelectionModifyDirection.N ||
					_selectionModifyDirection == SelectionModifyDirection.S)
				{
					selectionBase.X = (lockingPoint.X > 0) ? selectionBase.X - (Math.Abs(lockingPoint.X) - _selectedArea.Width) / 2:
						selectionBase.X + (Math.Abs(lockingPoint.X) - _selectedArea.Width) / 2;
				}

				if (_selectionModifyDirection == SelectionModifyDirection.E ||
					_selectionModifyDirection == SelectionModifyDirection.W)
				{
					selectionBase.Y = (lockingPoint.Y > 0) ? selectionBase.Y - (Math.Abs(lockingPoint.Y) - _selectedArea.Height) / 2:
						selectionBase.Y + (Math.Abs(lockingPoint.Y) - _selectedArea.Height) / 2;
				}

				_lockingText.Text = string.Format("{0} x {1}", Math.Abs(lockingPoint.X), Math.Abs(lockingPoint.Y));
				var leftSide = (lockingPoint.X > 0);
				var topSide = (lockingPoint.Y > 0);
				_lockingTextBG.CornerRadius = new CornerRadius(4 * Convert.ToDouble(leftSide && topSide),
					4 * Convert.ToDouble(!leftSide && topSide), 4 * Convert.ToDouble(!leftSide && !topSide),
					4 * Convert.ToDouble(leftSide && !topSide));
				var left = leftSide ? selectionBase.X + lockingPoint.X - _lockingTextBG.ActualWidth - 2 : selectionBase.X + lockingPoint.X + 2;
				var top = topSide ? selectionBase.Y + lockingPoint.Y - _lockingTextBG.ActualHeight - 2 : selectionBase.Y + lockingPoint.Y + 2;
				Canvas.SetLeft(_lockingTextBG, left);
				Canvas.SetTop(_lockingTextBG, top);

				_lockingGuide.Height = Math.Abs(lockingPoint.Y);
				_lockingGuide.Width = Math.Abs(lockingPoint.X);
				Canvas.SetLeft(_lockingGuide, Math.Min(selectionBase.X, selectionBase.X + lockingPoint.X));
				Canvas.SetTop(_lockingGuide, Math.Min(selectionBase.Y, selectionBase.Y + lockingPoint.Y));

				SetLockGuideVisibility(Visibility.Visible);
			}
			else
			{
				SetLockGuideVisibility(Visibility.Hidden);
			}
		}

		private void SetLockGuideVisibility(Visibility newVisibility)
		{
			_lockingGuide.Visibility = newVisibility;
			_lockingTextBG.Visibility = newVisibility;
		}

		/// <summary>
		/// Places the size label 5 units from the pointer: to the left for NW and W, above for N,
		/// otherwise below and to the right; the int casts keep it on whole units.
		/// </summary>
		private void MoveDimensionsIndicator(Point mousePosition)
		{
			if (_selectionModifyDirection == SelectionModifyDirection.NW ||
				_selectionModifyDirection == SelectionModifyDirection.W)
			{
				Canvas.SetLeft(_selectingGrid, (int)ScaleUI.DownScaleX(mousePosition.X) - _selectingGrid.ActualWidth - 5);
				Canvas.SetTop(_selectingGrid, ((int)ScaleUI.DownScaleY(mousePosition.Y)) + 5);
			}
			else if (_selectionModifyDirection == SelectionModifyDirection.N)
			{
				Canvas.SetLeft(_selectingGrid, (int)ScaleUI.DownScaleX(mousePosition.X) + 5);
				Canvas.SetTop(_selectingGrid, ((int)ScaleUI.DownScaleY(mousePosition.Y)) - _selectingGrid.ActualHeight - 5);
			}
			else
			{
				Canvas.SetLeft(_selectingGrid, ((int)ScaleUI.DownScaleX(mousePosition.X)) + 5);
				Canvas.SetTop(_selectingGrid, ((int)ScaleUI.DownScaleY(mousePosition.Y)) + 5);
			}
		}

		/// <summary>
		/// In ModifySelection the press point is moved exactly onto the grabbed edge or corner, so
		/// the first move brings that edge under the pointer instead of keeping the offset of up to
		/// 5 units. A Move press keeps the real point; a press outside the selection leaves the
		/// direction unchanged and does nothing.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			_mouseDownStartPoint = ScaleUI.UpScalePoint(e.GetPosition(this));
			_mouseButtonDown = true;

			if (_selectState == SelectionState.ModifySelection)
			{
				var newModifyDirection = GetModifyTypeForPoint(_selectedArea, _mouseDownStartPoint);

				if (newModifyDirection != SelectionModifyDirection.None)
				{
					switch (newModifyDirection)
					{
						case SelectionModifyDirection.NW:
							_mouseDownStartPoint = new Point(_selectedArea.Left, _selectedArea.Top);
							break;
						case SelectionModifyDirection.N:
							_mouseDownStartPoint.Y = _selectedArea.Top;
							break;
						case SelectionModifyDirection.NE:
							_mouseDownStartPoint = new Point(_selectedArea.Right, _selectedArea.Top);
							break;
						case SelectionModifyDirection.E:
							_mouseDownStartPoint.X = _selectedArea.Right;
							break;
						case SelectionModifyDirection.SE:
							_mouseDownStartPoint = new Point(_selectedArea.Right, _selectedArea.Bottom);
							break;
						case SelectionModifyDirection.S:
							_mouseDownStartPoint.Y = _selectedArea.Bottom;
							break;
						case SelectionModifyDirection.SW:
							_mouseDownStartPoint = new Point(_selectedArea.Left, _selectedArea.Bottom);
							break;
						case SelectionModifyDirection.W:
							_mouseDownStartPoint.X = _selectedArea.Left;
							break;
					}
					_selectionModifyDirection = newModifyDirection;
					_mouseDownModifyDirection = newModifyDirection;
					MoveDimensionsIndicator(_mouseDownStartPoint);
					// The size label is hidden when the selection is only being moved, since its
					// size does not change.
					_selectingGrid.Visibility =
						_selectionModifyDirection == SelectionModifyDirection.None ||
						_selectionModifyDirection == SelectionModifyDirection.Move ?
						Visibility.Hidden : Visibility.Visible;
					ShowToolbar(false);
				}
			}

			base.OnMouseLeftButtonDown(e);
		}

		/// <summary>
		/// Ending a first selection fixes the rectangle from the drag or from the window under the
		/// pointer and switches to handles; ending a modify drag clears both directions. Either way
		/// the aspect lock ends and the toolbar returns.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			if (_mouseButtonDown == true)
			{
				if (_selectState == SelectionState.InitialSelection)
				{
					if (_draggingARegion)
					{
						var newLeft = Math.Min(_dragPosition.X, _mouseDownStartPoint.X);
						var newTop = Math.Min(_dragPosition.Y, _mouseDownStartPoint.Y);
						var newWidth = Math.Abs(_dragPosition.X - _mouseDownStartPoint.X);
						var newHeight = Math.Abs(_dragPosition.Y - _mouseDownStartPoint.Y);
						_selectedArea = new Rect(newLeft, newTop, newWidth, newHeight);
					}
					else
					{
						_selectedArea = FindSelectedWindowArea(_dragPosition);
					}
					SwitchState(SelectionState.ModifySelection);
				}
				else
				{
					_selectionModifyDirection = SelectionModifyDirection.None;
					_mouseDownModifyDirection = SelectionModifyDirection.None;
				}

				_selectingGrid.Visibility = Visibility.Hidden;
				AspectEnded();
				ShowToolbar(true);
			}

			base.OnMouseLeftButtonUp(e);
		}

		/// <summary>
		/// A right click cancels only before a region exists; after that it is passed on unchanged.
		/// </summary>
		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			if (_selectState == SelectionState.InitialSelection)
			{
				CancelSelection();
				e.Handled = true;
			}
			base.OnMouseRightButtonUp(e);
		}

		/// <summary>
		/// The color canvas takes the selection's down-scaled size and the image inside it is
		/// shifted by minus the selection's origin, so it shows the same desktop pixels as the gray
		/// copy beneath. Example: a rectangle at (200,150) puts the image at (-200,-150). The
		/// border is pulled out by its thickness so it frames the rectangle from outside.
		/// </summary>
		private void UpdateSelectedArea()
		{
			var scaledRect = ScaleUI.TranslateDownScaleRect(_selectedArea);

			_desktopColorCanvas.Width = scaledRect.Width;
			_desktopColorCanvas.Height = scaledRect.Height;

			Canvas.SetLeft(_desktopColorBorder, scaledRect.Left - _desktopColorBorder.BorderThickness.Left);
			Canvas.SetTop(_desktopColorBorder, scaledRect.Top - _desktopColorBorder.BorderThickness.Top);
			_desktopColorBorder.InvalidateMeasure();
			Canvas.SetLeft(_desktopColorImage, -(scaledRect.Left));
			Canvas.SetTop(_desktopColorImage, -(scaledRect.Top));

			SelectionVm.SelectedArea = _selectedArea;
		}

		/// <summary>
		/// GetIdealPosition compares against monitor bounds in screen pixels, so the selection is
		/// moved to screen coordinates, positioned, then moved back and down-scaled for the canvas.
		/// </summary>
		private void ShowToolbar(bool show)
		{
			if (show)
			{
				SelectionVm.AdjustWebCamButtonVisibility();
				_selectionControls.Visibility = Visibility.Visible;

				var sizeOfControl = ScaleUI.UpScaleSize(new Size(_selectionControls.ActualWidth,
															_selectionControls.ActualHeight));
				var selectRect = _selectedArea;
				selectRect.Offset(ScaleUI.UpScaleX(SystemParameters.VirtualScreenLeft),
								  ScaleUI.UpScaleY(SystemParameters.VirtualScreenTop));
				var point = GetIdealPosition(selectRect, sizeOfControl, 0);
				point.Offset((ScaleUI.UpScaleX(-SystemParameters.VirtualScreenLeft)),
							 (ScaleUI.UpScaleY(-SystemParameters.VirtualScreenTop)));
				ScaleUI.DownScalePoint(ref point);
				Canvas.SetLeft(_selectionControls, point.X);
				Canvas.SetTop(_selectionControls, point.Y);
				if (IsFirstTimeSeeingWebCamButton())
				{
					// The flag is set before the bubble opens, so the first-time message appears
					// only once.
					_programImpl.HasSeenWebCamMessage = true;
					var bubbleTip = new BubbleTip(new TextBlock
					                              	{
					                              		Text = SelectionVm.WebCamFirstMessage,
					                              		Foreground = System.Windows.Media.Brushes.Black
					                              	}, TimeSpan.FromSeconds(4))
					                {
					                	PlacementTarget = _webCamButton
					                };
					bubbleTip.BubbleOpen();
				}
			}
			else
			{
				_selectionControls.Visibility = Visibility.Hidden;
			}
		}

		private bool IsFirstTimeSeeingWebCamButton()
		{
			return !_programImpl.HasSeenWebCamMessage && (SelectionVm.WebCamButtonVisibility.Equals(Visibility.Visible));
		}

		/// <summary>
		/// Does nothing when the state is unchanged; otherwise swaps the cursor, crosshair, size
		/// label and toolbar, and always redraws the selection.
		/// </summary>
		private void SwitchState(SelectionState newState)
		{
			if (newState == _selectState)
				return;

			_selectState = newState;

			if (_selectState == SelectionState.ModifySelection)
			{
				ShowToolbar(true);
				UpdateCursors(Cursors.Arrow);
				SetCrosshairVisibility(Visibility.Hidden);
				_selectingGrid.Visibility = Visibility.Hidden;
			}
			else
			{
				ShowToolbar(false);
				_draggingARegion = false;
				UpdateCursors(Cursors.None);
				SetCrosshairVisibility(Visibility.Visible);
				_selectingGrid.Visibility = Visibility.Visible;
			}
			UpdateSelectedArea();
		}

		/// <summary>
		/// Clips the selection to the window-relative virtual screen and keeps it at least 1 × 1.
		/// Example: (-10,50,100,100) becomes (0,50,90,100).
		/// </summary>
		private void ProcessSelection()
		{
			var capScreen = new Rect(0,
									 0,
									 ScaleUI.UpScaleX(SystemParameters.VirtualScreenWidth),
									 ScaleUI.UpScaleY(SystemParameters.VirtualScreenHeight));

			_selectedArea.Intersect(capScreen);

			_selectedArea.Width = Math.Max(_selectedArea.Width, 1);
			_selectedArea.Height = Math.Max(_selectedArea.Height, 1);

			EndSelection();
		}

		/// <summary>
		/// Result is filled before ResetSelection, which overwrites the selection with an
		/// off-screen placeholder; SelectedScreenArea adds ScreenMin to get screen coordinates. The
		/// event is raised last, after the window is hidden and the captures are released.
		/// </summary>
		private void EndSelection()
		{
			WebCamTransitionControl.WebCamHostBorder.Child = null;
			_mouseButtonDown = false;
			_draggingARegion = false;
			this.Result.ResultType = _selectionResult;
			this.Result.DesktopCapture = _desktopColorBitmap;
			this.Result.SelectedClientArea = _selectedArea;
			var boundsForSelectedArea = _selectedArea;
			boundsForSelectedArea.Offset(ScreenMin.X, ScreenMin.Y);
			this.Result.SelectedScreenArea = boundsForSelectedArea;
			ResetSelection();
			_listOfWindows.Clear();
			_desktopColorImage.Source = null;
			_desktopGray.Source = null;
			_desktopColorBitmap = null;
			Width = 0;
			Height = 0;
			Hide();
			SetLockGuideVisibility(Visibility.Hidden);
			_onSelectionEndedEvent(this);
		}

		/// <summary>
		/// A video capture keeps the webcam running, while every other outcome resets it fully.
		/// </summary>
		private void ResetWebCam()
		{
			if(_selectionResult == RichSelection.SelectionResult.Video)
				SelectionVm.ResetWithoutStoppingWebcam();
			else
				SelectionVm.Reset();
		}

		/// <summary>
		/// Moves the crosshair, size label and a 1 × 1 selection to the left of the visible area so
		/// nothing from this session shows when the window reappears. Example at scale 1, left 0,
		/// width 1920, border 1: the selection sits at x = -1922.
		/// </summary>
		private void ResetSelection()
		{
			ResetWebCam();

			_crossHoriz.Y1 = ScaleUI.UpScaleY(SystemParameters.VirtualScreenTop - _crossHoriz.StrokeThickness);
			_crossHoriz.Y2 = ScaleUI.UpScaleY(SystemParameters.VirtualScreenTop - _crossHoriz.StrokeThickness);
			_crossVert.X1 = ScaleUI.UpScaleX(SystemParameters.VirtualScreenLeft - _crossHoriz.StrokeThickness);
			_crossVert.X2 = ScaleUI.UpScaleX(SystemParameters.VirtualScreenLeft - _crossHoriz.StrokeThickness);

			Canvas.SetLeft(_selectingGrid, ScaleUI.UpScaleX(
				SystemParameters.VirtualScreenLeft - SystemParameters.VirtualScreenWidth - _selectingGrid.ActualWidth));

			_selectedArea = new Rect((ScaleUI.UpScaleX(SystemParameters.VirtualScreenLeft - SystemParameters.
				VirtualScreenWidth - _desktopColorBorder.BorderThickness.Right	-1)), 0, 1, 1);
			UpdateSelectedArea();
			SwitchState(SelectionState.InitialSelection);
		}


		/// <summary>
		/// An Image result uses the stored capture unless the webcam is showing.
		/// </summary>
		public void OnButtonClickImage(object sender, RoutedEventArgs args)
		{
			_selectionResult = RichSelection.SelectionResult.Image;
			if (SelectionVm.IsWebCamShowing)
			{
				//we have to re-capture because the desktop capture no longer includes the cam image, since we hide
				//it while the webcam is showing, to allow for the webcam overlay
				_desktopColorBitmap = ScreenCapturing.CaptureDesktop();
			}
			ProcessSelection();
		}

		public void OnButtonClickVideo(object sender, RoutedEventArgs args)
		{
			_selectionResult = RichSelection.SelectionResult.Video;
			ProcessSelection();
		}

		/// <summary>
		/// Returns to InitialSelection but keeps the rectangle; the next mouse move replaces it
		/// with the window under the pointer.
		/// </summary>
		public void OnButtonClickRedo(object sender, RoutedEventArgs args)
		{
			ResetWebCam();

			_mouseButtonDown = false;
			_mouseDownStartPoint = new Point();
			SwitchState(SelectionState.InitialSelection);
		}

		public void OnButtonClickCancel(object sender, RoutedEventArgs args)
		{
			CancelSelection();
		}

		/// <summary>
		/// The tip text and its position are taken from the hovered button's Tag.
		/// </summary>
		private void OnButtonMouseEnter(object sender, MouseEventArgs e)
		{
			_currentlyMousedOverButton = sender as Button;

			UpdateTooltip();
		}

		private void OnButtonMouseLeave(object sender, MouseEventArgs e)
		{
			_buttonTipTextBlock.Text = String.Empty;
			_currentlyMousedOverButton = new Button();
		}


		/// <summary>
		/// A disabled button raises no mouse events, so its panel, which has a transparent
		/// background and can therefore be hit, shows the tip instead.
		/// </summary>
		private void webcambuttonParent_OnMouseEnter(object sender, MouseEventArgs e)
		{
			if (!_webCamButton.IsEnabled)
			{
				_currentlyMousedOverButton = _webCamButton;
				UpdateTooltip();
			}
		}

		private void webcambuttonParent_OnMouseLeave(object sender, MouseEventArgs e)
		{
			if (!_webCamButton.IsEnabled)
			{
				_buttonTipTextBlock.Text = String.Empty;
				_currentlyMousedOverButton = new Button();
			}
		}

		/// <summary>
		/// Requires origPoint to lie on the dragged edge, which the mouse-down snap and the
		/// per-move update ensure. East and south grow the size by the delta; north and west move
		/// the origin and shrink it. A negative size flips the rectangle and the handle. Example: W
		/// at x 100, width 50, delta +80 gives x 150, width 30, handle E.
		/// </summary>
		private Rect CalculateModifiedRect(SelectionModifyDirection modifyType, Point origPoint,
			Point newPt, Rect origRect)
		{
			var returnRect = new Rect(origRect.Location, origRect.Size);
			var origWidth = origRect.Width;
			var origHeight = origRect.Height;

			if (modifyType == SelectionModifyDirection.Move)
			{
				returnRect.Offset((newPt.X - origPoint.X), (newPt.Y - origPoint.Y));
			}
			else
			{
				if (modifyType == SelectionModifyDirection.E ||
					modifyType == SelectionModifyDirection.NE ||
					modifyType == SelectionModifyDirection.SE)
				{
					returnRect.Location = new Point(returnRect.Left, returnRect.Top);
					origWidth += (newPt.X - origPoint.X);
				}
				if (modifyType == SelectionModifyDirection.N ||
					modifyType == SelectionModifyDirection.NE ||
					modifyType == SelectionModifyDirection.NW)
				{
					returnRect.Location = new Point(returnRect.Left, origPoint.Y + (newPt.Y - origPoint.Y));
					origHeight -= (newPt.Y - origPoint.Y);
				}
				if (modifyType == SelectionModifyDirection.W ||
					modifyType == SelectionModifyDirection.NW ||
					modifyType == SelectionModifyDirection.SW)
				{
					returnRect.Location = new Point(origPoint.X + (newPt.X - origPoint.X), returnRect.Top);
					origWidth -= (newPt.X - origPoint.X);
				}
				if (modifyType == SelectionModifyDirection.S ||
					modifyType == SelectionModifyDirection.SE ||
					modifyType == SelectionModifyDirection.SW)
				{
					returnRect.Location = new Point(returnRect.Left, returnRect.Top);
					origHeight += (newPt.Y - origPoint.Y);
				}

				if (origWidth < 0)
				{
					returnRect.Location = new Point((returnRect.Left + origWidth), returnRect.Top);
					origWidth = Math.Abs(origWidth);
					_selectionModifyDirection = FlipModifyType(_selectionModifyDirection, true, false);
				}

				if (origHeight < 0)
				{
					returnRect.Location = new Point(returnRect.Left, (returnRect.Top + origHeight));
					origHeight = Math.Abs(origHeight);
					_selectionModifyDirection = FlipModifyType(_selectionModifyDirection, false, true);
				}

				returnRect.Size = new Size(origWidth, origHeight);
			}
			return returnRect;
		}

		/// <summary>
		/// Mirrors a handle across the flipped axis; handles that lie on the other axis, such as N
		/// when only X flips, stay the same.
		/// </summary>
		private SelectionModifyDirection FlipModifyType(SelectionModifyDirection origType,
			bool flipX, bool flipY)
		{
			var returnType = origType;
			if (flipX && flipY)
			{
				switch (origType)
				{
					case SelectionModifyDirection.NW:
						returnType = SelectionModifyDirection.SE;
						break;
					case SelectionModifyDirection.NE:
						returnType = SelectionModifyDirection.SW;
						break;
					case SelectionModifyDirection.SE:
						returnType = SelectionModifyDirection.NW;
						break;
					case SelectionModifyDirection.SW:
						returnType = SelectionModifyDirection.NE;
						break;
				}
			}
			else if (flipX)
			{
				switch (origType)
				{
					case SelectionModifyDirection.NW:
						returnType = SelectionModifyDirection.NE;
						break;
					case SelectionModifyDirection.NE:
						returnType = SelectionModifyDirection.NW;
						break;
					case SelectionModifyDirection.W:
						returnType = SelectionModifyDirection.E;
						break;
					case SelectionModifyDirection.SW:
						returnType = SelectionModifyDirection.SE;
						break;
					case SelectionModifyDirection.SE:
						returnType = SelectionModifyDirection.SW;
						break;
					case SelectionModifyDirection.E:
						returnType = SelectionModifyDirection.W;
						break;
				}
			}
			else if (flipY)
			{
				switch (origType)
				{
					case SelectionModifyDirection.NW:
						returnType = SelectionModifyDirection.SW;
						break;
					case SelectionModifyDirection.N:
						returnType = SelectionModifyDirection.S;
						break;
					case SelectionModifyDirection.NE:
						returnType = SelectionModifyDirection.SE;
						break;
					case SelectionModifyDirection.SW:
						returnType = SelectionModifyDirection.NW;
						break;
					case SelectionModifyDirection.S:
						returnType = SelectionModifyDirection.N;
						break;
					case SelectionModifyDirection.SE:
						returnType = SelectionModifyDirection.NE;
						break;
				}
			}

			return returnType;
		}

		/// <summary>
		/// Corners take priority over sides and sides over the inside, so a point near a corner
		/// always resizes in both directions; a point outside every zone gives None.
		/// </summary>
		private SelectionModifyDirection GetModifyTypeForPoint(Rect Rect, Point ptToCheck)
		{
			if (CheckCornerPoint(Rect.Location, ptToCheck))
			{
				return SelectionModifyDirection.NW;
			}

			if (CheckCornerPoint(new Point(Rect.Right, Rect.Top), ptToCheck))
			{
				return SelectionModifyDirection.NE;
			}

			if (CheckCornerPoint(new Point(Rect.Right, Rect.Bottom), ptToCheck))
			{
				return SelectionModifyDirection.SE;
			}

			if (CheckCornerPoint(new Point(Rect.Left, Rect.Bottom), ptToCheck))
			{
				return SelectionModifyDirection.SW;
			}

			if (CheckSidePoint(Rect, ptToCheck, SideToCheck.Left))
			{
				return SelectionModifyDirection.W;
			}

			if (CheckSidePoint(Rect, ptToCheck, SideToCheck.Top))
			{
				return SelectionModifyDirection.N;
			}

			if (CheckSidePoint(Rect, ptToCheck, SideToCheck.Right))
			{
				return SelectionModifyDirection.E;
			}

			if (CheckSidePoint(Rect, ptToCheck, SideToCheck.Bottom))
			{
				return SelectionModifyDirection.S;
			}

			if (Rect.Contains(ptToCheck))
			{
				return SelectionModifyDirection.Move;
			}

			return SelectionModifyDirection.None;
		}

		/// <summary>
		/// Opposite handles share a cursor, for example NW and SE both use SizeNWSE.
		/// </summary>
		private Cursor SelectCursorBasedOnPoint(Rect Rect, Point ptToCheck)
		{
			var selectionModifyDirection = GetModifyTypeForPoint(Rect, ptToCheck);
			var newCursor = Cursors.Arrow;

			switch (selectionModifyDirection)
			{
				case SelectionModifyDirection.None:
					newCursor = Cursors.Arrow;
					break;
				case SelectionModifyDirection.Move:
					newCursor = Cursors.ScrollAll;
					break;
				case SelectionModifyDirection.NW:
					newCursor = Cursors.SizeNWSE;
					break;
				case SelectionModifyDirection.N:
					newCursor = Cursors.SizeNS;
					break;
				case SelectionModifyDirection.NE:
					newCursor = Cursors.SizeNESW;
					break;
				case SelectionModifyDirection.E:
					newCursor = Cursors.SizeWE;
					break;
				case SelectionModifyDirection.SE:
					newCursor = Cursors.SizeNWSE;
					break;
				case SelectionModifyDirection.S:
					newCursor = Cursors.SizeNS;
					break;
				case SelectionModifyDirection.SW:
					newCursor = Cursors.SizeNESW;
					break;
				case SelectionModifyDirection.W:
					newCursor = Cursors.SizeWE;
					break;
			}

			return newCursor;
		}

		/// <summary>
		/// Each side zone is a strip 10 units thick centred on the edge, starting 5 units before
		/// its first corner and running to its second corner, with strict bounds. Example: for a
		/// top edge at y 100, y from 96 to 104 counts.
		/// </summary>
		private bool CheckSidePoint(Rect Rect, Point ptToCheck, SideToCheck sideToCheck)
		{
			var returnValue = false;
			var checkRect = new Rect();

			var borderSize = 5;

			switch (sideToCheck)
			{
				case SideToCheck.Left:
					checkRect.Location = new Point(Rect.Left - borderSize, Rect.Top - borderSize);
					checkRect.Size = new Size(2 * borderSize, (Rect.Bottom - Rect.Top) + borderSize);
					break;
				case SideToCheck.Top:
					checkRect.Location = new Point(Rect.Left - borderSize, Rect.Top - borderSize);
					checkRect.Size = new Size((Rect.Right - Rect.Left) + borderSize, 2 * borderSize);
					break;
				case SideToCheck.Right:
					checkRect.Location = new Point(Rect.Right - borderSize, Rect.Top - borderSize);
					checkRect.Size = new Size(2 * borderSize, (Rect.Bottom - Rect.Top) + borderSize);
					break;
				case SideToCheck.Bottom:
					checkRect.Location = new Point(Rect.Left - borderSize, Rect.Bottom - borderSize);
					checkRect.Size = new Size((Rect.Right - Rect.Left) + borderSize, 2 * borderSize);
					break;
			}

			if ((ptToCheck.X > checkRect.Left && ptToCheck.X < checkRect.Right) &&
				(ptToCheck.Y > checkRect.Top && ptToCheck.Y < checkRect.Bottom))
			{
				returnValue = true;
			}
			return returnValue;
		}

		/// <summary>
		/// An open 10 × 10 square centred on the corner. Example: corner (100,100) accepts x and y
		/// strictly between 95 and 105.
		/// </summary>
		private bool CheckCornerPoint(Point ptCorner, Point ptToCheck)
		{
			var returnValue = false;

			var borderSize = 5;

			if ((ptToCheck.X > (ptCorner.X - borderSize) && ptToCheck.X < (ptCorner.X + borderSize)) &&
				(ptToCheck.Y > (ptCorner.Y - borderSize) && ptToCheck.Y < (ptCorner.Y + borderSize)))
			{
				returnValue = true;
			}
			return returnValue;
		}

		/// <summary>
		/// Picks the monitor that overlaps the selection most, then places the toolbar below the
		/// selection, else to its left, else above it, else to its right, and finally inside its
		/// bottom-left corner. NaN marks an unset coordinate. Example: with the selection ending at
		/// y 900 on a 1080-high screen and a 40-high toolbar, 940 &lt; 1080 puts it at y 900.
		/// </summary>
		public static Point GetIdealPosition(Rect selectRect, Size sizeOfControl, double padding)
		{
			var retVal = new Point(Double.NaN, Double.NaN);
			var interRegion = new Rect(Double.NaN, Double.NaN, Double.NaN, Double.NaN);
			var interScreen = new Rect(Double.NaN, Double.NaN, Double.NaN, Double.NaN);
			var maxIntArea = 0.0;

			var screens = System.Windows.Forms.Screen.AllScreens;
			foreach (var screen in screens)
			{
				var screenArea = new Rect(screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height);
				var testIntersect = screenArea;
				testIntersect.Intersect(selectRect);
				if (!testIntersect.IsEmpty && testIntersect.Width * testIntersect.Height > maxIntArea)
				{
					maxIntArea = testIntersect.Width * testIntersect.Height;
					interScreen = screenArea;
					interRegion = testIntersect;
				}
			}

			if (interRegion.Bottom + sizeOfControl.Height + padding < interScreen.Bottom)
			{
				retVal.Y = interRegion.Bottom + padding;
				retVal.X = Math.Max(interRegion.Left, interScreen.Left);
				if (retVal.X + sizeOfControl.Width > interScreen.Right)
				{
					retVal.X = interScreen.Right - sizeOfControl.Width;
				}
			}
			else if (interRegion.Left - sizeOfControl.Width - padding > interScreen.Left)
			{
				retVal.X = interRegion.Left - sizeOfControl.Width;
				// Aligns the toolbar's bottom with the selection's bottom, limited to the screen's
				// bottom.
				retVal.Y = Math.Min(interRegion.Bottom, interScreen.Bottom) - sizeOfControl.Height;
			}

			if (double.IsNaN(retVal.X) || double.IsNaN(retVal.Y))
			{
				if (interRegion.Top - sizeOfControl.Height - padding > interScreen.Top)
				{
					retVal.Y = interRegion.Top - sizeOfControl.Height - padding;
					retVal.X = interRegion.Left;
					if (retVal.X < interScreen.Left)
					{
						retVal.X = interScreen.Left;
					}
				}
			}

			if (double.IsNaN(retVal.X) || double.IsNaN(retVal.Y))
			{
				if (interRegion.Top - sizeOfControl.Height - padding > interScreen.Top)
				{
					retVal.Y = interRegion.Top - sizeOfControl.Height - padding;
					retVal.X = Math.Min(interRegion.Right, interScreen.Right) - sizeOfControl.Width;
					if (retVal.X < interScreen.Left)
					{
						retVal.X = interScreen.Left;
					}
				}
				else if (interRegion.Right + sizeOfControl.Width + padding < interScreen.Right)
				{
					retVal.X = interRegion.Right;
					retVal.Y = Math.Max(interRegion.Top, interScreen.Top);
				}
			}

			if (double.IsNaN(retVal.X) || double.IsNaN(retVal.Y))
			{
				// Last resort: the toolbar goes inside the selection, against its bottom-left
				// corner.
				retVal = new Point(interRegion.Left, (interRegion.Height + interRegion.Top) - sizeOfControl.Height);
			}
			return retVal;
		}

		/// <summary>
		/// Centres the tip over the hovered button and clamps it 5 units inside the panel. The
		/// margin is cleared and layout updated first so DesiredSize reflects the new text.
		/// Example: panel width 300, button centre 280, tip width 60 gives 250, then 250 + 60 &gt;
		/// 295 moves it to 235.
		/// </summary>
		private void UpdateTooltip()
		{
			_buttonTipTextBlock.Text = _currentlyMousedOverButton.Tag as string;
			_buttonTipTextBlock.Margin = new Thickness(0, 0, 0, 0);
			_buttonTipTextBlock.UpdateLayout();
			var buttonPosition = _currentlyMousedOverButton.PointToScreen(new Point(_currentlyMousedOverButton.ActualWidth / 2, 0));
			var xOffset = _selectionStackPanel.PointFromScreen(buttonPosition).X;
			xOffset -= _buttonTipTextBlock.DesiredSize.Width / 2;
			if (xOffset + _buttonTipTextBlock.DesiredSize.Width > _selectionStackPanel.ActualWidth - 5)
			{
				xOffset = _selectionStackPanel.ActualWidth - _buttonTipTextBlock.DesiredSize.Width - 5;
			}
			xOffset = Math.Max(5, xOffset);
			_buttonTipTextBlock.Margin = new Thickness(xOffset, 0, 0, 0);
		}
	}
}
