/*
 * Runs the sign-in dialog for the media sharing service and checks the typed email and password
 * against the service through ScreencastTarget.HardValidateCredentials. The caller must set
 * Credentials before the window loads; the dialog writes the attempted email, password and a
 * cleared AuthCode into that same object, so the caller reads the result from it. Sign-in and
 * sign-up both close the dialog with DialogResult true only after validation succeeds. A bad
 * password shows the inline error text, and a network failure shows a warning dialog; in both
 * cases the dialog stays open. When built as an initial login, closing without stored credentials
 * asks the user through a toast whether to stay.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for ScreencastLoginPrompt.xaml
    /// </summary>
    public partial class ScreencastLoginPrompt
    {
        /// <summary>
        /// Set only by the bool constructor; the parameterless constructor leaves it false, so that
        /// path never shows the prompt on close.
        /// </summary>
        private readonly bool _isInitialLogin;
        private bool _showSignUpArea = true;
        /// <summary>
        /// Shared with the caller and with the signup dialog; OnLoaded reads it, so it must be
        /// non-null before the window loads.
        /// </summary>
        private ScreencastCredentials _credentials;

        public ScreencastCredentials Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        public bool ShowSignUpArea
        {
            set { _showSignUpArea = value; }
        }

        #region Constructors

        public ScreencastLoginPrompt()
        {
            InitializeComponent();
        }

        public ScreencastLoginPrompt(bool isInitialLogin)
        {
            InitializeComponent();
            _isInitialLogin = isInitialLogin;
        }
        #endregion

        #region Loaded Handeler
        protected override void OnLoaded(object sender, RoutedEventArgs args)
        {
            base.OnLoaded(sender, args);
            // Pre-fills the last attempted email and selects it, so typing replaces it while the
            // password box starts empty.
            _emailText.Text = _credentials.EmailToAttempt;
            _emailText.Focus();
            _emailText.SelectAll();
            _errorText.Visibility = Visibility.Hidden;

            // Collapsed rather than hidden, so the dialog shrinks when the signup button is not
            // wanted.
            _createAccountArea.Visibility = _showSignUpArea ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        #endregion

        #region Close Button Handler
        // Close this window
        protected override void OnCloseButtonClick(object sender, RoutedEventArgs args)
        {
            DialogResult = false;
        }
        #endregion

        #region Login Method
        private void LoginClick(object sender, RoutedEventArgs e)
        {
            // The shared credentials are overwritten before validation, so a failed attempt still
            // leaves the typed values in the caller's object.
            _credentials.AuthCode = String.Empty;
            _credentials.EmailToAttempt = _emailText.Text;
            _credentials.PasswordToAttempt = _passwordText.Password;

            ScreencastTarget target = new ScreencastTarget();
            target.Credentials = _credentials;

            try
            {
                target.HardValidateCredentials();
                // Setting DialogResult on a window shown with ShowDialog closes it, which also
                // runs OnClosing.
                DialogResult = true;
            }
            catch (AuthenticationException)
            {
                _errorText.Visibility = Visibility.Visible;
                // Returns with the dialog open so the user can correct the entry; the error hides
                // again on the next key press.
                return;
            }
            catch (NetworkException networkException)
            {
                WarningWithDetails warningDialog = new WarningWithDetails(App.GetResourceString("NetworkProblemOnLogin"),
                                                                          networkException);
                warningDialog.ShowDialog();
            }
        }
        #endregion

        #region Create New Account Method
        private void CreateAccountLinkClick(object sender, RoutedEventArgs e)
        {
            // launch a signup window
            ScreencastSignup dlg = new ScreencastSignup();
            // The signup dialog gets the same credentials object, and the validation below checks
            // whatever that dialog left in it. Unlike LoginClick, AuthCode is not cleared here.
            dlg.Credentials = _credentials;
            dlg.ShowLoginArea = false;
            dlg.ShowDialog();
            if (dlg.DialogResult == true)
            {
                ScreencastTarget target = new ScreencastTarget();
                target.Credentials = _credentials;

                try
                {
                    target.HardValidateCredentials();
                    DialogResult = true;
                }
                catch (AuthenticationException)
                {
                    _errorText.Visibility = Visibility.Visible;
                }
                catch (NetworkException networkException)
                {
                    WarningWithDetails warningDialog = new WarningWithDetails(App.GetResourceString("NetworkProblemOnLogin"),
                                                                              networkException);
                    warningDialog.ShowDialog();
                }
            }
        }
        #endregion


        protected override void OnClosing(CancelEventArgs args)
        {
            // Only a first-time login guards against leaving. It checks the stored credentials,
            // not the text boxes, so typing without pressing Sign In still counts as unset.
            if (_isInitialLogin)
            {
                bool credentialsSet = !string.IsNullOrEmpty(_credentials.EmailToAttempt) &&
                                      !string.IsNullOrEmpty(_credentials.PasswordToAttempt);
                
                if (!credentialsSet)
                {
                    if (DecidedNotToQuit())
                    {
                        // Cancelling keeps the window open. For example, a first-time user who
                        // closes with an empty EmailToAttempt gets the toast, and only a true
                        // result keeps the dialog.
                        args.Cancel = true;
                    }
                }
            }
            base.OnClosing(args);
        }

        private bool DecidedNotToQuit()
        {
            var toastContent = new SimpleWarningToastContent();
            // TryFindResource returns null when a key is missing, so these casts then give null
            // texts instead of throwing.
            toastContent.MessageHeader = (string) TryFindResource("SetUpRequired");
            toastContent.MessageText = "";

            Brush brush = (Brush) this.TryFindResource("LogoSmallBlack");
            if (brush != null)
            {
                toastContent.IconBrushResourceName = brush;
            }

            toastContent.FirstButtonText = (string) TryFindResource("SignUp");
            toastContent.SecondButtonText = (string) TryFindResource("Quit");

            string titleText = App.GetResourceString("WarningHeader");

            // Only an exact true keeps the window; false or a null result lets the close go on.
            return Toaster.ShowDialog(titleText, toastContent) == true;
        }

        private void OnRequestNavigate(object sender, RoutedEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            if ((link != null) && (link.NavigateUri != null))
            {
                UtilityMethods.LaunchUri(link.NavigateUri);
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key press in the email or password box hides a stale error while the user
            // retypes.
            _errorText.Visibility = Visibility.Hidden;
        }
    }
}
