/*
 * Settings panel for the photo hosting destination, kept in step with one FlickrCredentials
 * object. InitCredentialFields stores the credentials and UpdateUIFromCredentials copies them into
 * the controls. The authenticate button opens FlickrAuthDialog and, on success, swaps in the
 * dialog's credentials and refreshes the controls. CreateShareTargetFromCredentialsUI writes the
 * controls back into that same object and wraps it in a new FlickrTarget. The public option
 * disables the friend and family boxes while it is checked.
 */
#pragma warning disable 1591

namespace ObsaDex.Jing.UI {
    
    
    /// <summary>
    /// FlickrCredentialsUI
    /// </summary>
    public partial class FlickrCredentialsUI : System.Windows.Controls.UserControl, ObsaDex.Jing.Engine.ISettingsPanel, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Shared by loading, authentication and target creation. The instance is changed in place
        /// rather than copied, so unless authentication has replaced it, the object handed to
        /// InitCredentialFields receives the user's edits.
        /// </summary>
        private ObsaDex.Jing.Engine.FlickrCredentials _credentials = null;

        public FlickrCredentialsUI()
        {
            InitializeComponent();
        }

        public string DefaultTargetButtonName
        {
            get
            {
                return Engine.FlickrTarget.DefaultButtonName;
            }
        }

        public string DefaultTargetButtonIconKey
        {
            get
            {
                return "FlickrIcon";
            }
        }

        public void InitCredentialFields( Engine.IShareCredentials iCreds )
        {
            // The as-cast gives null for credentials of any other type.
            _credentials = iCreds as Engine.FlickrCredentials;
            UpdateUIFromCredentials();
        }

        public void Show()
        {
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void Hide()
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        public Engine.IShareTarget CreateShareTargetFromCredentialsUI()
        {
            // With no credentials loaded yet, a new object is created to hold the control values.
            if ( _credentials == null )
            {
                _credentials = new Engine.FlickrCredentials();
            }
            // The photoset id belongs to the old title. If the user typed a different set name,
            // say "Trips" changed to "Work", the id is cleared and only the new title is kept; an
            // unchanged title keeps its id.
            if ( _flickrSetTextBox.Text != _credentials.PhotosetTitle )
            {
                _credentials.PhotosetId = null;
                _credentials.PhotosetTitle = _flickrSetTextBox.Text;
            }
            // GetValueOrDefault(false) treats an indeterminate (null) check state as unchecked.
            // The friend and family values are read even while the public option has those boxes
            // disabled.
            _credentials.IsPublic = _isPublicRadioButton.IsChecked.GetValueOrDefault( false );
            _credentials.IsFamily = _isFamilyCheckBox.IsChecked.GetValueOrDefault( false );
            _credentials.IsFriend = _isFriendCheckBox.IsChecked.GetValueOrDefault( false );
            // URL is used only when its item is selected; any other state, including no selection,
            // gives the embed code.
            _credentials.ShareReturnType = URLSelection.IsSelected
                                               ? Engine.ShareReturnType.Url
                                               : Engine.ShareReturnType.Embed;

            // Each call makes a new target, but all of them share the panel's single credentials
            // object.
            Engine.IShareTarget target = new Engine.FlickrTarget();
            target.Credentials = _credentials;
            return target;
        }

        private void UpdateUIFromCredentials()
        {
            if ( _credentials == null )
            {
                _credentials = new Engine.FlickrCredentials();
            }
            // A null or empty auth token means no account is connected, so a resource text
            // replaces the user name.
            if ( string.IsNullOrEmpty( _credentials.AuthToken ) )
            {
                _connectedAsText.Text = (string)TryFindResource( "_userNotAuthenticatedText" );
            }
            else
            {
                _connectedAsText.Text = _credentials.ConnectedUser;
            }
            // The button label follows the same token test: the authorize text before
            // authentication, the change text afterwards.
            _authenticateButton.Content = string.IsNullOrEmpty( _credentials.AuthToken ) ?
                (string) TryFindResource( "_authorizeButtonAuthorizeText" )
                :
                (string) TryFindResource( "_authorizeButtonChangeText" );

            _flickrSetTextBox.Text = _credentials.PhotosetTitle;
            _isPublicRadioButton.IsChecked = _credentials.IsPublic;
            // The two radio buttons are set as opposites. When the public one changes, its Checked
            // or Unchecked handler runs, which also disables or enables the friend and family
            // boxes.
            _isPrivateRadioButton.IsChecked = !_credentials.IsPublic;
            _isFamilyCheckBox.IsChecked = _credentials.IsFamily;
            _isFriendCheckBox.IsChecked = _credentials.IsFriend;

            // Any return type other than Url selects the embed code item.
            if ( _credentials.ShareReturnType == Engine.ShareReturnType.Url )
            {
                URLSelection.IsSelected = true;
            }
            else
            {
                EmbedCodeSelection.IsSelected = true;
            }
        }

        private void OnAuthenticate( object sender, System.Windows.RoutedEventArgs e )
        {
            // The dialog gets a target carrying the current credentials, which are still null if
            // InitCredentialFields has not been called.
            Engine.FlickrTarget target = new Engine.FlickrTarget();
            ( (Engine.ShareTargetBase) target ).Credentials = _credentials;

            FlickrAuthDialog dialog = new FlickrAuthDialog( target );
            bool? dialogResult = dialog.ShowDialog();

            // ShowDialog blocks until the dialog closes. Only an explicit true result replaces the
            // credentials; false or null leaves the panel as it was.
            if ( dialogResult.HasValue && dialogResult.Value )
            {
                _credentials = dialog.Credentials;
                UpdateUIFromCredentials();
            }
        }

        private void OnIsPublicRadioBtnChecked( object sender, System.Windows.RoutedEventArgs e )
        {
            // While public is checked, the friend and family boxes cannot be changed; their check
            // states stay as they were and are still saved.
            _isFamilyCheckBox.IsEnabled = false;
            _isFriendCheckBox.IsEnabled = false;
        }

        private void OnIsPublicRadioBtnUnchecked( object sender, System.Windows.RoutedEventArgs e )
        {
            // Unchecking public makes both boxes editable again, with whatever states they held.
            _isFamilyCheckBox.IsEnabled = true;
            _isFriendCheckBox.IsEnabled = true;
        }
    }
}

#pragma warning restore 1591
