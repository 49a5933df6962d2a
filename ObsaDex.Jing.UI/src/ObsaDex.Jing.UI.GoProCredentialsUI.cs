/*
 * Upgrade prompt that occupies a settings panel slot for the video destination and reports that
 * destination's default button name and icon key. Creating a target only plays a grow animation
 * over the children of its container and returns null. Its handlers open the purchase page, show
 * an instructions dialog for users who already upgraded, or close the popup expander when the user
 * declines.
 */
#pragma warning disable 1591

namespace ObsaDex.Jing.UI {
    
    
    /// <summary>
    /// GoProCredentialsUI
    /// </summary>
    public partial class GoProCredentialsUI : System.Windows.Controls.UserControl, ObsaDex.Jing.Engine.ISettingsPanel, System.Windows.Markup.IComponentConnector {

        public GoProCredentialsUI()
        {
            InitializeComponent();
        }

        public string DefaultTargetButtonName
        {
            get
            {
                // The name comes from YouTubeTarget, although no target of that type is created
                // here.
                return Engine.YouTubeTarget.DefaultButtonName;
            }
        }

        public string DefaultTargetButtonIconKey
        {
            get
            {
                return "YouTubeIcon";
            }
        }

        /// <summary>
        /// Nothing to load; credentials passed in are ignored.
        /// </summary>
        public void InitCredentialFields( Engine.IShareCredentials creds )
        {}

        public void Show()
        {
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void Hide()
        {
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Returns the container's live children collection, not a copy.
        /// </summary>
        protected System.Windows.Controls.UIElementCollection GoProContainterList
        {
            get
            {
                return _goProContainer.Children;
            }
        }

        public Engine.IShareTarget CreateShareTargetFromCredentialsUI()
        {
            // Each call restarts the sequential grow animation over the container's children with
            // the shown durations and the 0.15 value.
            Utilities.AnimateCollection.SequentiallyGrow( GoProContainterList,
                                      System.TimeSpan.FromSeconds( 0.25 ),
                                      System.TimeSpan.FromSeconds( 0.35 ),
                                      0.15 );
            // Always null, so this panel never yields a share target.
            return null;
        }

        private void OnUserWantsToGoPro( object sender, System.EventArgs e )
        {
            // Opens the purchase page for the account given by ScreencastCredentials.MasterEmail.
            UtilityMethods.OpenPurchasePageFor( Engine.ScreencastCredentials.MasterEmail );
        }

        private void OnUserAlreadyWentPro( object sender, System.EventArgs e )
        {
            GoProInstructionsDialog dialog = new GoProInstructionsDialog();
            dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // Modal: the handler waits until the centred instructions dialog is closed, and its
            // result is not used.
            dialog.ShowDialog();
        }

        private void OnUserDeclinedToGoPro( object sender, System.EventArgs e )
        {
            // Declining only collapses the expander; nothing is stored.
            _goProExpander.IsExpanded = false;
        }
    }
}

#pragma warning restore 1591
