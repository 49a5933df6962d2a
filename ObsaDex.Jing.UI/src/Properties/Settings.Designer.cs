namespace ObsaDex.Jing.UI.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://update.vendor.example/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UpdaterServiceUrl {
            get {
                return ((string)(this["UpdaterServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.screencast.com/tos.aspx")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ScreencastTOS {
            get {
                return ((string)(this["ScreencastTOS"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.screencast.com/api/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServiceUrl {
            get {
                return ((string)(this["ServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.screencast.com/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string WebsiteUrl {
            get {
                return ((string)(this["WebsiteUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_UPDATER_APPLICATION_GUID")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UpdaterApplicationGuid {
            get {
                return ((string)(this["UpdaterApplicationGuid"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.vendor.example/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PurchasePageUrl {
            get {
                return ((string)(this["PurchasePageUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://store.vendor.example/purchases/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PurchaseRecordStoreUrl {
            get {
                return ((string)(this["PurchaseRecordStoreUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.flickr.com/services/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FlickrServiceUrl {
            get {
                return ((string)(this["FlickrServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://gdata.youtube.com/")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string YouTubeServiceUrl {
            get {
                return ((string)(this["YouTubeServiceUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://usage.example/jing/shareData.asp")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UsageStatsUrl {
            get {
                return ((string)(this["UsageStatsUrl"]));
            }
        }
    }
}
