/*
 * Collects a video-site username and password, writes them into the supplied credentials, and
 * closes with DialogResult true only after YouTubeTarget.HardValidateCredentials succeeds.
 * Credentials must be set before the dialog loads, because OnLoaded reads LoginToAttempt from it
 * to prefill the username. The caller reads the updated object back through the same property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class YouTubeLoginPrompt : StyledDialog
	{
		#region CTORS

		public YouTubeLoginPrompt()
		{
			InitializeComponent();
		}

		#endregion CTORS

		#region PUBLIC PROPERTIES

		public YouTubeCredentials Credentials
		{
			// NOTE: We need a "getter", for when the userId/password are acquired from the user.
			get { return _credentials; }
			set { _credentials = value; }
		}

		#endregion PUBLIC PROPERTIES

		#region EVENT HANDLING

		protected override void OnLoaded(object sender, RoutedEventArgs args)
		{
			base.OnLoaded(sender, args);

			// NOTE : Filling in the username field with the upload data  

			// Display known username (if any)
			_userNameText.Text = _credentials.LoginToAttempt;

			_userNameText.Focus();
			_userNameText.SelectAll();

			// Display a message 
			SetMessageText(TryFindResource("InvalidLogin") as string);
		}

		private void OnRequestNavigate(object sender, RoutedEventArgs e)
		{
			Hyperlink hyperlink = sender as Hyperlink;

			if ((hyperlink != null) & (hyperlink.NavigateUri != null))
			{
				UtilityMethods.LaunchUri(hyperlink.NavigateUri);
			}
		}

		private void LoginClick(object sender, RoutedEventArgs e)
		{
			// Both fields are trimmed, so input of only spaces counts as empty, and leading or
			// trailing spaces in a password are never sent.
			string username = _userNameText.Text.Trim();
			string password = _passwordText.Password.Trim();

			// Display warning if username not given
			if (String.IsNullOrEmpty(username))
			{
				SetMessageText(TryFindResource("UsernameRequired") as string);
				_userNameText.Focus();
				return;
			}

			// Display warning if password not given
			if (String.IsNullOrEmpty(password))
			{
				SetMessageText(TryFindResource("PasswordRequired") as string);
				_passwordText.Focus();
				return;
			}

			// The credentials object is updated before validation, so even a failed attempt leaves
			// the typed values in it.
			_credentials.LoginToAttempt = username;
			_credentials.PasswordToAttempt = password;

			var youtubeTarget = new YouTubeTarget() { Credentials = _credentials };
			try
			{
				youtubeTarget.HardValidateCredentials();
				DialogResult = true;
			}
			catch (AuthenticationException)
			{
				SetMessageText(TryFindResource("InvalidLogin") as string);

				_userNameText.Focus();
				_userNameText.SelectAll();
			}
			catch (NetworkException ne)
			{
				WarningWithDetails errBox = new WarningWithDetails(App.GetResourceString("NetworkProblemOnLogin"), ne);
				errBox.ShowDialog();
			}
		}

		protected override void OnCloseButtonClick(object sender, RoutedEventArgs args)
		{
			DialogResult = false;
			args.Handled = true;
		}

		private void SetMessageText(string text)
		{
			_messageText.Foreground = Brushes.Red;
			_messageText.Text = text;
			_messageText.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Any key press hides the current message until the next SetMessageText call.
		/// </summary>
		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			_messageText.Visibility = Visibility.Hidden;
		}

		#endregion EVENT HANDLING

		#region MEMBERS

		// Credentials
		YouTubeCredentials _credentials;

		#endregion MEMBERS
	}
}
