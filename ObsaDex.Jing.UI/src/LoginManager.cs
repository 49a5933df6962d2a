/*
 * Collects the credentials that sharing and saving need by opening the matching dialog and
 * reporting whether the user went through with it. The static methods drive the screencast sign-up
 * and login windows and return true on success. The master login copies the stored master values
 * into a working credentials object and writes them back only when the prompt succeeds.
 * PromptForCredentials answers a credentials-required event by handing a new LoginManager to the
 * share target. The ILoginManager methods fill the given credentials through a dialog and return
 * true when the user canceled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    public class LoginManager : ILoginManager
    {
        #region static methods

        /// <summary>
        /// Prompts a user to login to a screencast account
        /// </summary>
        /// <param name="creds">the credentials the prompt should pre populate with</param>
        /// <returns></returns>
        public static bool PromptForScreencastInitialSignIn(ScreencastCredentials creds)
        {

            ScreencastSignup signup = new ScreencastSignup(true);

            signup.Credentials = creds;

            // ShowDialog blocks until the sign-up window closes.
            signup.ShowDialog();

            // A null DialogResult counts as not signed in.
            return signup.DialogResult.GetValueOrDefault(false);
        }

        /// <summary>
        /// Prompts the user for a login to their account, this will always attempt against the MasterAuthCode and MasterEmail
        /// </summary>
        /// <returns></returns>
        public static bool PromptForMasterScreencastLogin()
        {
            bool userLoggedIn = false;

            // This is a working copy, and the master values change only if the prompt reports
            // success, so a cancel leaves them untouched.
            ScreencastCredentials creds = new ScreencastCredentials();

            creds.AuthCode = ScreencastCredentials.MasterAuthCode;
            creds.EmailToAttempt = ScreencastCredentials.MasterEmail;

            // This variant shows the sign-up area, so the user can create an account instead of
            // logging in.
            if (PromptForScreencastLoginOrCreate(creds))
            {
                ScreencastCredentials.MasterAuthCode = creds.AuthCode;
                ScreencastCredentials.MasterEmail = creds.EmailToAttempt;
                userLoggedIn = true;
            }
            return userLoggedIn;
            
        }

        /// <summary>
        /// Prompts to log the user on
        /// </summary>
        /// <param name="creds"></param>
        /// <returns></returns>
        static bool PromptForScreencastLoginOrCreate(ScreencastCredentials creds)
        {
            return PromptForScreencastLogin(creds, true);
        }

        static bool PromptForScreencastLogin(ScreencastCredentials creds)
        {
            return PromptForScreencastLogin(creds, false);
        }

        /// <summary>
        /// Both overloads use this method, and the flag only toggles the prompt's sign-up area. It
        /// returns true only when the dialog ends with a true result.
        /// </summary>
        static bool PromptForScreencastLogin(ScreencastCredentials creds, bool ShowCreateAccountButton)
        {
            ScreencastLoginPrompt loginPrompt = new ScreencastLoginPrompt();
            loginPrompt.Credentials = creds;
            loginPrompt.ShowSignUpArea = ShowCreateAccountButton;
            loginPrompt.ShowDialog();

            return loginPrompt.DialogResult.GetValueOrDefault(false);
        }
        #endregion
        public static void PromptForCredentials(object sender, CredentialsRequiredEventArgs args)
        {
            // The share target receives this manager, and its boolean result is stored as
            // Canceled, which is why the instance methods below report true for a cancel.
            args.Canceled = args.ShareTarget.PromptForCredentials(new LoginManager());
        }
        #region ILoginManager Members

        public bool PromptForScreencastCredentials(ScreencastCredentials creds)
        {
            bool loginCanceled = false;
            
                
                // Inverts the static prompt's success flag into this interface's cancel flag; this
                // login prompt hides the sign-up area.
                loginCanceled = !PromptForScreencastLogin(creds);
           

            return loginCanceled;
        }

        public bool PromptForSaveCredentials(SaveCredentials creds)
        {
            // Starts as canceled. Only OK from the folder browser clears it and replaces
            // SaveDirectory, so any other result keeps the old folder.
            bool loginCanceled = true;

            FolderBrowserDialog changeSaveLocationDlg = new FolderBrowserDialog();
            // The resource text is a format string whose {0} receives the current SaveDirectory.
            changeSaveLocationDlg.Description = String.Format(App.GetResourceString("UnableToSave"), creds.SaveDirectory);
            if (changeSaveLocationDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                creds.SaveDirectory = changeSaveLocationDlg.SelectedPath;
                loginCanceled = false;
            }
            return loginCanceled;
        }

        public bool PromptForFlickrCredentials(FlickrTarget target)
        {
            bool loginCanceled = false;
            FlickrCredentials creds = target.Credentials as FlickrCredentials;
            // The stored auth token is emptied before the settings dialog opens, whatever the user
            // then chooses.
            creds.AuthToken = String.Empty;
            // The dialog receives the whole target rather than just the credentials object.
            FlickrSettings settingsDlg = new FlickrSettings(target);
            loginCanceled = !settingsDlg.ShowDialog().GetValueOrDefault(false);
            return loginCanceled;
        }

        public bool PromptForFtpCredentials(FtpCredentials creds)
        {


            bool loginCanceled = false;
            FtpSettingsDialog dialog = new FtpSettingsDialog();
            dialog.Credentials = creds;
            // A false or null dialog result is reported as a cancel.
            loginCanceled = ! dialog.ShowDialog().GetValueOrDefault(false);
            return loginCanceled;


          
        }

        public bool PromptForYouTubeCredentials(YouTubeCredentials creds)
        {
            bool loginCanceled = false;

            YouTubeLoginPrompt dialog = new YouTubeLoginPrompt();
            dialog.Credentials = creds;
            // As with FTP, a dialog that does not end with true counts as canceled.
            loginCanceled = !dialog.ShowDialog().GetValueOrDefault(false);

            return loginCanceled;
        }

        #endregion
    }
}
