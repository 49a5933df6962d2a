/*
 * Shows a clipboard error notice inside a toast, with an optional URL in a text box and a single
 * button. NotifyText and URL write straight into the named controls, while Title is only kept in a
 * field.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for ClipboardErrorToast.xaml
    /// </summary>
    public partial class ClipboardErrorToast : ToastDialogContentBase, ICaptureToast
    {

        /// <summary>
        /// Starts as an empty string, so Title returns null only if null is assigned.
        /// </summary>
        string _title = string.Empty;

        #region ICaptureToast Members

        #region Constructors
        /// <summary>
        /// Constructor. Initializes new <see cref="ClipboardErrorToast"/> instance.
        /// </summary>
        public ClipboardErrorToast()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Gets or sets the title of the toast window.
        /// </summary>
        /// <value>The toast's title as a string.</value>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Sets the main text for this toast.
        /// </summary>
        /// <value>The main text for the toast.</value>
        public string NotifyText
        {
            set { _noftifyText.Text = value; }
        }

        /// <summary>
        /// Sets the URL link for this toast. <see cref="URL"/> may be an empty string.
        /// </summary>
        /// <value>The URL string for the toast.</value>
        public string URL
        {
            set
            {
                // A null or empty URL collapses both the label and the text box; any other value
                // shows them together with the text.
                Visibility visibility = String.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
                _urlTextBoxLabel.Visibility = visibility;
                _urlTextBox.Visibility = visibility;
                _urlTextBox.Text = value;
            }
        }
        #endregion

        #region Events
        void OnFirstButtonClicked(object sender, RoutedEventArgs e)
        {
            // The only button forwards its click to OnFireOKEvent of ToastDialogContentBase.
            OnFireOKEvent();
        }
        #endregion
    }
}
