/*
 * Shows a single hyperlink toast whose visible text and target URI are set separately through
 * ICaptureToast. Clicking the link launches the URI, if one was parsed, and then closes whichever
 * Window hosts the toast, found by walking up the logical tree. Title is only stored and returned
 * here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for CaptureSharedToast.xaml
    /// </summary>
    public partial class CaptureSharedToast : Grid, ICaptureToast
    {
        private string _title = string.Empty;

        public CaptureSharedToast()
        {
            InitializeComponent();
        }

        #region ICaptureToast Members

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// Text shown as the link
        /// </summary>
        public string NotifyText
        {
            set
            {
                // Clearing first makes each assignment replace the link text instead of appending
                // to it.
                _url.Inlines.Clear();
                _url.Inlines.Add(new Run(value));
            }
        }

        /// <summary>
        /// URL that could be shared
        /// </summary>
        public string URL
        {
            set
            {
                // A null or a string that is not an absolute URI throws, and the exception is
                // swallowed. NavigateUri then keeps its previous value, or null if it was never
                // set, and a click only closes the window.
                try
                {
                    Uri uri = new Uri(value);
                    _url.NavigateUri = uri;
                }
                catch (UriFormatException)
                {
                }
                catch (ArgumentNullException)
                {
                }
            }
        }

        #endregion

        void ShareLinkClick(object sender, RoutedEventArgs e)
        {
            if (_url.NavigateUri != null)
            {
                UtilityMethods.LaunchUri(_url.NavigateUri);
            }

            // Close the popup.
            Window containingWindow = CaptureSharedToast.FindContainingWindow(this);
            // Only a window that is still loaded is closed.
            if ((containingWindow != null) && (containingWindow.IsLoaded))
            {
                containingWindow.Close();
            }
        }

        /// <summary>
        /// Recurses up the logical parents and returns the first Window it meets, or null once the
        /// tree ends without one.
        /// </summary>
        private static Window FindContainingWindow(DependencyObject element)
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(element);
            if (parent == null)
                return null;
            if (parent is Window)
                return (Window)parent;
            return CaptureSharedToast.FindContainingWindow(parent);
        }
    }
}
