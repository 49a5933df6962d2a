/*
 * Collects FTP server details, tests them and hands them back through a credentials object
 * supplied by the caller. On load the controls are filled from those credentials. On OK the input
 * is validated, written into the credentials, wrapped in a new FtpTarget and tested with
 * HardValidateCredentials, and the dialog closes with a true result only if the test passes.
 * Validation and connection failures appear in a red message line, and any key press hides it
 * again.
 */
using System;
using System.Windows;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI.Properties;
using System.Windows.Media;
using SD = System.Drawing;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;

using Microsoft.Win32;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for FtpSettingsDialog.xaml
    /// </summary>
    public partial class FtpSettingsDialog : StyledDialog
    {
        #region Properties

        public FtpCredentials Credentials
        {
            // Write-only, and must be set before the dialog loads; otherwise OnLoad reads the
            // empty FtpCredentials created with the field.
            set { _credentials = value; }
        }

        #endregion

        #region APIs

        public FtpSettingsDialog():base()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Event Handling

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            _userNameTextBox.Text = _credentials.LoginToAttempt;
            _passwordTextBox.Password = _credentials.PasswordToAttempt;
            _rememberPasswordCheckBox.IsChecked = _credentials.RememberPassword;
            _serverAddressTextBox.Text = _credentials.ServerToConnectTo ;
            // The stored port is shown as text and parsed back by AreRequiredFieldsValid when OK is
            // clicked.
            _portNumberTextBox.Text = _credentials.PortToConnectTo.ToString();
            _directoryTextBox.Text = _credentials.FtpDirectory;

            SetMessageText(TryFindResource("FtpTestLoginFailed") as String);
        }

        private IShareTarget CreateShareTargetFromCredentialsUI()
        {
            IShareTarget result = null;

            // Only spawn off FTP upload if required fields are valid
            if (AreRequiredFieldsValid())
            {
                // AreRequiredFieldsValid has just parsed the port into _portToConnectTo, so it must
                // run before that field is copied. Values go into the caller's object before the
                // connection test and stay changed if the test fails and the dialog is later
                // cancelled. The login is trimmed; the password and directory are stored exactly as
                // typed.
                _credentials.LoginToAttempt = _userNameTextBox.Text.Trim();
                _credentials.PasswordToAttempt = _passwordTextBox.Password;
                _credentials.RememberPassword = _rememberPasswordCheckBox.IsChecked ?? false;
                _credentials.ServerToConnectTo = CustomTemplateStringUtl.FixServerAddress(_serverAddressTextBox.Text);
                _credentials.PortToConnectTo = _portToConnectTo;
                _credentials.FtpDirectory = _directoryTextBox.Text;

                result = new FtpTarget();
                result.Credentials = _credentials;
            }

            // Null means validation failed, and a message explaining why is already showing.
            return result;
        }

        private void SetMessageText(string text)
        {
            // Every message uses red text and is made visible; OnPreviewKeyDown hides it again.
            _messageText.Foreground = Brushes.Red;
            _messageText.Text = text;
            _messageText.Visibility = Visibility.Visible;
        }

        private bool AreRequiredFieldsValid()
        {
            bool valid = true;
            // UInt32.TryParse leaves the port at 0 on failure; for example "21" gives 21, while
            // "", "abc" or "-1" fail.
            valid = UInt32.TryParse(_portNumberTextBox.Text, out _portToConnectTo);
            if (!valid)
            {
                SetMessageText(TryFindResource("PortMustBeNumber") as String);
                _portNumberTextBox.Focus();
                _portNumberTextBox.SelectAll();
            }
            else
            {
                // The port is checked first, so only one message appears at a time. The address is
                // tested after the same FixServerAddress call used when saving, so any input that
                // becomes empty there is rejected.
                if (String.IsNullOrEmpty(CustomTemplateStringUtl.FixServerAddress(_serverAddressTextBox.Text)))
                {
                    // server address entry is blank
                    SetMessageText(TryFindResource("ServerAddressRequired") as String);
                    _serverAddressTextBox.Focus();
                    _serverAddressTextBox.SelectAll();
                    valid = false;
                }
            }

            return valid;
        }

        private void OnRequestNavigate(Object sender, RoutedEventArgs e)
        {
            Hyperlink linkSource = sender as Hyperlink;
            // Only a hyperlink with a target URI is opened; any other sender is ignored.
            if (linkSource != null && linkSource.NavigateUri != null)
            {
                UtilityMethods.LaunchUri(linkSource.NavigateUri);
            }
        }
        #endregion
        /// <summary>
        /// Event handler for the Ok button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            var target = CreateShareTargetFromCredentialsUI();
            if (target != null)
            {
                try
                {
                    // Exceptions other than the two caught below are not handled here and
                    // propagate out of the handler.
                    target.HardValidateCredentials();
                    DialogResult = true;
                }
                catch (NetworkException)
                {
                    SetMessageText(TryFindResource("FtpTestConnectFailed") as string);
                }
                catch (AuthenticationException)
                {
                    SetMessageText(TryFindResource("FtpTestLoginFailed") as string);
                }
            }
        }

        /// <summary>
        /// Event handler for the Cancel button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed anywhere in the dialog hides the message; Hidden, unlike Collapsed,
            // keeps its layout space so the form does not shift.
            _messageText.Visibility = Visibility.Hidden;
        }

        // Private member data
        private UInt32 _portToConnectTo = 0;
        /// <summary>
        /// Replaced by the Credentials setter; this default only matters if the caller never sets
        /// it.
        /// </summary>
        private FtpCredentials _credentials = new FtpCredentials();

    }
}
