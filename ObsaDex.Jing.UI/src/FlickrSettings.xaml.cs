/*
 * Edits the photo-sharing upload settings held in a FlickrTarget's credentials: the set that
 * uploads go into, and whether uploads are public or limited to family and friends. The controls
 * are filled from the credentials on load and again after the authorization dialog closes. They
 * are written back only when OK is clicked, so Cancel leaves the credentials untouched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI.Properties;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for FlickrSettings.xaml
    /// </summary>
    public partial class FlickrSettings : Window
    {
        public FlickrSettings(FlickrTarget target)
        {
            _target = target;
            // The same credentials object is read when filling the controls and written by
            // UpdateCredentials; it is null if the target holds another credential type.
            _credentials = _target.Credentials as FlickrCredentials;

            InitializeComponent();
        }

        #region Event Handling
        /// <summary>
        /// OnLoad event Handler. Prepare the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateUIFromCredentials();
        }


        /// <summary>
        /// Show the authentication window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAuthenticate(object sender, RoutedEventArgs e)
        {
            FlickrAuthDialog dialog =
                    new FlickrAuthDialog(_target) { Owner = this };

            // ShowDialog blocks until the authorization dialog closes; its result is ignored, and
            // the controls are refreshed either way.
            dialog.ShowDialog();

            // Refreshing also reloads the set title and privacy choices from the credentials, so
            // edits made before authorizing and not yet saved are replaced.
            UpdateUIFromCredentials();

        }

        /// <summary>
        /// This method is called when they drag the Titlebar of the window to reposition it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartDrag(object sender, MouseEventArgs e)
        {
            DragMove();
        }

        private void OnIsPublicRadioBtnChecked(object sender, RoutedEventArgs e)
        {
            // Family and friend choices only matter for uploads that are not public, so they are
            // greyed out while public is chosen; their checked values are kept and still saved by
            // UpdateCredentials.
            _isFamilyCheckBox.IsEnabled = false;
            _isFriendCheckBox.IsEnabled = false;
        }

        private void OnIsPublicRadioBtnUnchecked(object sender, RoutedEventArgs e)
        {
            _isFamilyCheckBox.IsEnabled = true;
            _isFriendCheckBox.IsEnabled = true;
        }

        void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            UpdateCredentials();

            DialogResult = true;
        }

        void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion 

        private void UpdateCredentials()
        {
            // Changing the title clears the stored set id so it is no longer paired with the old
            // title; an unchanged title keeps the existing id.
            if (_flickrSetTextBox.Text != _credentials.PhotosetTitle)
            {
                _credentials.PhotosetId = null;

                _credentials.PhotosetTitle = _flickrSetTextBox.Text;
            }

            // IsChecked is nullable, and an indeterminate state counts as false.
            _credentials.IsPublic = _isPublicRadioButton.IsChecked ?? false;
            
            _credentials.IsFamily = _isFamilyCheckBox.IsChecked ?? false;
            
            _credentials.IsFriend = _isFriendCheckBox.IsChecked ?? false;
        }   
        
        /// <summary>
        /// Modify the UI to reflect the state of our Flickr Credentials.
        /// </summary>
        private void UpdateUIFromCredentials()
        {
            // A null or empty token shows the not-authenticated text, otherwise the connected user
            // name; FindResource throws if a key is missing, unlike the TryFindResource calls
            // elsewhere.
            _connectedAsText.Text = string.IsNullOrEmpty(_credentials.AuthToken) ? (string)this.FindResource("_userNotAuthenticatedText")
                : _credentials.ConnectedUser;

            _authenticateButton.Content = string.IsNullOrEmpty(_credentials.AuthToken) ? (string)this.FindResource("_authorizeButtonAuthorizeText")
                : (string)this.FindResource("_authorizeButtonChangeText");

            _flickrSetTextBox.Text = _credentials.PhotosetTitle;

            // Both radio buttons are set explicitly so that exactly one matches IsPublic.
            _isPublicRadioButton.IsChecked = _credentials.IsPublic;

            _isPrivateRadioButton.IsChecked = !_credentials.IsPublic;

            _isFamilyCheckBox.IsChecked = _credentials.IsFamily;
            
            _isFriendCheckBox.IsChecked = _credentials.IsFriend;
        }

        /// <summary>
        /// Private variables for the class
        /// </summary>
        private FlickrTarget _target;

        private FlickrCredentials _credentials;
    }
}
