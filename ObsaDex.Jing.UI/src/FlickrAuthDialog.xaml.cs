/*
 * Runs a two-click authorization with the photo-sharing service for a FlickrTarget. The first
 * click of the authorize button opens the service's authorization page in the browser. The second
 * click asks the target for an updated token and, if that succeeds, closes the dialog with a true
 * result. The _authorized flag records which click comes next and is reset when finishing fails,
 * so the user can start over. Service and network exceptions become localized messages through
 * GenerateErrorMsg and are shown without closing the dialog, and callers read the outcome through
 * Credentials after ShowDialog returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI.Properties;
using FlickrNet;
using System.Net;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for FlickrAuthDialog.xaml
    /// </summary>
    public partial class FlickrAuthDialog : Window
    {
        public FlickrCredentials Credentials
        {
            // The target's credentials are cast with as, so this returns null when the target
            // holds credentials of another type.
            get { return _flickrTarget.Credentials as FlickrCredentials; }
        }

        public FlickrAuthDialog(FlickrTarget target)
        {
            _flickrTarget = target;

            InitializeComponent();
            _startStatusText = _statusText.Text;
        }

        private void StartDrag(object sender, MouseEventArgs e)
        {
            // Lets the user move the window by dragging it, and only works while the left mouse
            // button is held down.
            DragMove();
        }

        /// <summary>
        /// Handles the click event of the Authorize button (authorize the Flickr target)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAuthorizeBtnClick(object sender, RoutedEventArgs e)
        {
            // False means the browser step has not been started yet; true means the user is
            // expected to have approved access in the browser, so the token can now be fetched.
            if (!_authorized)
            {
                try
                {
                    BeginAuthorization();
                    _authorizeButton.Content = TryFindResource("AuthorizeButtonInProgressText") as string;
                    _statusText.Text = TryFindResource("StatusInProgressText") as string;
                    // Set only after BeginAuthorization returns, so a failure to get or launch the
                    // URL leaves the dialog on the first step.
                    _authorized = true;
                }
                catch (FlickrException exception)
                {
                    StyledMessageBox.Show(GenerateErrorMsg(exception), TryFindResource("AuthenticationFailed") as string);
                }
                catch (WebException exception)
                {
                    StyledMessageBox.Show(GenerateErrorMsg(exception), TryFindResource("AuthenticationFailed") as string);
                }
            }
            else
            {
                try
                {
                    FinishAuthorization();
                    // Setting DialogResult closes the modal dialog and makes ShowDialog return
                    // true to the caller.
                    DialogResult = true;
                }
                catch (FlickrException exception)
                {
                    StyledMessageBox.Show(GenerateErrorMsg(exception), TryFindResource("AuthenticationFailed") as string);
                    _authorizeButton.Content = TryFindResource("AuthorizeButtonStartText") as string;
                    _statusText.Text = _startStatusText;
                    // Going back to the first step means the next click requests a fresh
                    // authorization URL instead of retrying the token exchange.
                    _authorized = false;
                }
                catch (WebException exception)
                {
                    StyledMessageBox.Show(GenerateErrorMsg(exception), TryFindResource("AuthenticationFailed") as string);
                    _authorizeButton.Content = TryFindResource("AuthorizeButtonStartText") as string;
                    _statusText.Text = _startStatusText;
                    _authorized = false;
                }
            }
        }  
  
        /// <summary>
        /// Handles the click event of the cancel button (cancel the authorization process)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCancelBtnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Begins the authorization process.
        /// </summary>
        private void BeginAuthorization()
        {
            var url = _flickrTarget.GetUrlForAuth();
            // Add the 'fresh' path.
            url = url.Replace("/auth/", "/auth/fresh/");
            // string.Replace changes every occurrence, and a URL without "/auth/" is launched
            // unchanged.
            UtilityMethods.LaunchUri(url);
        }

        /// <summary>
        /// Finishes the authorization process.
        /// </summary>
        private void FinishAuthorization()
        {
            _flickrTarget.GetUpdatedAuthToken();
        }


        /// <summary>
        /// Generates the error message.
        /// </summary>
        /// <param name="e">The exception.</param>
        private string GenerateErrorMsg(Exception e)
        {
            var webe = e as WebException;
            var flickre = e as FlickrWebException;
            var apie = e as FlickrApiException;
            var fe = e as FlickrException;
            string resultingString = string.Empty;

             // Checks run from the most to the least specific case: no reply from the servers
             // first, then API errors with known codes, then any other service exception.
             if (flickre != null || webe != null) // We couldn't get a reply from the Flickr Servers.
            {
                 resultingString = TryFindResource("WebException") as string;
             } 
            else if (apie != null)
            {
                // Two known response codes map to localized resources; any other API code falls
                // back to the message the service sent.
                if(apie.Code == (int)FlickrResponseCode.RemovedAuthorizationException)
                    resultingString = TryFindResource("RemovedAuthorizationException") as string;
                else if (apie.Code == (int)FlickrResponseCode.DidntAuthorizeException)
                    resultingString = TryFindResource("DidntAuthorizeException") as string;
                else
                resultingString = apie.Message; // An unknown Flickr API error.
            }
             else if (fe != null)
             {
                 resultingString = fe.Message; // An unknown Flickr API error.

             }

             // Stays empty if the exception matches none of the handled types.
             return resultingString;

        }

        private FlickrTarget _flickrTarget;

        private string _startStatusText;

        /// <summary>
        /// True once the browser step has started successfully; it does not mean that a valid token
        /// exists yet.
        /// </summary>
        private bool _authorized;
    }
}
