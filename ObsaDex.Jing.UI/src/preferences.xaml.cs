/*
 * Shows and edits the application's preferences, reading the current values from the
 * IPreferencesImpl passed to the constructor and writing each check box, combo box and hotkey
 * change back to it. The right-hand radio buttons drive storyboards declared in the markup that
 * show the Preferences, Help or Quit pane over the default pane. While the window is loaded, the
 * stored capture key is unregistered and PrintScreen is registered to this window, so the hotkey
 * box can record it through the WndProc hook. ProcessKey keeps _lastValidHotKey, which OnClosing
 * hands back to _prefsImpl before the settings are saved. Several buttons hide the window, run
 * another dialog and then call ShowDialog again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObsaDex.Jing.UI;
using System.ComponentModel;
using ObsaDex.Win32Interop;
using System.IO;
using Microsoft.Win32;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for preferences.xaml
    /// </summary>
    public partial class Preferences : Window
    {
        /// <summary>
        /// False when the last key given to ProcessKey was rejected; this turns the box salmon and
        /// makes losing focus revert to _lastValidHotKey. It starts true so the stored key is shown
        /// normally.
        /// </summary>
        private bool _isAttemptedHotKeyValid = true;
        private IPreferencesImpl _prefsImpl;
        private bool _hiddenForSuspend;
        /// <summary>
        /// The gesture that is written to _prefsImpl.CaptureHotKey on closing. After the
        /// constructor, only ProcessKey changes it: Escape or Back sets it to Key.None, and an
        /// accepted key sets it to the new gesture.
        /// </summary>
        private KeyGesture _lastValidHotKey;
        /// <summary>
        /// The displayed key and modifiers. While the user is still typing they can differ from
        /// _lastValidHotKey, for example while only Ctrl is held or after a rejected key.
        /// </summary>
        private ModifierKeys _attemptedModifiersPart;
        private Key _attemptedKeyPart;


        public Preferences(IPreferencesImpl prefsImpl)
        {
            _prefsImpl = prefsImpl;
            InitializeComponent();
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

            // All three overlay panes start hidden, so the default pane beneath them shows until a
            // radio button's storyboard reveals one.
            PrefsPane.Visibility = Visibility.Hidden;
            QuitPane.Visibility = Visibility.Hidden;
            HelpPane.Visibility = Visibility.Hidden;


            _launchOnStartup.IsChecked = _prefsImpl.LaunchOnStartup;
            _enableVideoHotKeys.IsChecked = _prefsImpl.EnableVideoHotKeys;
            // Inverted because the check box is labelled "Hide launcher".
            _showLauncherCheckBox.IsChecked = !_prefsImpl.ShowLauncher;

            _logoImage.Source = _prefsImpl.GetLogoSource();
            _defaultGoProExpander.Visibility = _prefsImpl.GetGoProVisibility();
            _preferencesGoProExpander.Visibility = _prefsImpl.GetGoProVisibility();

            _prefsImpl.SetUpVideoFormatOptions(_swfComboBoxItem, _mp4ComboBoxItem);

            // Both attempted parts are seeded from the stored key, so the unfocused box shows it,
            // or the click-here prompt if it is blank.
            _lastValidHotKey = _prefsImpl.CaptureHotKey;
            _attemptedModifiersPart = _lastValidHotKey.Modifiers;
            _attemptedKeyPart = _lastValidHotKey.Key;
            UpdateHotKeyText();

            _versionNumber.Inlines.Clear();
            // Version.ToString(3) gives three components, for example 2.1.4 for 2.1.4.0.
            _versionNumber.Inlines.Add((string)TryFindResource("version") + " " + Program.Instance.Version.ToString(3));

            _copyRight.Inlines.Clear();
            _copyRight.Inlines.Add(Program.Instance.CopyRight);

            // Populate the login email in case it was already set.
            _screencastLogInEmail.Text = ScreencastCredentials.MasterEmail;
        }

        /// <summary>
        /// On suspend a visible window is hidden, and on resume that window is shown modally again.
        /// </summary>
        void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend && IsVisible) { _hiddenForSuspend = true; Hide(); }
            else if (e.Mode == PowerModes.Resume && _hiddenForSuspend) { _hiddenForSuspend = false; ShowDialog(); }
        }

        /// <summary>
        /// The hook and the registrations need the window handle, which does not exist until the
        /// window has been shown. That is why they are set up here and not in the constructor.
        /// </summary>
        private void PreferencesWindowLoaded(object sender, EventArgs e)
        {
            HotKeySetUp();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // SystemEvents is static and keeps a reference to this window until the handler is
            // removed.
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            // Teardown hands the captured key back to _prefsImpl, so it must run before
            // SaveSettings.
            HotKeyTeardown();
            Program.Instance.SaveSettings();
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        #region HotKey methods

        /// <summary>
        /// Frees the stored capture key first and then hooks this window's messages, so presses of
        /// the registered keys arrive at WndProc.
        /// </summary>
        private void HotKeySetUp()
        {
            _prefsImpl.UnregisterCaptureKey();
            IntPtr handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            System.Windows.Interop.HwndSource source = System.Windows.Interop.HwndSource.FromHwnd(handle);
            source.AddHook(WndProc);

            // Each value from 0 to 7 is passed as the modifier flags, so PrintScreen is registered
            // under every combination of the three lowest flag bits, with ids 100 to 107.
            for (int i = 0; i <= 7; i++)
            {
                // 44 is the PrintScreen virtual key code.
                User32.RegisterHotKey(new System.Windows.Interop.WindowInteropHelper(this).Handle, 100 + i, (User32.KeyModifier)i, 44);
            }
        }

        /// <summary>
        /// Unregisters the same ids 100 to 107 that HotKeySetUp registered.
        /// </summary>
        private void HotKeyTeardown()
        {
            for (int i = 0; i <= 7; i++)
            {
                User32.UnregisterHotKey(new System.Windows.Interop.WindowInteropHelper(this).Handle, 100 + i);
            }
            _prefsImpl.CaptureHotKey = _lastValidHotKey;
        }

        /// <summary>
        /// Reacts only to WM_HOTKEY while the hotkey box has keyboard focus. Otherwise the message
        /// is left unhandled and the press has no effect here. It always returns zero.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case (int)User32.WindowMessage.WM_HOTKEY: // The "setup hotkey" was pressed, but we're in the process of setting it.  
                    if (_hotKeyText.IsKeyboardFocused)  // We want to handle it (to catch things like "Ctrl-Alt-Del"), so reset it.
                    {
                        // For example, Ctrl+PrintScreen reads Control here, and ProcessKey then
                        // builds the gesture Ctrl+Snapshot.
                        _attemptedModifiersPart = Keyboard.Modifiers;
                        ProcessKey(Key.Snapshot);
                        UpdateHotKeyText();
                        handled = true;
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Blank after Escape, Backspace or Clear, or when the stored key was empty.
        /// </summary>
        private bool IsHotKeyBlank()
        {
            return _attemptedKeyPart == Key.None && _attemptedModifiersPart == ModifierKeys.None;
        }

        /// <summary>
        /// Changes only what is displayed. _lastValidHotKey is never altered here.
        /// </summary>
        private void ResetToLastValidHotKey()
        {
            _attemptedModifiersPart = _lastValidHotKey.Modifiers;
            _attemptedKeyPart = _lastValidHotKey.Key;
            _isAttemptedHotKeyValid = true;
        }

        #region Event handlers

        /// <summary>
        /// Every key except Tab is marked handled so it is consumed as a hotkey attempt, and
        /// auto-repeats are skipped so a held key is processed once. For example, pressing Ctrl and
        /// then S first shows Ctrl with no key part, and then Ctrl+S.
        /// </summary>
        private void PreviewCaptureKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab) return;   // tabbing should still work

            e.Handled = true;
            if (e.IsRepeat)
            {
                return;
            }
            Key currentlyPressedKey = GetKeyFromArgs(e);
            _attemptedModifiersPart = Keyboard.Modifiers;
            ProcessKey(currentlyPressedKey);
            UpdateHotKeyText();
        }

        /// <summary>
        /// Pressing Shift on its own and releasing it restores the last valid key. Once a key part
        /// has been recorded, releasing the modifiers keeps it.
        /// </summary>
        private void PreviewCaptureKeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            // Reset if only modifiers were pressed and all of them have been released
            if (_attemptedKeyPart == Key.None && _attemptedModifiersPart != ModifierKeys.None && Keyboard.Modifiers == ModifierKeys.None)
            {
                ResetToLastValidHotKey();
                UpdateHotKeyText();
            }
        }

        /// <summary>
        /// Returns the real key for Alt combinations. For anything else it returns e.Key unchanged.
        /// </summary>
        private Key GetKeyFromArgs(KeyEventArgs e)
        {
            Key currentlyPressedKey;
            currentlyPressedKey = e.Key;
            if (currentlyPressedKey == Key.System)
            {
                // Key.System is the Alt key, so this is like alt-something.  KeyGesture in ProcessKey wants e.SystemKey in this case.
                currentlyPressedKey = e.SystemKey;
            }

            return currentlyPressedKey;
        }

        /// <summary>
        /// Treated as Escape: both parts are cleared and _lastValidHotKey becomes a Key.None
        /// gesture, so closing stores an empty hotkey.
        /// </summary>
        private void HotKeyClearBtnClick(object sender, RoutedEventArgs e)
        {
            ProcessKey(Key.Escape);
            UpdateHotKeyText();
        }

        /// <summary>
        /// Repaints with the focused colours and the enter-a-key prompt.
        /// </summary>
        private void HotKeyKeyGotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            UpdateHotKeyText();

        }

        /// <summary>
        /// Accepted keys are already in _lastValidHotKey. A rejected attempt is dropped here, so
        /// the box never keeps showing an invalid key after focus leaves.
        /// </summary>
        private void HotKeyKeyLostKeyboardFocus(object sender, RoutedEventArgs e)
        {
            if (!_isAttemptedHotKeyValid)
            {
                ResetToLastValidHotKey();
            }

            UpdateHotKeyText();
        }
        #endregion

        /// <summary>
        /// Sorts the key into one of four cases: clear, modifier only, accepted, or rejected. It
        /// always starts by assuming the attempt is valid.
        /// </summary>
        private void ProcessKey(Key currentlyPressedKey)
        {
            _isAttemptedHotKeyValid = true;
            if (currentlyPressedKey == Key.Escape || currentlyPressedKey == Key.Back)
            {
                _lastValidHotKey = new KeyGesture(Key.None);
                _attemptedKeyPart = Key.None;
                _attemptedModifiersPart = ModifierKeys.None;
            }
            // A modifier pressed on its own leaves no key part.

            else if (currentlyPressedKey >= Key.LeftShift && currentlyPressedKey <= Key.RightAlt)
            {
                _attemptedKeyPart = Key.None;
            }

            // We're only okay with digits, letters, F2 to F11 or the PrintScreen key.
            else if (currentlyPressedKey >= Key.D0 && currentlyPressedKey <= Key.Z ||
                currentlyPressedKey >= Key.F2 && currentlyPressedKey <= Key.F11 ||
                currentlyPressedKey == Key.Snapshot )
            {
                _attemptedKeyPart = currentlyPressedKey;
                try
                {
                    try
                    {
                        // If this throws NotSupportedException, the retry builds the gesture with
                        // no modifiers and copies its empty modifiers into the display. If the
                        // retry also throws, the outer handlers mark the attempt invalid. In that
                        // case _lastValidHotKey keeps its previous value while the key set above
                        // is still shown.
                        _lastValidHotKey = new KeyGesture(currentlyPressedKey, Keyboard.Modifiers);
                    }
                    catch (NotSupportedException)  // If we get here, then the user pressed the non-modifier before the modifier. The KeyGesture will complain that we want the modifier first, so try again in a sane order.
                    {
                        _lastValidHotKey = new KeyGesture(currentlyPressedKey);
                        _attemptedModifiersPart = _lastValidHotKey.Modifiers;
                    }
                }
                catch (NotSupportedException)
                {
                    _isAttemptedHotKeyValid = false;
                }
                catch (InvalidEnumArgumentException)
                {
                    _isAttemptedHotKeyValid = false;
                }
                catch (Exception)
                {
                    _isAttemptedHotKeyValid = false;
                }

            }
            else
            {
                // Keys outside the accepted set, such as F1, F12 or Enter, are shown after the
                // invalid-key text. They never reach _lastValidHotKey and are reverted when focus
                // leaves.
                _attemptedKeyPart = currentlyPressedKey;
                _isAttemptedHotKeyValid = false;
            }
        }

        /// <summary>
        /// While focused, the box shows salmon with the invalid-key text, or AliceBlue with either
        /// the prompt or the key. While unfocused, it is always white and shows the key or the
        /// click-here prompt.
        /// </summary>
        private void UpdateHotKeyText()
        {
            if (_hotKeyText.IsKeyboardFocused)
            {
                if (!_isAttemptedHotKeyValid)
                {
                    _hotKeyText.Background = Brushes.LightSalmon;
                    _hotKeyText.Text = (string)TryFindResource("InvalidKey") + HotKey.KeyGestureToString(_attemptedKeyPart, _attemptedModifiersPart);
                }
                else if (IsHotKeyBlank())
                {
                    _hotKeyText.Background = Brushes.AliceBlue;
                    _hotKeyText.Text = (string)TryFindResource("hotkeyEnterKey");
                }
                else
                {
                    _hotKeyText.Background = Brushes.AliceBlue;
                    _hotKeyText.Text = HotKey.KeyGestureToString(_attemptedKeyPart, _attemptedModifiersPart);
                }
            }
            else // _hotKeyText is NOT focused
            {
                _hotKeyText.Background = Brushes.White;
                _hotKeyText.Text = IsHotKeyBlank() ? (string)TryFindResource("hotkeyClickHere") : HotKey.KeyGestureToString(_attemptedKeyPart, _attemptedModifiersPart);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The setup dialog is given _prefsImpl.TargetButtonList, and this window is shown again
        /// after that dialog returns.
        /// </summary>
        private void OnButtonSetupButtonClick(object sender, RoutedEventArgs e)
        {
            Hide();
            ButtonBarSetup buttonsSetup = new ButtonBarSetup(_prefsImpl.TargetButtonList);
            buttonsSetup.ShowDialog();
            ShowDialog();
        }

        /// <summary>
        /// A successful login prompt starts an account-status check. If the prompt fails while an
        /// email and auth code are still stored, a toast offers to stay logged in or log out.
        /// </summary>
        private void ScreencastSettingsButtonClick(object sender, RoutedEventArgs e)
        {
            Hide();
            if (LoginManager.PromptForMasterScreencastLogin())
            {
                Program.Instance.CheckAccountStatusAsync();
            }
            else
            {
                if (CurrentlyLoggedIn())
                {
                    SimpleWarningToastContent sContent = new SimpleWarningToastContent();
                    sContent.MessageText = (string)TryFindResource("StillLoggedIn") + " '" + ScreencastCredentials.MasterEmail + "'";
                    sContent.FirstButtonText = (string)TryFindResource("ButtonStayLoggedIn");
                    sContent.SecondButtonText = (string)TryFindResource("ButtonLogOut");

                    // Any result other than true, including null, takes the log-out path: both
                    // credentials are cleared, saved, and the application shuts down.
                    if (Toaster.ShowDialogWithoutCloseButton((string)TryFindResource("SCSettingsHeader"), sContent) != true)
                    {
                        // Log out - clear the settings
                        ScreencastCredentials.MasterEmail = string.Empty;
                        ScreencastCredentials.MasterAuthCode = string.Empty;

                        Program.Instance.SaveSettings();
                        // Jing might be running, and might not notice this change for a while --- so close so that it's clear that settings have changed.
                        App.Current.Shutdown();
                    }
                }
            }

            // In case the login info has changed.
            _screencastLogInEmail.Text = ScreencastCredentials.MasterEmail;
            ShowDialog();
        }

        /// <summary>
        /// Logged in requires both the auth code and the email to be non-empty.
        /// </summary>
        private bool CurrentlyLoggedIn()
        {
            return !(string.IsNullOrEmpty(ScreencastCredentials.MasterAuthCode) || string.IsNullOrEmpty(ScreencastCredentials.MasterEmail));
        }

        /// <summary>
        /// Opens the URL stored under the resource key, then closes the dialog with a true result.
        /// </summary>
        private void JingHelpCenterBtnClick(object sender, RoutedEventArgs e)
        {
            UtilityMethods.LaunchUri(App.GetResourceString("JingHelpCenterURL"));
            this.DialogResult = true;
        }
        private void HowDoIBtnClick(object sender, RoutedEventArgs e)
        {
            UtilityMethods.LaunchUri(App.GetResourceString("howDoIURL"));
            this.DialogResult = true;
        }

        /// <summary>
        /// The window has no title bar, so pressing the left button anywhere on its background
        /// drags it.
        /// </summary>
        private void PreferencesLeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Setting DialogResult closes the modal window, which runs OnClosing.
        /// </summary>
        private void DoneButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnClickFeedbackButton(object sender, RoutedEventArgs e)
        {
            UtilityMethods.LaunchUri(App.GetResourceString("feedbackURL"));
            this.DialogResult = true;
        }

        private void YesQuitButtonClick(object sender, RoutedEventArgs e)
        {
            App.Current.Shutdown();
        }

        private void OnClickNoQuit(object sender, RoutedEventArgs e)
        {
            // Unchecking Quit fires the Unchecked trigger that hides QuitPane and leaves no radio
            // button checked.
            this.Quit.IsChecked = false;
        }

        private void EnableVideoHotKeysChecked(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so null is treated as unchecked.
            _prefsImpl.EnableVideoHotKeys = _enableVideoHotKeys.IsChecked ?? false;
        }

        private void LaunchOnStartupChecked(object sender, RoutedEventArgs e)
        {
            _prefsImpl.LaunchOnStartup = _launchOnStartup.IsChecked ?? false;
        }

        private void ShowLauncherChecked(object sender, RoutedEventArgs e)
        {
            // The lifted negation makes checked give false and unchecked give true, and null falls
            // back to true.
            _prefsImpl.ShowLauncher = !_showLauncherCheckBox.IsChecked ?? true;
        }

        private void OnCheckForUpdateClick(object sender, RoutedEventArgs e)
        {
            Program.Instance.CheckForUpdate();
        }


        /// <summary>
        /// Only a changed choice writes anything. Enabling tracking records a start date and saves
        /// the usage data. Disabling it deletes the usage data file, which File.Delete does without
        /// error when the file is missing. The settings are then saved.
        /// </summary>
        private void OnUsageDataClick(object sender, RoutedEventArgs e)
        {
            var usageStatsPermWin = new UsageStatsPermission(this) { AllowUsageTracking = Program.Instance.AllowUsageTracking };
            usageStatsPermWin.ShowDialog();

            // do not allow usage tracking if the user has manually disabled it (to ensure privacy)
            if (Program.Instance.AllowUsageTracking != usageStatsPermWin.AllowUsageTracking)
            {
                Program.Instance.AllowUsageTracking = usageStatsPermWin.AllowUsageTracking;

                if (Program.Instance.AllowUsageTracking == true)
                {
                    Program.Instance.UsageData.InitStartDate();
                    Program.Instance.UsageData.Save();
                }
                else
                {
                    File.Delete(UsageData.UsageDataFile);
                }

                Program.Instance.SaveSettings();
            }
        }


        /// <summary>
        /// The Credits dialog is owned by this window, so it opens modally above it.
        /// </summary>
        private void OnCreditsClick(object sender, RoutedEventArgs e)
        {
            Credits hyperLinkWindow = new Credits();
            hyperLinkWindow.Owner = this;
            hyperLinkWindow.ShowDialog();
        }

        /// <summary>
        /// Choosing a combo item writes the matching output format to _prefsImpl.
        /// </summary>
        private void OnSwfComboBoxItemSelected(object sender, RoutedEventArgs e)
        {
            _prefsImpl.VideoFormat = OutputFormat.Swf;
        }

        private void OnMp4ComboBoxItemSelected(object sender, RoutedEventArgs e)
        {
            _prefsImpl.VideoFormat = OutputFormat.Mp4;
        }
        #endregion

        #region Pro event handlers

        /// <summary>
        /// Shows the instructions dialog modally, owned by this window.
        /// </summary>
        private void OnUserWentPro(object sender, EventArgs args)
        {
            GoProInstructionsDialog instructions = new GoProInstructionsDialog();
            instructions.Owner = this;
            instructions.ShowDialog();
        }

        //Go Pro Logic

        private void OnUserWantsToGoPro(object sender, EventArgs e)
        {
            // Opens the purchase page for the stored email, then closes this window.
            UtilityMethods.OpenPurchasePageFor( ScreencastCredentials.MasterEmail );
            DialogResult = true;
        }

        private void OnTellMeMore(object sender, EventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Collapses only one expander per call, checking the default pane's expander first.
        /// </summary>
        private void OnUserDeclinedToGoPro(object sender, EventArgs e)
        {
            if (_defaultGoProExpander.IsExpanded)
            {
                _defaultGoProExpander.IsExpanded = false;
            }
            else if (_preferencesGoProExpander.IsExpanded)
            {
                _preferencesGoProExpander.IsExpanded = false;
            }
        }
        #endregion
    }
}
