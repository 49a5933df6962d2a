/*
 * Holds the outcome of a capture selection: whether it was canceled or made for an image or a
 * video, the chosen area in two coordinate forms, and the captured desktop bitmap. The class only
 * stores what callers assign and does no conversion between the two areas. Dispose drops the
 * bitmap reference, after which DesktopCapture returns null.
 */
using System;

namespace ObsaDex.Jing.UI
{
    using System.Windows;
    using System.Windows.Media.Imaging;

    #region Results passed by the Rich Selection Task
    /// <summary>
    /// Represents the result data passed to the client. This data can
    /// be retrieved from the results procedure for a task.
    /// </summary>
    public class RichSelection : IDisposable
    {
        /// <summary>
        /// Defaults to Canceled, the first and therefore zero-valued member of SelectionResult,
        /// until a caller sets it.
        /// </summary>
        SelectionResult _resultType;
        /// <summary>
        /// Area in WPF element coordinates, stored separately from _selectedAreaScreen and never
        /// derived from it here.
        /// </summary>
        Rect _selectedArea;
        /// <summary>
        /// Unset Rect fields are all zeros rather than Rect.Empty, so IsEmpty reports false for
        /// them.
        /// </summary>
        Rect _selectedAreaScreen;
        /// <summary>
        /// Only a reference is held, and Dispose sets it to null so the bitmap is no longer
        /// reachable through this object.
        /// </summary>
        BitmapSource _desktopCapture;

        /// <summary>
        /// Gets or sets the result type returned by the method.
        /// </summary>
        /// <see cref="SelectionResult"/>
        public SelectionResult ResultType
        {
            // SelectionResult is nested in this class, so outside code names it
            // RichSelection.SelectionResult.
            get { return _resultType; }
            set { _resultType = value; }
        }

        /// <summary>
        /// Gets or sets the selected capture area.
        /// </summary>
        /// <remarks>These bounds represent an area in screen coordinates
        /// translated into a coordinate system defined by Windows Presentation Foundation's
        /// <see cref="System.Windows.UIElement"/> class: forget "smaller X to the left" and
        /// imagine "smaller Y to the top."  This is what makes it possible to use WPF controls
        /// as user rendered objects within the WPF rendering scheme.</remarks>
        /// <value>The <see cref="System.Windows.Rect"/> area that was captured.</value>
        public Rect SelectedClientArea
        {
            get { return _selectedArea; }
            set { _selectedArea = value; }
        }

        /// <summary>
        /// Gets or sets the selected area in screen coordinates.
        /// </summary>
        /// <value>The captured area in true screen coordinates.</value>
        /// <remarks>This is the area selected within a capture window, translated into
        /// coordinates that comform to the native "primary monitor only" schema for screen
        /// capturing and compositing. This property allows for native Windows capture approaches
        /// for a managed application.</remarks>
        public Rect SelectedScreenArea
        {
            get { return _selectedAreaScreen; }
            set { _selectedAreaScreen = value; }
        }

        /// <summary>
        /// Gets or sets the bitmap for the desktop capture image.
        /// </summary>
        /// <value>The screenshot.</value>
        public BitmapSource DesktopCapture
        {
            get { return _desktopCapture; }
            set { _desktopCapture = value; }
        }

        #region IDisposable Members
        /// <summary>
        /// Implementation of the interface method.
        /// </summary>
        public void Dispose()
        {
            // We may implement the underlying bitmap in the future. Be sure to clear
            // it out here.
            _desktopCapture = null;
        }
        #endregion
        #endregion

        #region SelectionResult enum
        /// <summary>
        /// Describes the type of the selection made.
        /// </summary>
        public enum SelectionResult
        {
            /// <summary>
            /// The user canceled the task.
            /// </summary>
            Canceled,

            /// <summary>
            /// The user selected an area for an image capture.
            /// </summary>
            Image,

            /// <summary>
            /// The user selected an area for video selection.
            /// </summary>
            Video
        }
        #endregion
    }
}
