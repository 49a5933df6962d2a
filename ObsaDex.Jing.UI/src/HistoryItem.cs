/*
 * Draws a history tile from its own cached DrawingVisual children rather than a template: two
 * rounded background shapes, a centred name-and-size caption, and share, embed, delete and
 * multi-delete squares. The visuals are built once in OnLoaded. Each later change to IsSelected,
 * SelectionCount or TextBrush runs Refresh, which shows or hides visuals by setting Opacity and
 * rebuilds the caption. Mouse handling hit tests these children and skips any with Opacity 0, so
 * only the buttons on show can be pressed. A press records the button under the pointer and
 * captures the mouse. The release fires that button's bubbling routed event only if it lands on
 * the same button.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Derives from FrameworkElement rather than Control, so there is no template; everything shown
    /// comes from the visual children in _visuals.
    /// </summary>
    internal class HistoryItem : FrameworkElement
    {
        #region Dependency Properties

        /// <summary>
        /// The default black brush in the metadata is one instance shared by every tile. Assigning
        /// a new brush runs TextBrush_Changed, which redraws the caption in it.
        /// </summary>
        public static readonly DependencyProperty TextBrushProperty = DependencyProperty.Register(
            "TextBrush",
            typeof(Brush),
            typeof(HistoryItem),
            new PropertyMetadata(new SolidColorBrush(Colors.Black), TextBrush_Changed));

        /// <summary>
        /// The change callback runs Refresh, which switches between the selected layout and the
        /// caption-only unselected layout.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected",
            typeof(bool),
            typeof(HistoryItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, IsSelected_Changed));

        /// <summary>
        /// Matters only while IsSelected is true. A value above 1 swaps the share, embed and delete
        /// squares for the single multi-delete square.
        /// </summary>
        public static readonly DependencyProperty SelectionCountProperty = DependencyProperty.Register(
            "SelectionCount",
            typeof(int),
            typeof(HistoryItem),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender, SelectionCount_Changed));

        /// <summary>
        /// There is no change callback, so setting FileName alone does not redraw. The new name
        /// appears the next time Refresh rebuilds the caption.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register(
            "FileName",
            typeof(string),
            typeof(HistoryItem),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Like FileName, this is read only when the caption is rebuilt. It is trimmed and shown as
        /// given, with no size formatting here.
        /// </summary>
        public static readonly DependencyProperty FileSizeProperty = DependencyProperty.Register(
            "FileSize",
            typeof(string),
            typeof(HistoryItem),
            new PropertyMetadata(string.Empty));

        public Brush TextBrush
        {
            get { return (Brush)GetValue(TextBrushProperty); }
            set { SetValue(TextBrushProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public int SelectionCount
        {
            get { return (int)GetValue(SelectionCountProperty); }
            set { SetValue(SelectionCountProperty, value); }
        }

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

        #endregion

        #region Events

        /// <summary>
        /// Bubble routing lets a handler on any ancestor, such as the containing list, receive
        /// clicks from every tile. The args' source identifies which tile was clicked.
        /// </summary>
        public static readonly RoutedEvent ShareButtonClickEvent = EventManager.RegisterRoutedEvent(
          "ShareButtonClick",
          RoutingStrategy.Bubble,
          typeof(RoutedEventHandler),
          typeof(HistoryItem));

        public event RoutedEventHandler ShareButtonClick
        {
            add { AddHandler(ShareButtonClickEvent, value); }
            remove { RemoveHandler(ShareButtonClickEvent, value); }
        }

        public static readonly RoutedEvent EmbedButtonClickEvent = EventManager.RegisterRoutedEvent(
          "EmbedButtonClick",
          RoutingStrategy.Bubble,
          typeof(RoutedEventHandler),
          typeof(HistoryItem));

        public event RoutedEventHandler EmbedButtonClick
        {
            add { AddHandler(EmbedButtonClickEvent, value); }
            remove { RemoveHandler(EmbedButtonClickEvent, value); }
        }

        public static readonly RoutedEvent DeleteButtonClickEvent = EventManager.RegisterRoutedEvent(
          "DeleteButtonClick",
          RoutingStrategy.Bubble,
          typeof(RoutedEventHandler),
          typeof(HistoryItem));

        public event RoutedEventHandler DeleteButtonClick
        {
            add { AddHandler(DeleteButtonClickEvent, value); }
            remove { RemoveHandler(DeleteButtonClickEvent, value); }
        }

        /// <summary>
        /// Raised in place of the single delete event when more than one item is selected, because
        /// the multi-delete square then replaces the other three.
        /// </summary>
        public static readonly RoutedEvent MultiDeleteButtonClickEvent = EventManager.RegisterRoutedEvent(
          "MultiDeleteButtonClick",
          RoutingStrategy.Bubble,
          typeof(RoutedEventHandler),
          typeof(HistoryItem));

        public event RoutedEventHandler MultiDeleteButtonClick
        {
            add { AddHandler(MultiDeleteButtonClickEvent, value); }
            remove { RemoveHandler(MultiDeleteButtonClickEvent, value); }
        }

        /// <summary>
        /// Passing this as the source is what lets a shared ancestor handler tell which tile raised
        /// the event.
        /// </summary>
        private void FireShareButtonClick()
        {
            RaiseEvent(new RoutedEventArgs(HistoryItem.ShareButtonClickEvent, this));
        }
        private void FireEmbedButtonClick()
        {
            RaiseEvent(new RoutedEventArgs(HistoryItem.EmbedButtonClickEvent, this));
        }
        private void FireDeleteButtonClick()
        {
            RaiseEvent(new RoutedEventArgs(HistoryItem.DeleteButtonClickEvent, this));
        }
        private void FireMultiDeleteButtonClick()
        {
            RaiseEvent(new RoutedEventArgs(HistoryItem.MultiDeleteButtonClickEvent, this));
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Holds the children reported through VisualChildrenCount and GetVisualChild. Their order
        /// is the draw order: later entries are drawn on top and are reached first by hit testing.
        /// </summary>
        private VisualCollection _visuals;

        /// <summary>
        /// Each shape is built once and cached in these fields, and the Draw builders return the
        /// cached visual on later calls. All are null until OnLoaded.
        /// </summary>
        private DrawingVisual _upperBorder;
        private DrawingVisual _lowerBorder;
        private DrawingVisual _shareButton;
        private DrawingVisual _embedButton;
        private DrawingVisual _deleteButton;
        private DrawingVisual _multiDeleteButton;
        private DrawingVisual _fileSizeAndNameText;

        /// <summary>
        /// The button under the pointer when the left button went down. It is dimmed while held and
        /// compared against on release.
        /// </summary>
        private DrawingVisual _pressedVisual;
        /// <summary>
        /// Set by the release hit test only when the release lands on _pressedVisual.
        /// </summary>
        private DrawingVisual _clickedVisual;
        /// <summary>
        /// Set by the mouse-move hit test and read right away to choose a tooltip.
        /// </summary>
        private DrawingVisual _hoveredVisual;

        private HistoryItemToolTips _toolTips;
        private HistoryItemFont _font = new HistoryItemFont();
        private HistoryItemBrushes _brushes = new HistoryItemBrushes();

        #endregion

        #region Properties (consts presently)

        /// <summary>
        /// Side length of each square button. The button positions are also derived from it.
        /// </summary>
        double ButtonSize
        {
            get { return 20; }
        }

        /// <summary>
        /// The font for this element
        /// </summary>
        internal HistoryItemFont Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// The item brushes
        /// </summary>
        internal HistoryItemBrushes ItemBrushes
        {
            get { return _brushes; }
            set { _brushes = value; }
        }

        /// <summary>
        /// OnMouseMove reads this to pick the tooltip for the hovered button.
        /// </summary>
        internal HistoryItemToolTips ToolTips
        {
            get { return _toolTips; }
            set { _toolTips = value; }
        }

        #endregion

        #region Constructor

        public HistoryItem()
            : base()
        {
            // Passing this as the parent attaches every added visual to the element, which is
            // required for the visuals to render and be hit tested.
            _visuals = new VisualCollection(this);
            // Building waits for Loaded, and all the geometry reads Width and Height at that
            // point. The shapes are fixed when first built, so later size changes do not move
            // them.
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        #endregion

        /// <summary>
        /// Forwards the change to the instance. The property is registered with HistoryItem as
        /// owner, so the cast yields a HistoryItem.
        /// </summary>
        static void IsSelected_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            bool newVal = (bool)e.NewValue;
            bool oldVal = (bool)e.OldValue;
            if (oldVal != newVal)
            {
                HistoryItem item = o as HistoryItem;
                item.OnIsSelectedChanged(newVal);
            }
        }

        static void SelectionCount_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            int newVal = (int)e.NewValue;
            int oldVal = (int)e.OldValue;
            if (oldVal != newVal)
            {
                HistoryItem item = o as HistoryItem;
                item.OnSelectionCountChanged(newVal);
            }
        }

        static void TextBrush_Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            Brush newVal = (Brush)e.NewValue;
            Brush oldVal = (Brush)e.OldValue;
            // This compares references, so assigning a different brush object of the same colour
            // still triggers a redraw.
            if (oldVal != newVal)
            {
                HistoryItem item = o as HistoryItem;
                item.OnTextBrushChanged(newVal);
            }
        }

        /// <summary>
        /// All three handlers ignore the passed value, because Refresh re-reads the properties
        /// itself.
        /// </summary>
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
        /// The add order sets the initial z-order: backgrounds at the bottom, then the caption,
        /// then the buttons on top. Refresh then sets which visuals are shown.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _visuals.Clear();
            _visuals.Add(DrawUpperBorder());
            _visuals.Add(DrawLowerBorder());
            _visuals.Add(DrawFileSizeAndNameText());
            _visuals.Add(DrawShareButton());
            _visuals.Add(DrawEmbedButton());
            _visuals.Add(DrawDeleteButton());
            _visuals.Add(DrawMultiDeleteButton());
            Refresh();
        }

        /// <summary>
        /// Before OnLoaded the cached visuals are null, and the state methods skip each null one,
        /// so property changes made that early show nothing.
        /// </summary>
        private void Refresh()
        {
            if (this.IsSelected)
            {
                DrawVisible();
            }
            else
            {
                DrawHidden();
            }
        }

        #region Funcs to build draw, but don't yet, elements

        /// <summary>
        /// The upper background covers the top 80% of the height. With Width 200 and Height 100 it
        /// is the rounded rectangle from (0,0) to (200,80).
        /// </summary>
        private DrawingVisual DrawUpperBorder()
        {
            if (_upperBorder == null)
            {
                _upperBorder = new DrawingVisual();
                using (DrawingContext dc = _upperBorder.RenderOpen())
                {
                    dc.DrawRoundedRectangle(ItemBrushes.Background, null, new Rect(new Point(0, 0), new Point(Width, .80 * Height)), 6, 6);
                }
            }

            return _upperBorder;
        }

        /// <summary>
        /// A tab a quarter of Height tall and half of Width wide. Its top sits 30% of its own
        /// height above the upper shape's bottom edge, so the two overlap. With 200 by 100: height
        /// 25, top 80 − 7.5 = 72.5, spanning x 0–100 and y 72.5–97.5.
        /// </summary>
        private DrawingVisual DrawLowerBorder()
        {
            if (_lowerBorder == null)
            {
                _lowerBorder = new DrawingVisual();
                using (DrawingContext dc = _lowerBorder.RenderOpen())
                {
                    double height = .25 * Height;
                    dc.DrawRoundedRectangle(ItemBrushes.Background, null, new Rect(0, (.80 * Height) - 0.3 * height, 0.5 * Width, height), 6, 6);
                }
            }

            return _lowerBorder;
        }

        /// <summary>
        /// Every button's top is Height − 20 − 7. With Height 100 that is 73, so the squares occupy
        /// y 73–93 inside the lower tab. Share sits 5 from the left edge.
        /// </summary>
        private DrawingVisual DrawShareButton()
        {
            if (_shareButton == null)
            {
                _shareButton = new DrawingVisual();
                using (DrawingContext dc = _shareButton.RenderOpen())
                {
                    dc.DrawRectangle(ItemBrushes.ShareButtonBrush, null, new Rect(5, Height - ButtonSize - 7, ButtonSize, ButtonSize));
                }
            }

            return _shareButton;
        }

        /// <summary>
        /// Centred in the left half. With Width 200, x = 0.5 × (100 − 20) = 40, which falls between
        /// share at 5 and delete at 75.
        /// </summary>
        private DrawingVisual DrawEmbedButton()
        {
            if (_embedButton == null)
            {
                _embedButton = new DrawingVisual();
                using (DrawingContext dc = _embedButton.RenderOpen())
                {
                    dc.DrawRectangle(ItemBrushes.EmbedButtonBrush, null, new Rect(0.5 * ((0.5 * Width) - ButtonSize), Height - ButtonSize - 7, ButtonSize, ButtonSize));
                }
            }

            return _embedButton;
        }

        /// <summary>
        /// Right-aligned within the left half with a 5 margin. With Width 200, x = 100 − 20 − 5 =
        /// 75.
        /// </summary>
        private DrawingVisual DrawDeleteButton()
        {
            if (_deleteButton == null)
            {
                _deleteButton = new DrawingVisual();
                using (DrawingContext dc = _deleteButton.RenderOpen())
                {
                    dc.DrawRectangle(ItemBrushes.DeleteButtonBrush, null, new Rect((.5 * Width) - ButtonSize - 5 , Height - ButtonSize - 7, ButtonSize, ButtonSize));
                }
            }

            return _deleteButton;
        }

        /// <summary>
        /// Uses the same rectangle as the share square but is filled with the delete brush.
        /// </summary>
        private DrawingVisual DrawMultiDeleteButton()
        {
            if (_multiDeleteButton == null)
            {
                _multiDeleteButton = new DrawingVisual();
                using (DrawingContext dc = _multiDeleteButton.RenderOpen())
                {
                    dc.DrawRectangle(ItemBrushes.DeleteButtonBrush, null, new Rect(5, Height - ButtonSize - 7, ButtonSize, ButtonSize));
                }
                // It starts hidden because IgnoreTransparentVisualsFilter skips Opacity 0 visuals.
                // Being added after share, it would otherwise be on top and take every click on
                // that spot.
                _multiDeleteButton.Opacity = 0;
            }

            return _multiDeleteButton;
        }

        /// <summary>
        /// Draws only when the field is null. The state methods null it first, forcing a rebuild
        /// with the current FileName, FileSize and TextBrush.
        /// </summary>
        private DrawingVisual DrawFileSizeAndNameText()
        {
            if (_fileSizeAndNameText == null)
            {
                _fileSizeAndNameText = new DrawingVisual();
                using (DrawingContext dc = _fileSizeAndNameText.RenderOpen())
                {
                    string text = GenerateFileNameAndSizeString();
                    FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, Font.Family, Font.Size, TextBrush);
                    ft.TextAlignment = TextAlignment.Center;
                    // With centre alignment, x marks the middle of the text. y puts the text's
                    // bottom a quarter of its height above the upper shape's lower edge: with
                    // Height 100 and text height 16, y = 80 − 16 − 4 = 60.
                    Point origin = new Point(Width * 0.5, Height * 0.8 - ft.Height - (0.25 * ft.Height));
                    dc.DrawText(ft, origin);
                }
            }

            return _fileSizeAndNameText;
        }
        #endregion

        #region Draw funcs for various states

        /// <summary>
        /// Picks the single or multiple layout, then shows both backgrounds and a freshly drawn
        /// caption.
        /// </summary>
        private void DrawVisible()
        {
            // Only needed if we are in the hidden state
            if (this.IsSelected)
            {
                // A count of 0 or 1 shows share, embed and delete. A count of 2 or more shows only
                // the multi-delete square.
                if (SelectionCount > 1)
                {
                    DrawMultipleSelected();
                }
                else
                {
                    DrawSingleSelected();
                }

                if (_upperBorder != null)
                {
                    _upperBorder.Opacity = 1;
                }
                if (_lowerBorder != null)
                {
                    _lowerBorder.Opacity = 1;
                }
                // Regenerate the _fileSizeAndNameText
                if (_fileSizeAndNameText != null)
                {
                    // Removing and re-adding moves the caption to the end of _visuals, so after
                    // the first Refresh it is topmost. Hit tests still reach the buttons below it,
                    // because the result callbacks continue past any visual that is not a button.
                    _visuals.Remove(_fileSizeAndNameText);
                    _fileSizeAndNameText = null;
                    _visuals.Add(DrawFileSizeAndNameText());
                    _fileSizeAndNameText.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// An unselected tile hides both backgrounds and all buttons but still shows its caption,
        /// so every row keeps listing its file.
        /// </summary>
        private void DrawHidden()
        {
            // Only needed if we are in the visible state
            if (!this.IsSelected)
            {
                if (_upperBorder != null)
                {
                    _upperBorder.Opacity = 0;
                }
                if (_lowerBorder != null)
                {
                    _lowerBorder.Opacity = 0;
                }
                if (_shareButton != null)
                {
                    _shareButton.Opacity = 0;
                }
                if (_embedButton != null)
                {
                    _embedButton.Opacity = 0;
                }
                if (_deleteButton != null)
                {
                    _deleteButton.Opacity = 0;
                }
                if (_multiDeleteButton != null)
                {
                    _multiDeleteButton.Opacity = 0;
                }
                // Regenerate the _fileSizeAndNameText
                if (_fileSizeAndNameText != null)
                {
                    // The same rebuild as in DrawVisible, so TextBrush and name changes also show
                    // on unselected tiles.
                    _visuals.Remove(_fileSizeAndNameText);
                    _fileSizeAndNameText = null;
                    _visuals.Add(DrawFileSizeAndNameText());
                    _fileSizeAndNameText.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// Only opacity changes here. The hit-test filter turns these settings into which square
        /// can be clicked.
        /// </summary>
        private void DrawMultipleSelected()
        {
            if (_shareButton != null)
            {
                _shareButton.Opacity = 0;
            }
            if (_embedButton != null)
            {
                _embedButton.Opacity = 0;
            }
            if (_deleteButton != null)
            {
                _deleteButton.Opacity = 0;
            }
            if (_multiDeleteButton != null)
            {
                _multiDeleteButton.Opacity = 1;
            }
        }

        /// <summary>
        /// The multi-delete square is hidden again so the share square beneath it takes clicks on
        /// the shared rectangle.
        /// </summary>
        private void DrawSingleSelected()
        {
            if (_shareButton != null)
            {
                _shareButton.Opacity = 1;
            }
            if (_embedButton != null)
            {
                _embedButton.Opacity = 1;
            }
            if (_deleteButton != null)
            {
                _deleteButton.Opacity = 1;
            }
            if (_multiDeleteButton != null)
            {
                _multiDeleteButton.Opacity = 0;
            }
        }

        /// <summary>
        /// Dims rather than hides the button. Because 0.45 is not 0, the filter still tests it, so
        /// the release can match it.
        /// </summary>
        private void DrawVisualPressed()
        {
            if (_pressedVisual != null)
            {
                _pressedVisual.Opacity = 0.45;
            }
        }

        /// <summary>
        /// Runs on every left release, including releases of presses that started off a button.
        /// </summary>
        private void DrawVisualUnpressed()
        {
            if (_pressedVisual != null)
            {
                _pressedVisual.Opacity = 1;
            }
        }
        #endregion

        /// <summary>
        /// Builds the caption from the trimmed name and size. If the text would exceed Width minus
        /// 24, it estimates how many name characters to drop using the average character width of
        /// the combined text, then shortens the name and adds an ellipsis.
        /// </summary>
        private string GenerateFileNameAndSizeString()
        {
            string fileName = FileName.Trim();
            string fileSize = FileSize.Trim();
            string fileNameAndSize = string.Format("{0} {1}", fileName, fileSize);

            // Determine the mean width of character in the name + size string
            FormattedText fileNameWidthCheck = new FormattedText(fileNameAndSize, CultureInfo.CurrentCulture,
                                                FlowDirection.LeftToRight, Font.Family, Font.Size, TextBrush);
            // The separating space in the format keeps Length at least 1, so this never divides by
            // zero. Treating every character as average width makes the cut an estimate.
            double avgCharWidth = fileNameWidthCheck.Width / fileNameAndSize.Length;

            // determine if the width of filename and size exceeds the width of the Item
            // minus 12 (* 2) for the padding on the left and right edges
            double maxFileNameAreaWidth = Width - 24.0;
            int numCharsToChop = 0;
            if (fileNameWidthCheck.Width > maxFileNameAreaWidth)
            {
                // Worked example: with Width 200 the limit is 176. A 40-character combined text
                // measuring 240 gives an average of 6, an overshoot of 64, and 64 / 6 = 10.67,
                // rounded up to 11. After the 3 added for padding, 14 characters are cut.
                numCharsToChop = (int)Math.Ceiling((fileNameWidthCheck.Width - maxFileNameAreaWidth) / avgCharWidth);
            }

            // add some padding 
            numCharsToChop += 3;

            string newFileName = fileName;
            // numCharsToChop exceeds 3 only when the text overflowed. Continuing the example, a
            // 30-character name keeps its first 16 characters. When the name is shorter than the
            // cut, this branch is skipped and the full name is kept.
            if ((fileName.Length >= numCharsToChop) && (fileName.Length > 0) && (numCharsToChop > 3))
            {
                // determine how much to chop off - assume we need at least 3 for the ellipses
                newFileName = new string(fileName.ToCharArray(0, fileName.Length - numCharsToChop));
                // Trimming drops a trailing space left by the cut, so the ellipsis follows the
                // last visible character.
                newFileName = newFileName.Trim();
                fileNameAndSize = string.Format("{0}... {1}", newFileName, fileSize);
            }
            else if (fileName.Length >= 14)
            {
                // legacy code pretty much...
                fileNameAndSize = string.Format("{0}... {1}", newFileName, fileSize);
            }
            else
            {
                // legacy code
                fileNameAndSize = string.Format("{0}\t{1}", newFileName, fileSize);
            }

            // Possible results: a shortened name with "..." before the size; a full name of 14 or
            // more characters with "..." before the size; or a shorter full name, a tab, then the
            // size.
            return fileNameAndSize;
        }

        #region Mouse hit testers

        /// <summary>
        /// Points outside Width by Height return null without a hit test. Otherwise the result is
        /// read back from _pressedVisual, which the callback sets.
        /// </summary>
        private DrawingVisual MouseLeftDownHitTest(Point pt)
        {
            DrawingVisual target = null;
            Rect innerItemBounds = new Rect(0, 0, this.Width, this.Height);

            if (innerItemBounds.Contains(pt) == true)
            {
                // VisualTreeHelper reports hits topmost first. The filter drops hidden visuals,
                // and the callback stops at the first button, passing over the backgrounds and the
                // caption.
                VisualTreeHelper.HitTest(this,
                    new HitTestFilterCallback(IgnoreTransparentVisualsFilter),
                    new HitTestResultCallback(MouseLeftButtonDownHitTestResult),
                    new PointHitTestParameters(pt));

                // Cache the _pressedVisual off in 'target' so if someone
                // moves the mouse after this we don't get confused.
                target = _pressedVisual;
            }

            return target;
        }

        /// <summary>
        /// Runs once per visual hit. A non-button result clears _pressedVisual and continues, so
        /// only a button found lower down is recorded.
        /// </summary>
        private HitTestResultBehavior MouseLeftButtonDownHitTestResult(HitTestResult result)
        {
            HitTestResultBehavior behavior = HitTestResultBehavior.Continue;
            _pressedVisual = null;

            DrawingVisual hitVisual = result.VisualHit as DrawingVisual; // This should be the visual that was hit (if there was one)

            if (hitVisual != null)
            {
                // If we hit a button we care about
                if (hitVisual == _shareButton ||
                    hitVisual == _embedButton ||
                    hitVisual == _deleteButton ||
                    hitVisual == _multiDeleteButton)
                {
                    _pressedVisual = hitVisual; // Record which one it was
                    behavior = HitTestResultBehavior.Stop; // and stop our visual traversal
                }
            }

            return behavior;
        }

        /// <summary>
        /// Same shape as MouseLeftDownHitTest, but the result comes from _clickedVisual.
        /// </summary>
        private DrawingVisual MouseLeftUpHitTest(Point pt)
        {
            DrawingVisual target = null;
            Rect innerItemBounds = new Rect(0, 0, this.Width, this.Height);

            if (innerItemBounds.Contains(pt) == true)
            {
                VisualTreeHelper.HitTest(this,
                    new HitTestFilterCallback(IgnoreTransparentVisualsFilter),
                    new HitTestResultCallback(MouseLeftButtonUpHitTestResult),
                    new PointHitTestParameters(pt));

                // Cache the _clickedVisual off in 'target' so if someone
                // moves the mouse after this we don't get confused.
                target = _clickedVisual;
            }

            return target;
        }

        /// <summary>
        /// A release counts only if it lands on the same visual that was pressed. Pressing share
        /// and releasing on delete leaves _clickedVisual null, and nothing fires.
        /// </summary>
        private HitTestResultBehavior MouseLeftButtonUpHitTestResult(HitTestResult result)
        {
            HitTestResultBehavior behavior = HitTestResultBehavior.Continue;
            _clickedVisual = null;

            DrawingVisual hitVisual = result.VisualHit as DrawingVisual; // This should be the visual that was hit (if there was one)

            // Only do something if the visual actually was a button
            if (hitVisual != null && hitVisual == _pressedVisual)
            {
                // That button should receive our click
                behavior = HitTestResultBehavior.Stop; // Stop the visual traversal
                _clickedVisual = hitVisual; // and record the clicked visual
            }

            return behavior;
        }

        /// <summary>
        /// Mirrors the press callback but writes _hoveredVisual, which OnMouseMove uses to choose a
        /// tooltip.
        /// </summary>
        private HitTestResultBehavior MouseMoveHitTestResult(HitTestResult result)
        {
            HitTestResultBehavior behavior = HitTestResultBehavior.Continue;
            _hoveredVisual = null;

            DrawingVisual hitVisual = result.VisualHit as DrawingVisual; // This should be the visual that was hit (if there was one)

            if (hitVisual != null)
            {
                // If we hit a button we care about
                if (hitVisual == _shareButton ||
                    hitVisual == _embedButton ||
                    hitVisual == _deleteButton ||
                    hitVisual == _multiDeleteButton)
                {
                    _hoveredVisual = hitVisual; // Record which one it was
                    behavior = HitTestResultBehavior.Stop; // and stop our visual traversal
                }
            }

            return behavior;
        }

        /// <summary>
        /// This makes the HitTest skip over our item's background visual
        /// when hit testing.
        /// </summary>
        /// <param name="potentialTarget"></param>
        /// <returns></returns>
        private HitTestFilterBehavior IgnoreTransparentVisualsFilter(DependencyObject potentialTarget)
        {
            HitTestFilterBehavior behavior = HitTestFilterBehavior.Continue;

            if ((potentialTarget as DrawingVisual) != null)
            {
                // We've got a visual, now see if it's one we want to ignore
                DrawingVisual drawVisual = (DrawingVisual)potentialTarget;
                // Only an exact 0 is skipped, so a pressed button at 0.45 still counts. Hidden
                // buttons and, on unselected tiles, the backgrounds are passed over along with
                // their children.
                if (drawVisual.Opacity == 0.0)
                {
                    behavior = HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                }
            }
            return behavior;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// WPF renders and hit tests only the children reported here, in _visuals order.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return _visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // A required override contract: WPF asks only for indexes below VisualChildrenCount.
            if ((index < 0) || (index >= _visuals.Count))
            {
                throw new ArgumentOutOfRangeException();
            }

            return _visuals[index];
        }

        /// <summary>
        /// Only a press on a visible button focuses the tile, hides the tooltip and captures the
        /// mouse. Presses elsewhere reach base unhandled and can still bubble to parents.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
                // If the mouse lies in our space at all we'll do a hit test of the 
                // visual, the result of which is expected to contain one of our buttons
                // to handle the visual portion of the behavior.
                Point mousePosition = e.GetPosition(this);
                DrawingVisual hitVisual = MouseLeftDownHitTest(mousePosition);

                if (hitVisual != null)
                {
                    this.Focus();

                    ToolTipManager.Hide();

                    // Capture the mouse
                    if (e.ButtonState == MouseButtonState.Pressed)
                    {
                        // Capture keeps the release coming here even if the pointer has left the
                        // tile, so OnMouseLeftButtonUp always undoes the dimming and releases
                        // capture.
                        CaptureMouse();
                        // But, verify the capturing succeeded
                        if (IsMouseCaptured == true)
                        {
                            if (e.ButtonState == MouseButtonState.Pressed)
                            {
                                // Draw us pressed
                                DrawVisualPressed();
                                // And we got it, and we can stop others from using it
                                e.Handled = true;
                            }
                            else
                            {
                                // Couldn't be troubled to draw us pressed
                                ReleaseMouseCapture();
                            }
                        }
                    }
                }
            // Always called, whether or not a button was pressed.
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Draw us not pressed any more
            DrawVisualUnpressed();

            // If the mouse lies in our space at all we'll do a hit test of the 
            // visual, the result of which is expected to contain one of our buttons
            // to handle the visual portion of the behavior.
            Point mousePosition = e.GetPosition(this);
            // Outside the tile's bounds this is null, so dragging off a button before releasing
            // cancels the click.
            DrawingVisual hitVisual = MouseLeftUpHitTest(mousePosition);

            // If the hit visual was a button handle that click
            if (hitVisual != null)
            {
                // Exactly one event fires, chosen by which cached button instance matched.
                if (hitVisual == _shareButton)
                {
                    FireShareButtonClick();
                }
                else if (hitVisual == _embedButton)
                {
                    FireEmbedButtonClick();
                }
                else if (hitVisual == _deleteButton)
                {
                    FireDeleteButtonClick();
                }
                else if (hitVisual == _multiDeleteButton)
                {
                    FireMultiDeleteButtonClick();
                }

                // Cleared after dispatch, so a later release cannot match this press again; the
                // pressed visual is cleared below.
                _clickedVisual = null;
                // The release is marked handled only when a button click went through.
                e.Handled = true;
            }

            // The press is over whether or not a click fired.
            _pressedVisual = null;

            // Release the mouse
            if (IsMouseCaptured == true)
            {
                // Releasing capture runs whether or not a click fired, ending the capture taken on
                // press.
                ReleaseMouseCapture();
            }
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Recomputes the tooltip on every move inside the tile.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // If the mouse lies in our space at all we'll do a hit test of the 
            // visual, the result of which is expected to contain one of our buttons
            // to handle the visual portion of the behavior.
            Point mousePosition = e.GetPosition(this);
            Rect itemSpace = new Rect(0, 0, this.Width, this.Height);

            // If the mouse lies inside us we search for buttons to highlight and such
            if (itemSpace.Contains(mousePosition))
            {
                object toolTip = null;
                VisualTreeHelper.HitTest(this,
                    new HitTestFilterCallback(IgnoreTransparentVisualsFilter),
                    new HitTestResultCallback(MouseMoveHitTestResult),
                    new PointHitTestParameters(mousePosition));

                // Tooltips appear only while the left button is up, so none shows during a press
                // or drag.
                bool leftMouseButtonUp = (Mouse.LeftButton != MouseButtonState.Pressed);
                if (_hoveredVisual != null && leftMouseButtonUp)
                {
                    // If no buttons were clicked then set the tooltip
                    if (_hoveredVisual == _shareButton)
                    {
                        toolTip = ToolTips.ShareToolTip;
                    }
                    else if (_hoveredVisual == _embedButton)
                    {
                        toolTip = ToolTips.EmbedToolTip;
                    }
                    else if (_hoveredVisual == _deleteButton)
                    {
                        toolTip = ToolTips.DeleteToolTip;
                    }
                    else if (_hoveredVisual == _multiDeleteButton)
                    {
                        toolTip = ToolTips.MultiDeleteToolTip;
                    }
                    // Reset the _hoveredVisual since the mouse has moved now
                    _hoveredVisual = null;
                }
                // Called on every move inside the bounds, with null when no visible button is
                // under the pointer or the left button is held.
                ToolTipManager.Move(toolTip);
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Passes null, the same value used when the pointer is over no button.
            ToolTipManager.Move(null);

            base.OnMouseLeave(e);
        }

        #endregion
    }
}
