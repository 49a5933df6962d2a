/*
 * Settings panel for the office document destination. It has no inputs: it reports a default
 * button name and icon key, shows or collapses itself, and hands out a new OfficeTarget on every
 * request.
 */
#pragma warning disable 1591

namespace ObsaDex.Jing.UI {
    
    
    /// <summary>
    /// OfficeCredentialsUI
    /// </summary>
    public class OfficeCredentialsUI : System.Windows.Controls.UserControl, ObsaDex.Jing.Engine.ISettingsPanel, System.Windows.Markup.IComponentConnector {
        
        private bool _contentLoaded;

        public OfficeCredentialsUI()
        {
            InitializeComponent();
        }

        public string DefaultTargetButtonName
        {
            get
            {
                return Engine.OfficeTarget.DefaultButtonName;
            }
        }

        public string DefaultTargetButtonIconKey
        {
            get
            {
                return "OfficeIcon";
            }
        }

        /// <summary>
        /// Left empty because the panel holds no fields; credentials passed in, including null, are
        /// ignored.
        /// </summary>
        public void InitCredentialFields( Engine.IShareCredentials creds )
        {}

        public void Show()
        {
            this.Visibility = System.Windows.Visibility.Visible;
        }

        public void Hide()
        {
            // Collapsed frees the panel's layout space, unlike Hidden.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        public Engine.IShareTarget CreateShareTargetFromCredentialsUI()
        {
            // No credentials are attached and nothing is validated, so the result is never null.
            return new Engine.OfficeTarget();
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
            System.Uri resourceLocater = new System.Uri("/Jing;component/buttonsetup/edittargetbutton/credentialsuis/officecredentialsui.xa" +
                    "ml", System.UriKind.Relative);
            
            #line 1 "..\..\..\ButtonSetup\EditTargetButton\CredentialsUIs\OfficeCredentialsUI.xaml"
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
            // There are no named elements, so connecting only marks the content as loaded.
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
