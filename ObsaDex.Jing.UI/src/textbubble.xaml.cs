/*
 * Implements an editable annotation bubble: a bordered RichTextBox that a drawing surface drives
 * through IDrawObject calls for selection, moving, hiding and colour changes. Selecting the bubble
 * opens a TextModifier that is built once and reused. Its font family, size and colour events
 * restyle the text and also store the choice in ToolSettings.TextSettings. Selection also attaches
 * a ResizingAdorner to the parent's adorner layer on first use. While the bubble has no explicit
 * width, text and size changes re-measure the text to choose a width for the text box, and the
 * drop shadow is removed during an operation and restored when it ends.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for TextBubble.xaml
    /// </summary>
    /// <summary>
    /// A text bubble drawing object. This supports the common drawing operation contract.
    /// </summary>
    public partial class TextBubble : UserControl, IDrawObject
    {
        /// <summary>
        /// Created on first selection and afterwards only shown or hidden, never removed. Whether
        /// it exists also decides which size rule OperationEnded applies.
        /// </summary>
        ResizingAdorner _resizeAdorner;
        /// <summary>
        /// Created on the first ShowTextModifier call, so its event handlers are attached exactly
        /// once.
        /// </summary>
        TextModifier _textMod;

        /// <summary>
        /// Constructor. Initializes new <see cref="TextBubble"/> instance.
        /// </summary>
        public TextBubble()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the <see cref="RichTextBox"/> object associated with text input for the text bubble.
        /// This object is created via XAML markup so it is available before <see cref="Window.Loaded"/> or similar initialization events.
        /// </summary>
        /// <value>The <see cref="RichTextBox"/> object.</value>
        public RichTextBox TextControl
        {
            get { return _textControl; }
        }

        /// <summary>
        /// Gets or sets the outline brush of the text bubble.
        /// </summary>
        /// <value>The brush as the outline paint color.</value>
        public Brush OutlineBrush
        {
            get { return (Brush)GetValue(OutlineBrushProperty); }
            set { SetValue(OutlineBrushProperty, value); }
        }
        /// <summary>
        /// Register as a dependency property.
        /// </summary>
        public static readonly DependencyProperty OutlineBrushProperty = DependencyProperty.Register(
            "OutlineBrush", typeof(Brush), typeof(TextBubble),
            new FrameworkPropertyMetadata(Brushes.Black, new PropertyChangedCallback(OnOutlineBrushChanged))
            );
        /// <summary>
        /// The event handler for <see cref="OutlineBrushProperty"/>.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="args">The event args.</param>
        static void OnOutlineBrushChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            TextBubble textBubble = obj as TextBubble;
            if (textBubble != null) {
                // Only the border draws the outline. ChangeColor writes the same border directly
                // without going through this property.
                textBubble._textBorder.BorderBrush = (Brush)args.NewValue;
            }
        }

        /// <summary>
        /// Handles the <see cref="ScrollViewer.ScrollChanged"/> event.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event arguments.</param>
        void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Marks the routed ScrollChanged event handled so it does not bubble on to the
            // bubble's ancestors.
            e.Handled = true;
        }

        #region Text modifier
        /// <summary>
        /// Shows the version of the text modifier control that corresponds
        /// to the text inside the text bubble. This method allows us to avoid
        /// instantiating the modifier more than once in order to set any settings.
        /// </summary>
        internal void ShowTextModifier()
        {
            if (_textMod == null)
            {
                _textMod = new TextModifier();

                // Sync up the modifier with the current font size and color.
                SolidColorBrush brush = _textControl.Foreground as SolidColorBrush;
                // Only a solid brush gives a single colour; any other foreground falls back to the
                // shared tool setting.
                if (brush != null) {
                    _textMod.StartingFontColor = brush.Color;
                }
                else {
                    _textMod.StartingFontColor = ToolSettings.TextSettings.FontColor;
                }
                _textMod.StartingFontFamily = _textControl.FontFamily;
                _textMod.StartingFontSize = _textControl.FontSize;

                _textMod.ColorPicked += new ColorSelector.ColorPickedDelegate(_textMod_ColorPicked);
                _textMod.FontSizeChanged += new TextModifier.DoubleChangedDelegate(_textMod_FontSizeChanged);
                _textMod.FontFamilyChanged += new TextModifier.FontFamilyChangedDelegate(_textMod_FontFamilyChanged);
            }
            // Closing first makes an already open modifier open again with the placement set
            // below, above this bubble.
            _textMod.IsOpen = false;
            _textMod.PlacementTarget = this;
            _textMod.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            _textMod.IsOpen = true;
        }

        void _textMod_FontFamilyChanged(object sender, System.Windows.Media.FontFamily newFontFamily)
        {
            // Font changes also go to ToolSettings.TextSettings, the same shared settings
            // ShowTextModifier uses for its colour fallback. Focus then returns to the text so
            // keyboard input goes back to the bubble.
            _textControl.FontFamily = newFontFamily;
            ToolSettings.TextSettings.FontFamily = newFontFamily;
            AutoSizeTextControl();
            _textControl.Focus();
        }

        void _textMod_FontSizeChanged(object sender, double newDoubleValue)
        {
            _textControl.FontSize = newDoubleValue;
            ToolSettings.TextSettings.FontSize = newDoubleValue;

            // A new font size changes the measured text width, so the width is worked out again.
            AutoSizeTextControl();
            _textControl.Focus();
        }

        void _textMod_ColorPicked(object sender, ColorSelector.ColorPickedEventArgs args)
        {
            _textControl.Foreground = new SolidColorBrush(args.ColorPicked);
            ToolSettings.TextSettings.FontColor = args.ColorPicked;
            _textControl.Focus();
        }

        /// <summary>
        /// Closes the text modifier.
        /// </summary>
        internal void CloseTextModifier()
        {
            if (_textMod != null)
                _textMod.IsOpen = false;
        }
        #endregion

        /// <summary>
        /// Handles the <see cref="System.Windows.Controls.Primitives.TextBoxBase.TextChanged"/> event.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event arguments.</param>
        void _textControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit re-measures the text, keeping the box width in step with its content.
            AutoSizeTextControl();
        }

        /// <summary>
        /// Handles the <see cref="FrameworkElement.SizeChanged"/> event.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event arguments.</param>
        void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AutoSizeTextControl();
        }

        /// <summary>
        /// Only while the bubble's own Width is NaN (auto size) does the text box get a fixed
        /// width. With an explicit Width, the text box width is reset to NaN so it follows the
        /// bubble.
        /// </summary>
        void AutoSizeTextControl()
        {
            if (double.IsNaN(Width))
            {
                // Calculate approximate size based on the rich text contents. WPF
                // gives infinite width and height for the text control, so we need to look
                // at the documents text for an approximation.
                TextRange range = new TextRange(_textControl.Document.ContentStart, _textControl.Document.ContentEnd);
                // Measures the whole document text with GDI at the current font family and size,
                // and the result is used only as an approximation.
                System.Drawing.Size messageSize;
                using (System.Drawing.Font measureFont = new System.Drawing.Font(_textControl.FontFamily.Source, (float) _textControl.FontSize))
                {
                    messageSize = System.Windows.Forms.TextRenderer.MeasureText(range.Text, measureFont);
                }
                // Set the width of the control so that scroll bars do not pop up as soon as we type anything.
                _textControl.Width = Math.Min(300, messageSize.Width * 0.8);
            }
            else {
                _textControl.Width = double.NaN;
            }
        }

        #region IDrawObject Members
        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        public void OperationStarted()
        {
            // Removes the drop shadow for the length of the operation; OperationEnded puts a new
            // one back.
            Effect = null;
            CloseTextModifier();
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        /// <returns>true</returns>
        public bool OperationEnded()
        {
            // Height and Width should never be 0
            if (_resizeAdorner != null) {
                // Once a resize adorner exists, the bubble keeps at least 25 by 25, so a Width of
                // 10 becomes 25.
                Width = Math.Max(25, Width);
                Height = Math.Max(25, Height);
            }
            else if (Width < 25 && Height < 25) {
                // Without an adorner, a bubble under 25 in both directions returns to auto size.
                // An already auto-sized bubble keeps NaN, because NaN compared with 25 is false.
                Width = double.NaN;
                Height = double.NaN;
            }

            // Every end applies a fresh drop shadow with a depth of 3, and the method always
            // returns true.
            DropShadowEffect dropShadow = new DropShadowEffect();
            dropShadow.ShadowDepth = 3;
            Effect = dropShadow;
            return true;
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        public void OnSelected()
        {
            ShowTextModifier();
            // The text box can take focus only while the bubble is selected; OnDeselected turns
            // this off again.
            _textControl.Focusable = true;
            if (_resizeAdorner == null)
            {
                _resizeAdorner = new ResizingAdorner(this);
                // The layer is looked up from the parent visual, so the bubble needs a parent with
                // an adorner layer above it when it is first selected.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer((Visual)VisualTreeHelper.GetParent(this));
                layer.Add(_resizeAdorner);
            }
            _resizeAdorner.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        public void OnDeselected()
        {
            CloseTextModifier();
            if (_resizeAdorner != null) {
                // The adorner is hidden rather than removed, so the next selection reuses it.
                _resizeAdorner.Visibility = Visibility.Hidden;
            }
            _textControl.Focusable = false;
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        /// <param name="offset">The translation offset.</param>
        public void Translate(Point offset)
        {
            // Moves by the offset relative to the current Canvas.Left and Canvas.Top attached
            // values.
            Canvas.SetLeft(this, Canvas.GetLeft(this) + offset.X);
            Canvas.SetTop(this, Canvas.GetTop(this) + offset.Y);
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        public void HideObject()
        {
            // Deselecting first closes the modifier, hides the adorner and stops the text from
            // taking focus.
            OnDeselected();
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        public void ShowObject()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        /// <param name="color">The color to change to.</param>
        public void ChangeColor(Color color)
        {
            // Sets a new solid border brush, whose colour PaintColor reads back.
            _textBorder.BorderBrush = new SolidColorBrush(color);
        }

        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        /// <value>The stroke paint color.</value>
        public Color PaintColor
        {
            get
            {
                return (_textBorder.BorderBrush as SolidColorBrush).Color;
            }
        }
        #endregion
    }
}
