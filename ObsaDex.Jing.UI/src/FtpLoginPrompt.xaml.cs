/*
 * Shows a borderless FTP sign-in dialog. It fills its fields from the credentials passed in. On
 * Login it writes the edited, trimmed values back into that same object and closes with
 * DialogResult true. The caller sets Credentials, and optionally ErrorMessage, before showing the
 * window; OnLoaded then copies the values into the controls and focuses the user name.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class FtpLoginPrompt : Window
	{
        public FtpLoginPrompt()
        {
            InitializeComponent();
        }

		public IShareCredentials Credentials
		{
			set
			{
				// Any value that is not an FtpCredentials becomes null, so the fields load blank
				// and Login only closes the dialog.
				this._credentials = value as FtpCredentials;
			}
		}

		public string ErrorMessage
		{
			set
			{
				// A null or empty value leaves the current state alone, so nothing here hides an
				// error once it is shown.
				if (!string.IsNullOrEmpty(value))
				{
					_errorText.Content = value;
					_errorDisplay.Visibility = Visibility.Visible;
				}
			}
		}

		void OnLoaded(object sender, RoutedEventArgs args)
		{
			if (this._credentials != null)
			{
				_userNameText.Text = _credentials.LoginToAttempt;
				_passwordText.Password = _credentials.PasswordToAttempt;
				_rememberPasswordCheckBox.IsChecked = _credentials.RememberPassword;
			}

			_userNameText.Focus();
			_userNameText.SelectAll();
		}

		void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			if (_credentials != null)
			{
				_credentials.LoginToAttempt = _userNameText.Text.Trim();
				_credentials.PasswordToAttempt = _passwordText.Password;
				_credentials.RememberPassword = _rememberPasswordCheckBox.IsChecked.GetValueOrDefault(false);
			}

			// If this Window was opened with ShowDialog, DialogResult specifies
			// that the user wants to login.
			this.DialogResult = true;
		}

		void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			// If this Window was opened with ShowDialog, DialogResult specifies
			// that the user wants to cancel login.
			this.DialogResult = false;
		}

		/// <summary>
		/// The window has no standard frame, so a left-button press on the title bar calls DragMove
		/// to let the user move it.
		/// </summary>
		void StartDrag(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				e.Handled = true;
				this.DragMove();
			}
		}

		FtpCredentials _credentials;
	}
}
