/*
 * Settings panel for video site uploads. InitCredentialFields copies the stored login, password
 * and return type into the controls, and CreateShareTargetFromCredentialsUI validates them and
 * builds a new target. Validation failures show a red message through SetMessageText and move
 * focus to the empty field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObsaDex.Jing.Engine;
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	///<para> Credentials UI for YouTube targets, user ID and password as well as return type (URL or embed code). </para>
	/// </summary>
	public partial class YouTubeCredentialsUI : UserControl, ISettingsPanel
	{
		public YouTubeCredentialsUI()
		{
			InitializeComponent();
		}

		#region ISettingsPanel Members
		public string DefaultTargetButtonName
		{
			get { return YouTubeTarget.DefaultButtonName; }
		}
		public string DefaultTargetButtonIconKey
		{
			get { return "YouTubeIcon"; }
		}
		public void InitCredentialFields(IShareCredentials creds)
		{
			YouTubeCredentials ytCreds = creds as YouTubeCredentials;

			_userNameText.Text = ytCreds.LoginToAttempt;
			_passwordText.Password = ytCreds.PasswordToAttempt;

			if (ytCreds.ShareReturnType == ShareReturnType.Url)
			{
				URLSelection.IsSelected = true;
			}
			else
			{
				EmbedSelection.IsSelected = true;
			}
		}
		public void Show()
		{
			Visibility = Visibility.Visible;
		}
		public void Hide()
		{
			Visibility = Visibility.Collapsed;
		}
		#endregion

		/// <summary>
		/// Returns null when the trimmed user name or password is empty, so callers must treat null
		/// as invalid input. The user name is checked first, so only one message shows at a time.
		/// </summary>
		public IShareTarget CreateShareTargetFromCredentialsUI()
		{
			IShareTarget target = null;
			string userName = _userNameText.Text.Trim();
			string password = _passwordText.Password.Trim();

			if (string.IsNullOrEmpty(userName))
			{
				SetMessageText((string)TryFindResource("UsernameRequired"));
				_userNameText.Focus();
			}
			else if (string.IsNullOrEmpty(password))
			{
				SetMessageText((string)TryFindResource("PasswordRequired"));
				_passwordText.Focus();
			}
			else
			{
				YouTubeCredentials ytCreds = new YouTubeCredentials();
				ytCreds.LoginToAttempt = userName;
				ytCreds.PasswordToAttempt = password;
				ytCreds.ShareReturnType = URLSelection.IsSelected ? ShareReturnType.Url : ShareReturnType.Embed;
				target = new YouTubeTarget();
				target.Credentials = ytCreds;
			}

			return target;
		}

		#region user interaction events
		private void OnRequestNavigate(object sender, RoutedEventArgs e)
		{
			Hyperlink hlink = sender as Hyperlink;
			if ((hlink != null) && (hlink.NavigateUri != null))
			{
				UtilityMethods.LaunchUri(hlink.NavigateUri);
			}
		}

		#endregion

		/// <summary>
		/// Shared by both validation messages; the text comes from resources looked up with
		/// TryFindResource.
		/// </summary>
		private void SetMessageText(string text)
		{
			_messageText.Foreground = Brushes.Red;
			_messageText.Text = text;
			_messageText.Visibility = Visibility.Visible;
		}
	}
}
