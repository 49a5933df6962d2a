/*
 * Draws a bitmap preview centered in the element, shrunk to fit within three quarters of its Width
 * and Height while keeping its proportions. For video content it adds a narrow strip on each side,
 * painted with FilmStripBrush. Drawing goes into a private collection of DrawingVisuals that the
 * visual child overrides expose, instead of OnRender. The visuals are rebuilt on Loaded and
 * whenever Image is set to a different bitmap. ContentType and FilmStripBrush have no change
 * handling, so they must be set before Image is assigned or before loading to take effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SM = System.Windows.Media;
using SWM = System.Windows.Media;
using ObsaDex.Jing.Engine;
using System.Windows.Media.Effects;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// A framework elment that can render a content preview template.
    /// </summary>
    class ContentTemplate : FrameworkElement
    {
        #region member data & private properties
        /// <summary>
        /// Holds the child visuals in drawing order; VisualChildrenCount and GetVisualChild expose
        /// them to WPF for rendering and hit testing.
        /// </summary>
        private VisualCollection _visuals;

        /// <summary>
        /// A plain field rather than a dependency property, so it cannot be bound or styled, and
        /// changing it does not redraw.
        /// </summary>
        private Brush _filmStripBrush;
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the image bitmap source.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// Gets the max width of the image bitmap.
        /// </summary>
        private double MaxImageWidth
        {
            // Uses the assigned Width, not ActualWidth, so scaling depends on Width and Height
            // being set explicitly; for example, Width 400 allows an image up to 300 wide.
            get { return 0.75 * this.Width; }
        }

        /// <summary>
        /// Gets the max height of the image bitmap.
        /// </summary>
        private double MaxImageHeight
        {
            get { return 0.75 * this.Height; }
        }

        /// <summary>
        /// Gets or sets the FilmStrip brush.
        /// </summary>
        public Brush FilmStripBrush
        {
            get { return _filmStripBrush; }
            set { _filmStripBrush = value; }
        }

        /// <summary>
        /// Gets or sets the content type.
        /// </summary>
        internal DocumentType ContentType
        {
            get { return (DocumentType)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }
        #endregion public properties

        #region Constructor
        /// <summary>
        /// Initialize the class.
        /// </summary>
        public ContentTemplate()
        {
            // Passing this makes the element the visual parent of every visual added to the
            // collection.
            _visuals = new VisualCollection(this);

            // The first draw waits for Loaded so that Width, Height and Image set in markup are
            // already applied.
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        #endregion Constructor
        #region Event Handling
        /// <summary>
        /// Static callback method for change in the ImageProperty.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnImageChanged(
            DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            ContentTemplate cTemplate =
               obj as ContentTemplate;
            
            // Null won't be passed to the method since the callback
            // is for the ContentTemplate object.
            if (cTemplate != null)
            {
                BitmapSource oldValue =
                   e.OldValue as BitmapSource;

                BitmapSource newValue =
                   e.NewValue as BitmapSource;

                // Compares references, so assigning the same bitmap again does not redraw.
                if (oldValue != newValue)
                {
                    cTemplate.DrawVisuals();
                }
            }
        }       

        #endregion Event Handling
        /// <summary>
        /// Draw the needed DrawingVisuals
        /// </summary>
        internal void DrawVisuals()
        {
            // Empty the visuals collection.
            _visuals.Clear();

            // Each call clears and rebuilds all three visuals. Later ones draw on top, although
            // the strips sit just outside the image and do not overlap it.
            _visuals.Add(DrawLeftFilmStrip());
            
            _visuals.Add(DrawImage());

            _visuals.Add(DrawRightFilmStrip());
        }

        /// <summary>
        /// Occurs when the element is loaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DrawVisuals();
        }

        /// <summary>
        /// Draw the left film strip.
        /// </summary>
        /// <returns></returns>
        private DrawingVisual DrawLeftFilmStrip()
        {
            DrawingVisual drawingVisual = null;

            // Strips are drawn only for video content with an image; otherwise null is returned.
            if (this.ContentType == DocumentType.Video && Image != null)
            {
                drawingVisual = new DrawingVisual();
                using (DrawingContext dc = drawingVisual.RenderOpen())
                {
                    // Make sure the image can fit properly without changing its scale.
                    Size imageSize =
                    this.ScaleDownRenderSize(new Size(Image.Width, Image.Height));

                    // The strip width is a fixed 10 units and does not scale with the image.
                    double filmStripWidth = 10;

                    // Get the Middle Point.
                    Point middlePoint = new Point(
                        0.5 * (this.Width - imageSize.Width),
                        0.5 * (this.Height - imageSize.Height));

                    // Draw the film strip.
                    Rect recStrip = new Rect(
                        middlePoint.X - filmStripWidth,
                        middlePoint.Y,
                        filmStripWidth, imageSize.Height);

                    // With Width 400, Height 300 and an 800 by 600 image, the image is drawn at
                    // 300 by 225 from (50, 37.5), so this strip spans x 40 to 50 over the image's
                    // full height.
                    dc.DrawRectangle(this.FilmStripBrush, null, recStrip);
                }
            }

            return drawingVisual;
        }

        /// <summary>
        /// Draw the right film strip.
        /// </summary>
        /// <returns></returns>
        private DrawingVisual DrawRightFilmStrip()
        {
            DrawingVisual drawingVisual = null;

            if (this.ContentType == DocumentType.Video && Image != null)
            {
                drawingVisual = new DrawingVisual();
                using (DrawingContext dc = drawingVisual.RenderOpen())
                {
                    // Make sure the image can fit properly without changing its scale.
                    Size imageSize =
                    this.ScaleDownRenderSize(new Size(Image.Width, Image.Height));

                    double filmStripWidth = 10;

                    // Get the Middle Point.
                    Point middlePoint = new Point(
                        0.5 * (this.Width - imageSize.Width),
                        0.5 * (this.Height - imageSize.Height));

                    // Draw the film strip.
                    Rect recStrip = new Rect(
                        middlePoint.X + imageSize.Width,
                        middlePoint.Y,
                        filmStripWidth, imageSize.Height);

                    // In the same example the right strip starts at 50 + 300 = 350, right at the
                    // image's right edge.
                    dc.DrawRectangle(this.FilmStripBrush, null, recStrip);
                }
            }

            return drawingVisual;
        }
        /// <summary>
        /// Draw the image visual.
        /// </summary>
        /// <returns></returns>
        private DrawingVisual DrawImage()
        {
            DrawingVisual drawingVisual = null;
            if (Image != null)
            {
                // Prepare the drawingVisual.
                drawingVisual = new DrawingVisual();
                // Uses the same scaling and centering as the strips, so the strips line up with
                // the image edges.
                using (DrawingContext dc = drawingVisual.RenderOpen())
                {
                    // Make sure the image can fit properly without changing its scale.
                    Size imageSize =
                    this.ScaleDownRenderSize(new Size(Image.Width, Image.Height));

                    // Get the Middle Point.
                    Point middlePoint = new Point (
                        0.5 * (this.Width - imageSize.Width),
                        0.5 * (this.Height - imageSize.Height));

                    // Draw the image.
                    dc.DrawImage(this.Image, new Rect(middlePoint, imageSize));
                }
            }

            return drawingVisual;
        }

        /// <summary>
        /// Make sure the image can fit properly without changing its scale
        /// </summary>
        /// <param name="imageSize"></param>
        /// <returns></returns>
        private Size ScaleDownRenderSize(Size imageSize)
        {
            // Never enlarges: an image already inside both limits is returned unchanged.
            Size newImageSize = imageSize;

            // Validate that both Max size are respected.
            if (newImageSize.Width > this.MaxImageWidth)
            {
                // Save the aspect Ratio
                double aspectRatio = imageSize.Width / imageSize.Height;

                // Set the New Width to the MaxImageWidth.
                newImageSize.Width = this.MaxImageWidth;

                //Fix the height to not modify the aspect ratio.
                newImageSize.Height = newImageSize.Width / aspectRatio;
            }

            // The height check runs on the result of the width step, so an image too big in both
            // directions ends up within both limits. In a 400 by 300 element (limits 300 by 225),
            // a 200 by 900 image passes the width check; its height is too big, the ratio is 4.5,
            // and the result is 50 by 225.
            if (newImageSize.Height > this.MaxImageHeight)
            {
                double aspectRatio = imageSize.Height / imageSize.Width;

                newImageSize.Height = this.MaxImageHeight;

                newImageSize.Width = newImageSize.Height / aspectRatio;
            }

            return newImageSize;
        }

        #region Overrides
        /// <summary>
        /// WPF uses this count and GetVisualChild to find what to render; without these overrides
        /// the drawn visuals would not appear.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return _visuals.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= _visuals.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return _visuals[index];
        }
        #endregion Overrides

        #region Dependency Property

        /// <summary>
        /// AffectsRender asks for a new render pass, while OnImageChanged rebuilds the visuals that
        /// pass shows.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
                DependencyProperty.Register("Image",
                typeof(BitmapSource),
                typeof(ContentTemplate),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                        new PropertyChangedCallback(OnImageChanged)));

        /// <summary>
        /// Decides whether film strips are drawn; only Video adds them.
        /// </summary>
        internal enum DocumentType
        {
            Image,
            Video   // It's also, in the general case, an Animation.
        }

        /// <summary>
        /// Defaults to Image, so strips stay off unless ContentType is set to Video, and a change
        /// does not trigger a redraw by itself.
        /// </summary>
        internal static readonly DependencyProperty ContentTypeProperty =
                DependencyProperty.Register("ContentType",
                typeof(DocumentType),
                typeof(ContentTemplate),
                new PropertyMetadata(DocumentType.Image));
        #endregion Dependency Property
    }
}
