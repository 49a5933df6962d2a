/*
 * Supplies the application object, which loads its markup once, looks up strings in the
 * application's resources and saves the program's settings as the Windows session ends. The lookup
 * goes through Application.Current, so an application object must exist first. The save goes
 * through Program.Instance, which has to be available when the session ends.
 */
#pragma warning disable 1591

namespace ObsaDex.Jing.UI {
    
    
    /// <summary>
    /// App
    /// </summary>
    public class App : System.Windows.Application, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Set by InitializeComponent and by Connect; once it is true, later InitializeComponent
        /// calls return at once, so the markup is loaded only once.
        /// </summary>
        private bool _contentLoaded;

        public App() {
            InitializeComponent();
        }


        public static string GetResourceString(string keyValue)
        {
            // A missing key and a resource that is not a string both come back as null through the
            // as-cast.
            string foundString = System.Windows.Application.Current.TryFindResource( keyValue ) as string;
            if ( foundString == null )
            {
                foundString = string.Empty;
            }
            // Never null: the caller gets either the resource text or an empty string.
            return foundString;
        }

        // We need to save settings when Windows logs off or shuts down.
        protected override void OnSessionEnding( System.Windows.SessionEndingCancelEventArgs e )
        {
            // Settings are saved before the base call raises SessionEnding, so they are written
            // even if a handler of that event cancels the ending.
            Program.Instance.SaveSettings();
            base.OnSessionEnding( e );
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
            System.Uri resourceLocater = new System.Uri("/Jing;component/app.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\App.xaml"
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
            // The markup has no named elements, so the only work here is marking the content as
            // loaded.
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
