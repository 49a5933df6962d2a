/*
 * Settings panel for the copy-to-clipboard share destination. It has no fields to fill or read: it
 * reports a default button name and icon key, shows or collapses itself, and hands out a new copy
 * target on every request.
 */
#pragma warning disable 1591

namespace ObsaDex.Jing.UI {
    
    
    /// <summary>
    /// CopyCredentialsUI
    /// </summary>
    public class CopyCredentialsUI : System.Windows.Controls.UserControl, ObsaDex.Jing.Engine.ISettingsPanel, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Guards the one-time markup load done in InitializeComponent.
        /// </summary>
        private bool _contentLoaded;

        public CopyCredentialsUI()
        {
            InitializeComponent();
        }

        public string DefaultTargetButtonName
        {
            get
            {
                return Engine.CopyTarget.DefaultButtonName;
            }
        }

        public string DefaultTargetButtonIconKey
        {
            get
            {
                return "CopyIcon";
            }
        }

        /// <summary>
        /// Left empty because the panel holds no inputs; any credentials passed in, including null,
        /// are ignored.
        /// </summary>
        public void InitCredentialFields( Engine.IShareCredentials creds )
        {}

        public void Show()
        {
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void Hide()
        {
            // Collapsed, unlike Hidden, also takes the panel out of layout so it uses no space.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        public Engine.IShareTarget CreateShareTargetFromCredentialsUI()
        {
            // Nothing is validated here, so this never returns null, and each call gives a
            // distinct new target.
            return new Engine.CopyTarget();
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
            System.Uri resourceLocater = new System.Uri("/Jing;component/buttonsetup/edittargetbutton/credentialsuis/copycredentialsui.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\ButtonSetup\EditTargetButton\CredentialsUIs\CopyCredentialsUI.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
