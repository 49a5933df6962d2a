/*
 * Edits FTP upload settings in a borderless dialog. OnLoad copies the server, port, folder, login
 * and the link and embed templates from the credentials into the controls. OK validates the input,
 * writes it back and closes with DialogResult true. Templates are stored with {0}, {1} and {2}
 * placeholders but shown with [filename], [width] and [height], and ReplaceStrings converts
 * between the two forms on load and on save. AreSettingsValid must run before the values are
 * written, because it parses the port into _portToConnectTo and the save step reads that field.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class FtpSettings : Window
	{
        public FtpSettings()
        {
            InitializeComponent();
		}

		/// <summary>
		/// These arrays are paired by index with replaceTokensArray: [filename] with {0}, [width]
		/// with {1}, [height] with {2}. Both must keep the same length or ReplaceStrings throws.
		/// </summary>
		static string[] shareTokensArray = new string[] {"[filename]", "[width]", "[height]"};
		static string[] replaceTokensArray = new string[] {"{0}", "{1}", "{2}"};

		public IShareCredentials Credentials
		{
			set
			{
				this._credentials = value as FtpCredentials;
			}
		}

		public string ErrorMessage
		{
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					_errorText.Text = value;
					_errorText.Visibility = Visibility.Visible;
				}
			}
		}

		void OnLoad(object sender, RoutedEventArgs args)
		{
			_userNameTextBox.Text = _credentials.LoginToAttempt;
			_passwordTextBox.Password = _credentials.PasswordToAttempt;
			_rememberPasswordCheckBox.IsChecked = _credentials.RememberPassword;

			_serverAddressTextBox.Text = _credentials.ServerToConnectTo;
			_portNumberTextBox.Text = _credentials.PortToConnectTo.ToString();
			_directoryTextBox.Text = _credentials.FtpDirectory;
			_urlTemplateTextBox.Text = ReplaceStrings(_credentials.UrlShareText, replaceTokensArray, shareTokensArray);
			_embedTemplateImagesTextBox.Text = ReplaceStrings(_credentials.EmbedShareText[ContentType.Image], replaceTokensArray, shareTokensArray);
			_embedTemplateVideosTextBox.Text = ReplaceStrings(_credentials.EmbedShareText[ContentType.Video], replaceTokensArray, shareTokensArray);

			_serverAddressTextBox.Focus();
			_serverAddressTextBox.SelectAll();
		}

		string ReplaceStrings(string sourceString, string[] lookFor, string[] replaceWith)
		{
			// Each lookFor entry is replaced by the entry at the same index, in array order, so a
			// later pair sees the output of the earlier ones.
			if (lookFor.Length != replaceWith.Length)
			{
				throw(new ArgumentException());
			}
			System.Text.StringBuilder targetString = new System.Text.StringBuilder(sourceString);
			for (int idx = 0; idx < lookFor.Length; ++idx)
			{
				targetString = targetString.Replace(lookFor[idx], replaceWith[idx]);
			}
			return targetString.ToString();
		}

		void StartDrag(object sender, MouseEventArgs e)
		{
			if(e.LeftButton == MouseButtonState.Pressed)
			{
				e.Handled = true;
				this.DragMove();
			}
		}

		void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			if (AreSettingsValid())
			{
				_credentials.LoginToAttempt = _userNameTextBox.Text.Trim();
				_credentials.PasswordToAttempt = _passwordTextBox.Password;

                // Strip off a leading ftp:// in the server address, if it's there.
                _credentials.ServerToConnectTo = FixServerAddress(_serverAddressTextBox.Text);

				_credentials.PortToConnectTo = _portToConnectTo;
				_credentials.FtpDirectory = _directoryTextBox.Text;
				_credentials.UrlShareText = ReplaceStrings(_urlTemplateTextBox.Text, shareTokensArray, replaceTokensArray);
				_credentials.EmbedShareText[ContentType.Image] = ReplaceStrings(_embedTemplateImagesTextBox.Text, shareTokensArray, replaceTokensArray);
				_credentials.EmbedShareText[ContentType.Video] = ReplaceStrings(_embedTemplateVideosTextBox.Text, shareTokensArray, replaceTokensArray);
				_credentials.RememberPassword = _rememberPasswordCheckBox.IsChecked.GetValueOrDefault(false);

				// If this Window was opened with ShowDialog, DialogResult specifies
				// that the user wants to save the settings.
				this.DialogResult = true;
			}
		}

		void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			// If this Window was opened with ShowDialog, DialogResult specifies
			// that the user wants to cancel entering the settings.
			this.DialogResult = false;
		}

		bool AreSettingsValid()
		{
			bool bSettingsValid = true;

			// Make sure port field has a number...
			bSettingsValid = uint.TryParse(_portNumberTextBox.Text, out _portToConnectTo);
			if (!bSettingsValid)
			{
				this.ErrorMessage = (string) TryFindResource("PortMustBeNumber");
				_portNumberTextBox.Focus();
				_portNumberTextBox.SelectAll();
			}
			// Make sure server field isn't empty...
			else if (string.IsNullOrEmpty(FixServerAddress(_serverAddressTextBox.Text)))
			{
				this.ErrorMessage = (string) TryFindResource("ServerAddressRequired");
				_serverAddressTextBox.Focus();
				_serverAddressTextBox.SelectAll();
				bSettingsValid = false;
			}

			return bSettingsValid;
		}

        /// <summary>
        /// Removes a leading "ftp://".
        /// </summary>
        /// <param name="server">The server address to strip.</param>
        private string FixServerAddress(string server)
        {
            server = server.Trim();
            if (server.StartsWith("ftp://"))
            {
                server = server.Remove(0, 6);
            }

            return server;
        }

		void OnRequestNavigate(object sender, RoutedEventArgs e)
		{
			Hyperlink link = sender as Hyperlink;
			// Opens the hyperlink's absolute URI through Program.LaunchUrlOrFile. A sender that is
			// not a Hyperlink, or that has no NavigateUri, is ignored.
			if (link != null && link.NavigateUri != null)
			{
				Program.LaunchUrlOrFile(link.NavigateUri.AbsoluteUri);
			}
		}

		FtpCredentials _credentials;
		uint _portToConnectTo;
	}
}
