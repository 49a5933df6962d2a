/*
 * Dialog for creating or editing a share button: a destination list, a name box with a preview
 * icon, a settings area for the chosen destination, and Save/Cancel. The window itself is thin,
 * and every event is forwarded to an Etbd_Impl. At construction the impl receives this window and
 * the screencast panel, plus the existing button when editing. It then calls back through IEtbd_UI
 * to set the name, icon, list selection and DialogResult. Each destination's settings panel is
 * built on first access and stays in the shared SettingsContainer grid after that.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.Presentation;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
    public partial class EditTargetButtonDlg : StyledDialog, IEditTargetButtonDlg, IEtbd_UI
    {
        private IEtbd_Impl m_impl;
        private bool m_isPro;
        private ISettingsPanel m_screencastPanel;
        private ISettingsPanel m_youTubePanel;
        private ISettingsPanel m_goProMessagePanel;
        private ISettingsPanel m_savePanel;
        private ISettingsPanel m_copyPanel;
        private ISettingsPanel m_ftpPanel;
        private ISettingsPanel m_flickrPanel;
        private ISettingsPanel m_officePanel;

        public EditTargetButtonDlg(bool isPro)
        {
            m_isPro = isPro;
            m_impl = new Etbd_Impl();       
            // InitUI uses named controls, so it must follow InitializeComponent. Reading
            // ScreencastPanel as its argument creates that panel and adds it to the grid first.
            InitializeComponent();
            m_impl.InitUI(this, ScreencastPanel);
            // Hides the title-bar close button, leaving Save and Cancel as the exits shown here.
            HasCloseButton = false;
        }

        /// <summary>
        /// Edit form: same setup as above, but the impl also receives the existing button to start
        /// from.
        /// </summary>
        public EditTargetButtonDlg(TargetButtonImpl targetButton, bool isPro)
        {
            m_isPro = isPro;
            m_impl = new Etbd_Impl();
            InitializeComponent();
            m_impl.InitUI(this, ScreencastPanel, targetButton);
            HasCloseButton = false;
        }

        #region Button Handlers
        private void OnSaveButtonClick(Object sender, RoutedEventArgs e)
        {
            m_impl.SaveClicked();
        }

        private void OnCancelButtonClick(Object sender, RoutedEventArgs e)
        {
            m_impl.CancelClicked();
        }

        /// <summary>
        /// Each getter passed here builds its panel on first use, so a panel first appears when its
        /// list item is selected.
        /// </summary>
        private void ScreencastTargetOption_Selected(object sender, RoutedEventArgs e)
        {
            m_impl.ClickedTargetOption(ScreencastPanel);
        }

        private void YouTubeTargetOption_Selected(object sender, RoutedEventArgs e)
        {
            m_impl.ClickedTargetOption(YouTubePanel);
        }

        private void SaveTargetOption_Selected(object sender, RoutedEventArgs e)
        {
            m_impl.ClickedTargetOption(SavePanel);
        }

        private void CopyTargetOption_Selected(object sender, RoutedEventArgs e)
        {
            m_impl.ClickedTargetOption(CopyPanel);
        }

        private void FtpTargetOption_Selected(object sender, RoutedEventArgs e)
        {
            m_impl.ClickedTargetOption(FtpPanel);
        }

        private void FlickrTargetOption_Selected(object sender, RoutedEventArgs e)
        {
            m_impl.ClickedTargetOption(FlickrPanel);
        }

        private void OfficeTargetOption_Selected(object sender, RoutedEventArgs e)
        {
            m_impl.ClickedTargetOption(OfficePanel);
        }
        #endregion Button Handlers

        /// <summary>
        /// Fires for typed text before the box changes, marking the name as user-edited. Text set
        /// through ButtonName does not raise it, and neither do keys that produce no text, such as
        /// Backspace.
        /// </summary>
        private void NameTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            m_impl.TargetButtonNameWasDirtied();
        }

        #region IEditTargetButtonDlg Members

        /// <summary>
        /// Comes from the impl, not from this window's controls.
        /// </summary>
        public TargetButtonImpl TargetButton
        {
            get { return m_impl.TargetButton; }
        }

        public string ButtonName
        {
            get { return NameTextBox.Text; }
            set { NameTextBox.Text = value;  }
        }

        public void SetPreviewButtonIcon(string iconKey)
        {
            PreviewButton.SetIcon(iconKey);
        }

        public void SelectButtonName()
        {
            // Focus comes first so that the selection is visible and typing replaces the whole
            // name.
            NameTextBox.Focus();
            NameTextBox.SelectAll();
        }

        public void SelectScreencastListBoxItem()
        {
            // Setting SelectedItem raises that item's Selected event, which routes back into
            // ClickedTargetOption just as a user click would.
            PossibleTargetsListBox.SelectedItem = ScreencastTargetOption;
        }

        public ISettingsPanel ScreencastPanel
        {
            get
            {
                // The first read constructs the panel and adds it to SettingsContainer; later
                // reads return the same instance. Reading the property therefore changes the
                // visual tree.
                if (m_screencastPanel == null)
                {
                    m_screencastPanel = new ScreencastCredentialsUI();
                    SettingsContainer.Children.Add(m_screencastPanel as UIElement);
                }
                return m_screencastPanel;
            }
        }

        public void SelectYouTubeListBoxItem()
        {
            PossibleTargetsListBox.SelectedItem = YouTubeTargetOption;
        }

        public ISettingsPanel YouTubePanel
        {
            get
            {
                // Without pro, the YouTube entry yields a GoProCredentialsUI instead. m_isPro is
                // only set in the constructors, so only one of these two panels is ever created
                // per dialog.
                if (m_isPro)
                {
                    if (m_youTubePanel == null)
                    {
                        m_youTubePanel = new YouTubeCredentialsUI();
                        SettingsContainer.Children.Add(m_youTubePanel as UIElement);
                    }
                    return m_youTubePanel;
                }
                else
                {
                    if (m_goProMessagePanel == null)
                    {
                        m_goProMessagePanel = new GoProCredentialsUI();
                        SettingsContainer.Children.Add(m_goProMessagePanel as UIElement);
                    }
                    return m_goProMessagePanel;
                }
            }
        }

        public void SelectSaveListBoxItem()
        {
            PossibleTargetsListBox.SelectedItem = SaveTargetOption;
        }

        public ISettingsPanel SavePanel
        {
            get
            {
                if (m_savePanel == null)
                {
                    m_savePanel = new SaveCredentialsUI();
                    SettingsContainer.Children.Add(m_savePanel as UIElement);
                }
                return m_savePanel;
            }
        }

        public void SelectCopyListBoxItem()
        {
            PossibleTargetsListBox.SelectedItem = CopyTargetOption;
        }

        public ISettingsPanel CopyPanel
        {
            get
            {
                if (m_copyPanel == null)
                {
                    m_copyPanel = new CopyCredentialsUI();
                    SettingsContainer.Children.Add(m_copyPanel as UIElement);
                }
                return m_copyPanel;
            }
        }

        public void SelectFtpListBoxItem()
        {
            PossibleTargetsListBox.SelectedItem = FtpTargetOption;
        }

        public ISettingsPanel FtpPanel
        {
            get
            {
                if (m_ftpPanel == null)
                {
                    m_ftpPanel = new FtpCredentialsUI();
                    SettingsContainer.Children.Add(m_ftpPanel as UIElement);
                }
                return m_ftpPanel;
            }
        }

        public void SelectFlickrListBoxItem()
        {
            PossibleTargetsListBox.SelectedItem = FlickrTargetOption;
        }

        public ISettingsPanel FlickrPanel
        {
            get
            {
                if (m_flickrPanel == null)
                {
                    m_flickrPanel = new FlickrCredentialsUI();
                    SettingsContainer.Children.Add(m_flickrPanel as UIElement);
                }
                return m_flickrPanel;
            }
        }

        public void SelectOfficeListBoxItem()
        {
            PossibleTargetsListBox.SelectedItem = OfficeTargetOption;
        }

        public ISettingsPanel OfficePanel
        {
            get
            {
                if (m_officePanel == null)
                {
                    m_officePanel = new OfficeCredentialsUI();
                    SettingsContainer.Children.Add(m_officePanel as UIElement);
                }
                return m_officePanel;
            }
        }

        System.Nullable<bool> IEditTargetButtonDlg.ShowDialog()
        {
            return ShowDialog();
        }

        /// <summary>
        /// The two explicit DialogResult members divide access: IEditTargetButtonDlg callers can
        /// only read the result, and the IEtbd_UI side can only write it.
        /// </summary>
        System.Nullable<bool> IEditTargetButtonDlg.DialogResult
        {
            get
            {
                return base.DialogResult;
            }
        }

        // For IEtbd_UI
        System.Nullable<bool> IEtbd_UI.DialogResult
        {
            set
            {
                // On a window shown with ShowDialog, assigning this closes the dialog and sets
                // ShowDialog's return value. WPF throws if the window was not shown modally.
                base.DialogResult = value;
            }
        }

        #endregion

    }
}
