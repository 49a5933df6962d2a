/*
 * Settings panel for the FTP upload destination. InitCredentialFields fills the controls from
 * stored FtpCredentials. CreateShareTargetFromCredentialsUI validates the port and server fields;
 * if they pass, it builds fresh credentials and an FtpTarget from the controls, and if not, it
 * returns null after showing a red message and focusing the bad field. The test button runs the
 * same path, then checks the login against the server and reports progress and outcome in the
 * message line. Any key press in the text fields hides that line again. Validation stores the
 * parsed port in a field that target creation reads next, so the two must run in that order.
 */
#pragma warning disable 1591

namespace ObsaDex.Jing.UI {
    
    
    /// <summary>
    /// FtpCredentialsUI
    /// </summary>
    public partial class FtpCredentialsUI : System.Windows.Controls.UserControl, ObsaDex.Jing.Engine.ISettingsPanel, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Filled only as a side effect of AreRequiredFieldsValid through uint.TryParse;
        /// CreateShareTargetFromCredentialsUI reads it right after a successful validation.
        /// </summary>
        private uint _portToConnectTo;

        public FtpCredentialsUI()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded( object sender , System.Windows.RoutedEventArgs e )
        {
            // With no custom return text chosen, the custom text panel is shrunk to zero height.
            // Otherwise its height is pinned to the size it was laid out with, giving it an
            // explicit value instead of automatic sizing.
            if( NoneReturnTextOption.IsSelected )
            {
                CustomTextStackPanel.Height = 0;
            }
            else
            {
                CustomTextStackPanel.Height = CustomTextStackPanel.ActualHeight;
            }
        }

        public string DefaultTargetButtonName
        {
            get
            {
                return Engine.FtpTarget.DefaultButtonName;
            }
        }

        public string DefaultTargetButtonIconKey
        {
            get
            {
                return "FtpIcon";
            }
        }

        public void InitCredentialFields( ObsaDex.Jing.Engine.IShareCredentials creds )
        {
            // The as-cast gives null for any other credentials type.
            Engine.FtpCredentials ftpCreds = creds as Engine.FtpCredentials;

            _userNameTextBox.Text = ftpCreds.LoginToAttempt;
            _passwordTextBox.Password = ftpCreds.PasswordToAttempt;
            _rememberPasswordCheckBox.IsChecked = ftpCreds.RememberPassword;
            _serverAddressTextBox.Text = ftpCreds.ServerToConnectTo;
            // The numeric port is shown as decimal text, so 21 becomes "21", which
            // AreRequiredFieldsValid later parses back.
            _portNumberTextBox.Text = ftpCreds.PortToConnectTo.ToString();
            _directoryTextBox.Text = ftpCreds.FtpDirectory;

            // The combo box holds a single selection, so selecting one item deselects the other
            // and exactly one return text option ends up chosen.
            if ( ftpCreds.UseCustomReturnText )
            {
                CustomReturnTextOption.IsSelected = true;
            }
            else
            {
                NoneReturnTextOption.IsSelected = true;
            }
            // The custom templates are filled in even when the none option is selected; on the way
            // back they are read only when the custom option is chosen.
            _imageCustomReturnTextBox.Text = Engine.CustomTemplateStringUtl.PrepTemplateTextForUI( ftpCreds.ImageCustomTextToReturn );
            _videoCustomReturnTextBox.Text = Engine.CustomTemplateStringUtl.PrepTemplateTextForUI( ftpCreds.VideoCustomTextToReturn );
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
            // Stays null when validation fails, which is how the test button learns that the
            // fields were rejected.
            Engine.IShareTarget shareTarget = null;

            // This check must run first: it both validates the fields and sets _portToConnectTo,
            // which is used below.
            if ( this.AreRequiredFieldsValid() )
            {
                Engine.FtpCredentials creds = new Engine.FtpCredentials();

                // The login is trimmed of surrounding spaces, so " user " is stored as
                // "user"; the password and directory are stored exactly as typed.
                creds.LoginToAttempt = _userNameTextBox.Text.Trim();
                creds.PasswordToAttempt = _passwordTextBox.Password;
                // The server goes through FixServerAddress, the same call validation used to
                // reject an empty result.
                creds.ServerToConnectTo = Engine.CustomTemplateStringUtl.FixServerAddress( _serverAddressTextBox.Text );
                creds.PortToConnectTo = _portToConnectTo;
                creds.FtpDirectory = _directoryTextBox.Text;
                // With the none option selected, the custom template fields are not set on these
                // new credentials.
                if ( CustomReturnTextOption.IsSelected )
                {
                    creds.UseCustomReturnText = true;
                    creds.ImageCustomTextToReturn = Engine.CustomTemplateStringUtl.PrepTemplateTextForSaving( _imageCustomReturnTextBox.Text );
                    creds.VideoCustomTextToReturn = Engine.CustomTemplateStringUtl.PrepTemplateTextForSaving( _videoCustomReturnTextBox.Text );
                }
                else
                {
                    creds.UseCustomReturnText = false;
                }
                // An indeterminate check state counts as not remembering the password.
                creds.RememberPassword = _rememberPasswordCheckBox.IsChecked.GetValueOrDefault();
                shareTarget = new Engine.FtpTarget();
                shareTarget.Credentials = creds;
            }

            // A new credentials object is built each time; the one passed to InitCredentialFields
            // is not changed.
            return shareTarget;
        }

        private void SetMessageText( string text , System.Windows.Media.SolidColorBrush brush )
        {
            // Colour and text change together, and the line is made visible again in case a key
            // press hid it.
            _messageText.Foreground = brush;
            _messageText.Text = text;
            _messageText.Visibility = System.Windows.Visibility.Visible;
        }
        
        private bool AreRequiredFieldsValid()
        {
            bool areRequiredFieldsValid = true;

            // uint.TryParse accepts a non-negative integer within the uint range. "21" passes as
            // 21, while "abc", "-1" or an empty box fail and leave _portToConnectTo at 0.
            areRequiredFieldsValid = uint.TryParse( _portNumberTextBox.Text , out _portToConnectTo );

            // The port is checked first; the server address is examined only when the port parses,
            // so at most one message is shown.
            if ( !areRequiredFieldsValid )
            {
                SetMessageText( (string)TryFindResource( "PortMustBeNumber" ), System.Windows.Media.Brushes.Red );
                _portNumberTextBox.Focus();
                _portNumberTextBox.SelectAll();
            }
            else if ( string.IsNullOrEmpty( Engine.CustomTemplateStringUtl.FixServerAddress( _serverAddressTextBox.Text ) ) )
            {
                // An address that FixServerAddress reduces to null or empty fails. Focus and
                // selection move to that box so the user can retype it.
                SetMessageText( (string)TryFindResource( "ServerAddressRequired" ), System.Windows.Media.Brushes.Red );
                _serverAddressTextBox.Focus();
                _serverAddressTextBox.SelectAll();
                areRequiredFieldsValid = false;
            }

            // True only when the port parsed and the fixed server address is non-empty.
            return areRequiredFieldsValid;
        }

        private void OnRequestNavigate( object sender, System.Windows.RoutedEventArgs e )
        {
            System.Windows.Documents.Hyperlink hyperlink = sender as System.Windows.Documents.Hyperlink;
            // Casting NavigateUri to object makes the null test a plain reference comparison
            // instead of Uri's overloaded equality operator.
            if ( hyperlink != null && (object) hyperlink.NavigateUri != null )
            {
                // Reached only for a hyperlink that has a target address.
                UtilityMethods.LaunchUri( hyperlink.NavigateUri );
            }
        }

        private void OnTestButtonClick( object sender, System.Windows.RoutedEventArgs e )
        {
            // Builds a target from the current fields without keeping it. On failed validation,
            // that call has already shown its own message and returns null, so nothing further
            // happens.
            Engine.IShareTarget shareTarget = CreateShareTargetFromCredentialsUI();

            if ( shareTarget != null )
            {
                try
                {
                    // The in-progress text is set before the check, but HardValidateCredentials
                    // runs inside this click handler, so the handler returns only after the check
                    // finishes or throws.
                    SetMessageText( (string)TryFindResource( "FtpTestInProgress" ), System.Windows.Media.Brushes.Green );
                    shareTarget.HardValidateCredentials();
                    // Replaces the in-progress text only if the check returned without an
                    // exception.
                    SetMessageText( (string)TryFindResource( "FtpTestSucceeded" ), System.Windows.Media.Brushes.Green );
                }
                catch ( Engine.NetworkException )
                {
                    // Connection failures and login failures each get their own message; both
                    // catches come before the general one, which would otherwise take them.
                    SetMessageText( (string)TryFindResource( "FtpTestConnectFailed" ), System.Windows.Media.Brushes.Red );
                }
                catch ( Engine.AuthenticationException )
                {
                    SetMessageText( (string)TryFindResource( "FtpTestLoginFailed" ), System.Windows.Media.Brushes.Red );
                }
                catch ( System.Exception except )
                {
                    // Any other failure shows the resource text directly followed by the
                    // exception's own message.
                    SetMessageText( (string)TryFindResource( "UnknownException" ) + except.Message, System.Windows.Media.Brushes.Red );
                }
            }
        }

        private void OnPreviewKeyDown( object sender, System.Windows.Input.KeyEventArgs e )
        {
            // Hidden, unlike Collapsed, keeps the message line's space in the layout, so the form
            // does not shift as the user types.
            _messageText.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}

#pragma warning restore 1591
