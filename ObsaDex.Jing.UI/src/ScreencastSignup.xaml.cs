/*
 * Runs the account sign-up dialog. On load it fills the country combo box from the server. On Sign
 * Up it checks e-mail, display name and password locally, asks the server to create the account
 * and, on success, stores the e-mail and password in the shared credentials object, signs in for
 * its auth code and closes with a true result. The "Log In" button instead passes the same
 * credentials object to a login prompt.
 * Credentials and ShowLoginArea are read in OnLoaded and OnClosing, so they must be set before the
 * dialog is shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ObsaDex.Jing.UI;
using ObsaDex.Jing.Engine;
using ObsaDex.Screencast.Api.Admin.Account;

namespace ObsaDex.Jing.UI
{
	public partial class ScreencastSignup : StyledDialog
	{
		public ScreencastSignup( ) {
			InitializeComponent();
			// The combo box binds its ItemsSource to the DataContext, so it lists this collection,
			// which starts empty, fills in OnLoaded and notifies the combo box of each added
			// country.
			DataContext = _countryList;
		}

		public ScreencastSignup( bool isInitialLogin ) {
			InitializeComponent();
			m_isInitialLogin = isInitialLogin;
			DataContext = _countryList;
		}

		#region protectedMethods

		protected override void OnCloseButtonClick( Object sender, RoutedEventArgs args ) {
			// Setting DialogResult closes the dialog, which still runs OnClosing and its
			// first-login check.
			DialogResult = false;
		}

		protected override void OnLoaded( object sender, RoutedEventArgs args ) {
			base.OnLoaded(sender, args);
			_emailText.Focus();
			_emailText.SelectAll();
			PopulateCountryList();
			// The setter only records the flag and it is applied here, so ShowLoginArea must be
			// set before the dialog loads.
			_loginArea.Visibility = m_showLoginArea ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// If the fetch fails, a warning is shown and the list is replaced by a single United
		/// States entry, so there is still one country to choose. The first country is selected.
		/// </summary>
		private void PopulateCountryList( ) {
			IList<Country> countryList = new List<Country>();

			try {
				countryList = ScreencastTarget.GetCountryList();
			} catch( NetworkException ex ) {
				WarningWithDetails warning = new WarningWithDetails( (string)TryFindResource("NetworkProblem"), ex);
				warning.ShowDialog();
				PopulateOnlyWithUSA( ref countryList);
			} catch( Exception ex ) {
				WarningWithDetails warning = new WarningWithDetails( (string)TryFindResource("UnknownErrorDuringGetCountryList"), ex);
				warning.ShowDialog();
				PopulateOnlyWithUSA( ref countryList);
			}
			foreach( Country c in countryList ) {
				_countryList.Add(c);
			}
			_countryComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// The list is replaced through ref, so the caller's loop adds this one-entry list.
		/// </summary>
		private void PopulateOnlyWithUSA( ref IList<Country> countryList ) {
			countryList = new List<Country>();
			countryList.Add(new Country("USA", "United States"));
		}

		// if the user has yet to login, and we can't find any login credentials
		// let the user know they must sign up in order to use Jing, otherwise
		// show this sign up form and allow them to login.
		protected override void OnClosing( CancelEventArgs args ) {
			// Credentials count as present only when both EmailToAttempt and PasswordToAttempt are
			// non-empty; a successful sign-up fills both before closing, so it skips the prompt.
			if (m_isInitialLogin) {
				bool credPresent = (!String.IsNullOrEmpty(_credentials.EmailToAttempt)
									&& !String.IsNullOrEmpty(_credentials.PasswordToAttempt));
				bool stayOpen = false;
				if (!credPresent) {
					// A true answer cancels the close and keeps the form open; any other answer
					// lets the close go ahead.
					stayOpen = DecidedNotToQuit();
				}
				if (stayOpen && !credPresent) {
					args.Cancel = true;
				}
			}
			base.OnClosing(args);
		}

		private bool DecidedNotToQuit( ) {
			SimpleWarningToastContent warning = new SimpleWarningToastContent();
			warning.MessageHeader = (string)TryFindResource("SetUpRequired");
			warning.MessageText = "";		// no text
			Brush logoBrush = (Brush)TryFindResource("LogoSmallBlack");
			if (logoBrush != null) {
				warning.IconBrushResourceName = logoBrush;
			}
			warning.FirstButtonText = (string)TryFindResource("SignUp");
			warning.SecondButtonText = (string)TryFindResource("Quit");
			// A null result from the toast counts as false, so the close proceeds.
			return Toaster.ShowDialog( App.GetResourceString("WarningHeader"), warning) ?? false;
		}
		
		#endregion protectedMethods

		#region privateMethods
		private void OnServiceAgreementLinkClick( object sender, RoutedEventArgs e ) {
			UtilityMethods.LaunchUri(Properties.Settings.Default.ScreencastTOS);
		}

		private void OnWhatIsScreencastLinkClick( object sender, RoutedEventArgs e ) {
			UtilityMethods.LaunchUri("http://www.vendor.example/redirect.asp?product=jing&ver=2.0.0&lang=enu&target=whatisscreencast");  
		}

		/// <summary>
		/// The server is called only after local checks pass. On a ScreencastException or
		/// NetworkException an error is shown, createdAccount stays false and the dialog stays
		/// open.
		/// </summary>
		private void OnSignupButtonClick( object sender, RoutedEventArgs e ) {
			_errorText.Visibility = Visibility.Hidden;
			if (IsFormInputValid()) {
				bool createdAccount = false;
				if( _countryComboBox.SelectedValue == null ) {
					_countryComboBox.Focus();
					_countryComboBox.IsDropDownOpen = true;
					return;
				}
				try {
					// The selected item is a Country because the combo box lists _countryList.
					string countryCode = ((Country)_countryComboBox.SelectedValue).Code;
					ScreencastTarget.CreateAccount( _displayNameText.Text,
													_emailText.Text,
													countryCode,
													_passwordText.Password );
					createdAccount = true;
				} catch( ObsaDex.Screencast.Api.ScreencastException ex ) {
					HandleAccountCreationError(ex);
				} catch( NetworkException ex ) {
					WarningWithDetails warning = new WarningWithDetails( (string)TryFindResource("NetworkProblem"), ex );
					warning.ShowDialog();
				}
				if( createdAccount ) {
					// AuthCode is emptied and the new e-mail and password are kept as the ones to
					// try logging in with.
					_credentials.AuthCode = string.Empty;
					_credentials.EmailToAttempt = _emailText.Text;
					_credentials.PasswordToAttempt = _passwordText.Password;
					SignInWithNewAccount();
	
					DialogResult = true;
				}
			}
		}
		
		/// <summary>
		/// Gives the credentials the new account's auth code, which the caller keeps as the master
		/// login. Should the sign-in fail, the code stays empty and the program asks for a login
		/// when it next checks the account.
		/// </summary>
		private void SignInWithNewAccount( ) {
			ScreencastTarget target = new ScreencastTarget();
			target.Credentials = _credentials;
			try {
				target.HardValidateCredentials();
			} catch( AuthenticationException ) {
			} catch( NetworkException ex ) {
				WarningWithDetails warning = new WarningWithDetails( (string)TryFindResource("NetworkProblemOnLogin"), ex );
				warning.ShowDialog();
			}
		}

		private void OnLoginClick( object sender, RoutedEventArgs e ) {
			_errorText.Visibility = Visibility.Hidden;
			// The prompt shares this dialog's credentials object and hides its own sign-up area. A
			// true result closes this dialog with true too; a null result counts as false.
			ScreencastLoginPrompt login = new ScreencastLoginPrompt();
			login.Credentials = _credentials;
			login.ShowSignUpArea = false;
			login.ShowDialog();
			if( login.DialogResult ?? false == true ) {
				DialogResult = true;
			}
		}
		
		/// <summary>
		/// Checks run in order and stop at the first failure, so only one error shows at a time.
		/// Example: "user@host" fails for lacking a dot even if the name and password are valid. A
		/// 5-character name passes, and passwords of 6 to 20 characters pass.
		/// </summary>
		private bool IsFormInputValid( ) {
			bool result = false;
			
			if( !_emailText.Text.Contains(".") || !_emailText.Text.Contains("@") ) {
				HandleFormInputError( InputError.InvalidEmail );
			} else if( _displayNameText.Text.Length < 5 ) {
				HandleFormInputError( InputError.UserNameTooShort );
			} else if( _passwordText.Password.Length < 6 || _passwordText.Password.Length > 20 ) {
				HandleFormInputError( InputError.PasswordInvalidLength );
			} else {
				result = true;
			}
			
			return result;
		}

		/// <summary>
		/// Shows the message below the form and focuses the offending field with its text selected
		/// for retyping.
		/// </summary>
		private void HandleFormInputError( InputError error ) {
			string errMsg = String.Empty;
			switch(error) {
				case InputError.InvalidEmail:
					errMsg = (string)TryFindResource("InvalidEmail");
					_emailText.Focus();
					_emailText.SelectAll();
					break;
				case InputError.PasswordInvalidLength:
					errMsg = (string)TryFindResource("PasswordInvalidLength");
					_passwordText.Focus();
					_passwordText.SelectAll();
					break;
				case InputError.UserNameTooShort:
					errMsg = (string)TryFindResource("UserNameTooShort");
					_displayNameText.Focus();
					_displayNameText.SelectAll();
					break;
				default:
					errMsg = "Unknown error, please contact ObsaDex for assistance.";
					break;
			}
			_errorText.Text = errMsg;
			_errorText.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Maps the server's error code to a message and the field to correct; unlisted codes get a
		/// generic message with focus on e-mail.
		/// </summary>
		private void HandleAccountCreationError( ObsaDex.Screencast.Api.ScreencastException error ) {
			string errMsg = String.Empty;
			switch(error.Code) {
				case ObsaDex.Screencast.Api.ScreencastException.ErrorCode.InvalidUserName:
					errMsg = (string)TryFindResource("InvalidUserName");
					_displayNameText.Focus();
					_displayNameText.SelectAll();
					break;
				case ObsaDex.Screencast.Api.ScreencastException.ErrorCode.UserNameInUse:
					errMsg = (string)TryFindResource("UserNameInUse");
					_displayNameText.Focus();
					_displayNameText.SelectAll();
					break;
				case ObsaDex.Screencast.Api.ScreencastException.ErrorCode.EmailInUse:
					errMsg = (string)TryFindResource("EmailInUse");
					_emailText.Focus();
					_emailText.SelectAll();
					break;
				case ObsaDex.Screencast.Api.ScreencastException.ErrorCode.InvalidEmail:
					errMsg = (string)TryFindResource("InvalidEmail");
					_emailText.Focus();
					_emailText.SelectAll();
					break;
				case ObsaDex.Screencast.Api.ScreencastException.ErrorCode.WeakPassword:
					if( _passwordText.Password == _displayNameText.Text ) {
						errMsg = (string)TryFindResource("PasswordMatchesUserName");
					} else {
						errMsg = (string)TryFindResource("WeakPassword");
					}
					_passwordText.Focus();
					_passwordText.SelectAll();
					break;
				default:
					errMsg = (string)TryFindResource("CouldNotCreateAccount");
					_emailText.Focus();
					_emailText.SelectAll();
					break;
			}
			_errorText.Text = errMsg;
			_errorText.Visibility = Visibility.Visible;
		}
		#endregion privateMethods
		#region PublicFields
		public IShareCredentials Credentials {
			get {
				return _credentials;
			}
			set {
				// The as-cast leaves _credentials null when the value is not a
				// ScreencastCredentials.
				_credentials = value as ScreencastCredentials;
			}
		}

		public bool ShowLoginArea {
			set { m_showLoginArea = value; }
		}
		#endregion PublicFields
		
		private enum InputError {
			InvalidEmail,
			PasswordInvalidLength,
			UserNameTooShort
		}

		#region Private Fields
		private bool m_isInitialLogin = false;
		private ScreencastCredentials _credentials = null;
		private ObservableCollection<Country> _countryList = new ObservableCollection<Country>();
		private bool m_showLoginArea = true;
		#endregion Private Fields
	}
}
