/*
 * Settings panel for the Screencast destination. It shows the master account, lets the user choose
 * URL or embed code for the clipboard, picks an online folder, sets comment options, and builds a
 * ScreencastTarget from those choices. The folder combo starts with the Jing item, a separator and
 * an Edit folders link. Fetched folders are inserted before the last two entries, on the first
 * drop-down or on Refresh. _lastSelectedItem remembers the last real folder so that choosing the
 * link can revert to it. Each folder item's Selected handler turns embed code on or off according
 * to the folder's access level.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;
using System;

namespace ObsaDex.Jing.UI
{
    public partial class ScreencastCredentialsUI : UserControl, ISettingsPanel
    {
        /// <summary>
        /// Longer names are cut for display only; the item's Tag keeps the full name.
        /// </summary>
        private const int _folderNameMaxSize = 24;
        private ScreencastCredentials _creds;

        public ScreencastCredentialsUI()
        {
            // Fresh credentials, replaced by InitCredentialFields when an existing button is
            // edited.
            _creds = new ScreencastCredentials();
            InitializeComponent();
            _creds.SynchWithMasterCredentials();

            this.EmailToAttemptTextBox.Text = ScreencastCredentials.MasterEmail;
        }

        private void OnClickShareFolderListRefresh(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                UpdateShareFolderList(_creds);
            }
            catch (NetworkException ne)
            {
                WarningWithDetails w = new WarningWithDetails((string)TryFindResource("NetworkProblem"), ne);
                w.ShowDialog();
            }
        }

        private void OnIsCommentEnabledCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            IsCommentEmailNotificationEnabledCheckBox.IsEnabled = true;
        }

        private void OnIsCommentEnabledCheckBoxUnchecked(object sender, RoutedEventArgs e)
        {
            // Notification depends on comments being allowed, so unchecking clears it and disables
            // it.
            IsCommentEmailNotificationEnabledCheckBox.IsChecked = false;
            IsCommentEmailNotificationEnabledCheckBox.IsEnabled = false;
        }

        #region ISettingsPanel Members

        public string DefaultTargetButtonName
        {
            get
            {
                return ScreencastTarget.DefaultButtonName;
            }
        }

        public string DefaultTargetButtonIconKey
        {
            get
            {
                return "Share_DrawingBrush";
            }
        }

        public void InitCredentialFields(IShareCredentials creds)
        {
            // creds must be ScreencastCredentials, since the as-cast gives null for any other
            // type.
            _creds = creds as ScreencastCredentials;

            if (_creds.ShareReturnType == ShareReturnType.Url)
            {
                URLSelection.IsSelected = true;
            }
            else
            {
                EmbedSelection.IsSelected = true;
            }

            SynchSelectedFolder();

            // The notification box stays disabled and unchecked unless comments are on, matching
            // the checkbox handlers.
            if (_creds.IsCommentEnabled)
            {
                IsCommentEnabledCheckBox.IsChecked = true;
                IsCommentEmailNotificationEnabledCheckBox.IsEnabled = true;
                if (_creds.IsCommentEmailNotificationEnabled)
                {
                    IsCommentEmailNotificationEnabledCheckBox.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Last real folder choice. The edit link reverts to it, and a refresh reselects the
        /// fetched folder whose title equals its Tag.
        /// </summary>
        private ComboBoxItem _lastSelectedItem = new ComboBoxItem();

        private void SynchSelectedFolder()
        {
            
            // The Jing item stands for the root folder and has an empty Tag. Any other name gets a
            // new item above the separator and edit link (Count - 2). With only the three built-in
            // entries, that is index 1.
            if (_creds.MediaGroupName == "Jing")
            {
                _lastSelectedItem = _jingItem; 
            }
            else
            {
                _lastSelectedItem = new ComboBoxItem();
                _lastSelectedItem.Content = TruncateFolderName(_creds.MediaGroupName);
                _lastSelectedItem.Tag = _creds.MediaGroupName;
                _shareFolderCombobox.Items.Insert(_shareFolderCombobox.Items.Count - 2, _lastSelectedItem);
            }
            
            // This raises SelectionChanged, which records the item again as last selected.
            _lastSelectedItem.IsSelected = true;
        }

        private string TruncateFolderName(string folderName)
        {
            // For example, a 30-character name becomes its first 24 characters plus "...", 27 in
            // all; 24 or fewer pass unchanged.
            if (folderName.Length > _folderNameMaxSize)
            {
                folderName = folderName.Substring(0, _folderNameMaxSize) + "...";
            }
            return folderName;
        }

        private void UpdateShareFolderList(ScreencastCredentials scCreds)
        {
            if (scCreds != null)
            {
                ComboBoxItem item = new ComboBoxItem(); ;

                // Remove the fetched folder items from the dropdown
                for (int fetchedFolderCount = (_shareFolderCombobox.Items.Count - 3), i = 0; i < fetchedFolderCount; ++i)
                {
                    _shareFolderCombobox.Items.RemoveAt(1);
                }

                // Fill in all existant folders
                try 
                {   // Query Screencast folders
                    

                    foreach (Screencast.Api.MediaGroup.MediaGroupInfo mediaGroupInfo in ScreencastTarget.GetFolderInfoList(scCreds))
                    {
                        // Add to dropdown menu
                        item = new ComboBoxItem();
                        item.Content = TruncateFolderName(mediaGroupInfo.Title);
                        item.Tag = mediaGroupInfo.Title;

                        // Custom and static folders get DisableEmbedCode, and others get
                        // EnableEmbedCode. For the root "Jing", the handler goes on the fixed
                        // _jingItem, because the fetched item for it is never inserted.
                        if (mediaGroupInfo.AccessLevel == Screencast.Api.Enumerations.PrivacyLevel.CustomFolder
                            || mediaGroupInfo.AccessLevel == Screencast.Api.Enumerations.PrivacyLevel.StaticFolder)
                        {   // If it is a password protected folder then disable embeding
                            if (mediaGroupInfo.Title == "Jing")  // "Jing" is basically the root folder
                            {   // If it is the root folder, the event handler is a little different
                                _jingItem.Selected += new RoutedEventHandler(DisableEmbedCode);
                            }
                            else
                            {
                                item.Selected += new RoutedEventHandler(DisableEmbedCode);
                            }
                        }
                        else
                        {   // If it is not a protected folder, embeding should be anabled.
                            if (mediaGroupInfo.Title == "Jing")
                            {
                                _jingItem.Selected += new RoutedEventHandler(EnableEmbedCode);
                            }
                            else
                            {
                                item.Selected += new RoutedEventHandler(EnableEmbedCode);
                            }
                        }

                        // Cache the last selection
                        item.IsSelected = (mediaGroupInfo.Title == _lastSelectedItem.Tag.ToString());

                        if (mediaGroupInfo.Title != "Default" && mediaGroupInfo.Title != "Jing")
                        {   // Don't show default or Jing since Jing will be at the top
                            _shareFolderCombobox.Items.Insert(_shareFolderCombobox.Items.Count - 2, item);
                        }
                    }

                    // If there is no folder selected, select Jing
                    if (_shareFolderCombobox.SelectedItem == null)
                    {
                        _shareFolderCombobox.SelectedItem = _jingItem;
                    }
                }
                catch (NetworkException ne)
                {   // We need to pass the exception along but we also want to clean up
                    // The old entries were already removed above, so the stored folder is re-added
                    // and reselected before the error is passed up.
                    SynchSelectedFolder();
                    throw ne;
                }
            }

            // Reached after a successful fetch or when scCreds is null; either way, the drop-down
            // will not fetch again.
            _folderListFirstDrop = false;
        }

        private void OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // We may need to reset the options if the edit option isn't selected.
            if (_shareFolderCombobox.SelectedItem != null)
            {   
                ComboBoxItem selectedBoxItem = _shareFolderCombobox.SelectedItem as ComboBoxItem;  
                // The edit link is an action, not a folder. Assigning the previous folder
                // re-enters this handler, which records that folder again, and then the edit page
                // URL is launched.
                if (selectedBoxItem.Tag.ToString() == "~editFoldersLink")
                {
                    // Revert back to last selected item
                    _shareFolderCombobox.SelectedItem = _lastSelectedItem;

                    // Navigate to edit folders Screencast page
                    if (_creds != null)
                    {
                        try
                        {
                            UtilityMethods.LaunchUri(ScreencastTarget.GetEditFolderURL(_creds));
                        }
                        catch (NetworkException ne)
                        {
                            WarningWithDetails w = new WarningWithDetails((string)this.TryFindResource("NetworkProblem"), ne);
                            w.ShowDialog();
                        }
                    }
                }
                else
                {   // We've got a valid selection as last selected
                    _lastSelectedItem = selectedBoxItem;
                }
            }
        }

        /// <summary>
        /// For custom or static folders, embed code is turned off and URL is selected in its place.
        /// </summary>
        private void DisableEmbedCode(object sender, RoutedEventArgs e)
        {
            if (_clipboardContentsCombobox != null)
            {
                EmbedSelection.IsEnabled = false;
                URLSelection.IsSelected = true;
            }
        }

        private void EnableEmbedCode(object sender, RoutedEventArgs e)
        {
            EmbedSelection.IsEnabled = true;
        }

        private bool _folderListFirstDrop = true;

        private void OnDropDownOpened(object sender, EventArgs e)
        {
            // Both combos share this handler, so the first opening of either one fetches the list
            // once. The flag is cleared even on failure, after which fetching happens only through
            // Refresh.
            if (_folderListFirstDrop && _creds != null)
            {
                try
                {
                    UpdateShareFolderList(_creds);
                }
                catch
                {
                    // Nothing can be done here since this event will be called behind the target button dialog.
                }
                _folderListFirstDrop = false;
            }
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            // Hidden rather than Collapsed, so the panel keeps its layout space in the shared
            // grid.
            Visibility = Visibility.Hidden;
        }

        public IShareTarget CreateShareTargetFromCredentialsUI()
        {
            // A folder item must be selected. The Jing item's empty Tag maps to "Jing", and a null
            // IsChecked counts as false.
            ComboBoxItem shareFolderItemBox = (ComboBoxItem)_shareFolderCombobox.SelectedItem;

            ScreencastCredentials creds = new ScreencastCredentials()
            {
                EmailToAttempt = ScreencastCredentials.MasterEmail,
                AuthCode = ScreencastCredentials.MasterAuthCode,
                ShareReturnType = URLSelection.IsSelected ? ShareReturnType.Url : ShareReturnType.UrlAndEmbed,
                MediaGroupName = shareFolderItemBox.Tag.ToString() == String.Empty ? "Jing" : shareFolderItemBox.Tag.ToString(),
                IsCommentEnabled = IsCommentEnabledCheckBox.IsChecked ?? false,
                IsCommentEmailNotificationEnabled = IsCommentEmailNotificationEnabledCheckBox.IsChecked ?? false 
            };

            return new ScreencastTarget { Credentials = creds };
        }

        #endregion
    }
}
