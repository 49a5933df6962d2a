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
    public class GoProCredentialsUI : System.Windows.Controls.UserControl, ObsaDex.Jing.Engine.ISettingsPanel, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.StackPanel _goProContainer;
        
        internal PopupExpander _goProExpander;
        
        private bool _contentLoaded;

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
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Jing;component/buttonsetup/edittargetbutton/credentialsuis/goprocredentialsui.xa" +
                    "ml", System.UriKind.Relative);
            
            #line 1 "..\..\..\ButtonSetup\EditTargetButton\CredentialsUIs\GoProCredentialsUI.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            // Binds the named instance method of this control to the given delegate type;
            // Delegate.CreateDelegate throws if no method with a matching signature exists.
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            // Only the container and the expander are stored here; this method attaches no
            // handlers.
            switch (connectionId)
            {
            case 1:
            this._goProContainer = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 2:
            
            #line 18 "..\..\..\ButtonSetup\EditTargetButton\CredentialsUIs\GoProCredentialsUI.xaml"
            this._goProExpander = ((ObsaDex.Jing.UI.PopupExpander)(target));
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
