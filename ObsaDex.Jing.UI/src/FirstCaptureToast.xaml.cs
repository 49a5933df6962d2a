/*
 * Provides toast dialog content with a notice line above the shared link and an OK button.
 * Pressing OK, or clicking the link after its URI is launched, raises the base class's OK event
 * through OnFireOKEvent. The URL setter hides the link row whenever the value is empty or will not
 * parse as an absolute URI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for FirstCaptureToast.xaml
    /// </summary>
    public partial class FirstCaptureToast : ToastDialogContentBase, ICaptureToast
    {
        private string _title = string.Empty;

        public FirstCaptureToast()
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
        /// Text to appear above the URL
        /// </summary>
        public string NotifyText
        {
            set
            {
                _notifyText.Text = value;
            }
        }

        /// <summary>
        /// URL that could be shared
        /// </summary>
        public string URL
        {
            set
            {
                // An empty or null value starts the row hidden.
                Visibility visibility = (String.IsNullOrEmpty(value)) ? Visibility.Hidden : Visibility.Visible;

                try
                {
                    // An empty or malformed string throws UriFormatException here and is caught
                    // below.
                    Uri uri = new Uri(value);
                    _url.NavigateUri = uri;
                }
                catch (UriFormatException)
                {
                    visibility = Visibility.Hidden;
                }
                catch (ArgumentNullException)
                {
                    visibility = Visibility.Hidden;
                }

                // Hidden keeps the row's layout space reserved rather than collapsing it.
                _urlTextBlock.Visibility = visibility;
            }
        }

        #endregion

        void OKClicked(object sender, RoutedEventArgs e)
        {
            OnFireOKEvent();
        }

        void ShareLinkClick(object sender, RoutedEventArgs e)
        {
            if (_url.NavigateUri != null)
            {
                UtilityMethods.LaunchUri(_url.NavigateUri);
            }

            // The OK event fires even when no URI was set, so the dialog ends either way.
            OnFireOKEvent();
        }
    }
}
