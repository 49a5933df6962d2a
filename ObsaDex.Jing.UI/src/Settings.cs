/*
 * Holds the persisted preferences: the hot key, the usage-tracking choice, and the launcher,
 * update and video recorder sub-settings. It keeps them in one XML file in the settings folder,
 * read and written by XmlSerializer through the hand-written ReadXml and WriteXml. Much of the
 * work is passed on: the sub-settings, ToolSettings and the communication manager all read from
 * one XPath navigator and write into one writer, so each reader's element names must match its
 * writer's. Reading checks the file's version number: a newer file is not applied, and a version 1
 * file gets extra values copied over.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace ObsaDex.Jing.UI
{
    public class Settings : IXmlSerializable
    {
        public Settings()
        {
            this._launcherSettings = new LauncherSettings();
            this._updateSettings = new UpdateSettings();
			this._videoRecorderSettings = new VideoRecorderSettings();
        }

        public KeyGesture HotKeyGesture
        {
            get { return this._hotKeyGesture; }
            set { this._hotKeyGesture = value; }
        }

        public LauncherSettings LauncherSettings
        {
            get { return this._launcherSettings; }
        }

        internal UpdateSettings UpdateSettings
        {
            get { return this._updateSettings; }
        }

		internal VideoRecorderSettings VideoRecorderSettings
		{
			get {return this._videoRecorderSettings;}
		}

        public bool? AllowUsageTracking
        {
            get { return this._allowUsageTracking; }
            set { this._allowUsageTracking = value; }
        }


        /// <summary>
        /// Never throws: a missing file or any failure while reading, including a malformed value
        /// inside ReadXml, returns a settings object with constructor defaults.
        /// </summary>
        public static Settings LoadSettings()
        {
			Settings settings = new Settings ();
            try {
                if (File.Exists(Settings.SettingsFile)) {
                    using (FileStream stream = File.OpenRead(Settings.SettingsFile)) {
                        System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer(typeof(Settings));
                        settings = (Settings)reader.Deserialize(stream);
                    }
                }
            } catch (System.Exception) {

            }


            return settings;
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file; returns true only after Serialize
        /// finishes, and false on any exception.
        /// </summary>
        public bool SaveSettings()
        {
            bool saved = false;
			try
			{
				// Create dir if necessary
				Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
				using (FileStream stream = File.Open(SettingsFile, FileMode.Create))
				{
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Settings));
					serializer.Serialize(stream, this);
					saved = true;
				}
			}
			catch (AccessViolationException)
			{
				saved = false;
			}
            catch (Exception)
            {
                saved = false;
            }
            return saved;
        }


        #region IXmlSerializable Members

        /// <summary>
        /// Returns null, as IXmlSerializable implementations normally do.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Loads the whole element into an XPathDocument and queries it with "//" paths, which
        /// search at any depth. A file without SettingsFileVersion skips the block below entirely
        /// and keeps the defaults. An unparseable version reads as 0 because TryParse sets its
        /// output to 0 on failure.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
	       this._xDoc = new XPathDocument(reader);
           this._rootNavigator = _xDoc.CreateNavigator();

            int settingsFileVersion = 1;
            if (this._rootNavigator.SelectSingleNode("//SettingsFileVersion") != null)
            {
                XPathNavigator settingsFileVersionNode = this._rootNavigator.SelectSingleNode("//SettingsFileVersion");
                if (settingsFileVersionNode != null)
				    int.TryParse(settingsFileVersionNode.Value, out settingsFileVersion);
                // For example a version 4 file against current version 3 shows a warning and
                // returns, leaving every value at its default.
                if (settingsFileVersion > _currentSettingsFileVersion)
                {
                    SimpleWarningToastContent content = new SimpleWarningToastContent();
                    content.MessageText = App.GetResourceString("SettingsVersionError");
					Toaster.ShowDialog(App.GetResourceString("WarningHeader"), content);
                    return;
                }
                // A missing element leaves tracking as null, meaning no choice was recorded; text
                // that is not a boolean makes bool.Parse throw.
                if (this._rootNavigator.SelectSingleNode("//AllowUsageTracking") != null)
                    this._allowUsageTracking = bool.Parse(this._rootNavigator.SelectSingleNode("//AllowUsageTracking").Value);
                else
                    this._allowUsageTracking = null;

                // Each modifier attribute must parse as a boolean and Key must name a Key value,
                // or the parse throws. Combinations that KeyGesture rejects, such as a plain
                // letter with no modifier, fall back to a gesture with Key.None.
                XPathNavigator hotKeyNavigator = _rootNavigator.SelectSingleNode("//HotKeySettings");
                if (hotKeyNavigator != null)
                {
                    ModifierKeys mods = ModifierKeys.None;
                    mods |= bool.Parse(hotKeyNavigator.GetAttribute("Alt", string.Empty)) ? ModifierKeys.Alt : ModifierKeys.None;
                    mods |= bool.Parse(hotKeyNavigator.GetAttribute("Ctrl", string.Empty)) ? ModifierKeys.Control : ModifierKeys.None;
                    mods |= bool.Parse(hotKeyNavigator.GetAttribute("Shift", string.Empty)) ? ModifierKeys.Shift : ModifierKeys.None;
                    Key key = (Key)Enum.Parse(typeof(Key), hotKeyNavigator.GetAttribute("Key", string.Empty));
                    try
                    {
                        this._hotKeyGesture = new KeyGesture(key, mods);
                    }
                    catch (Exception)
                    {
                        this._hotKeyGesture = new KeyGesture(Key.None);
                    }
                }

                // All the readers share the root navigator and run in this order.
                this._launcherSettings.ReadXml(this._rootNavigator);
                this._updateSettings.ReadXml(this._rootNavigator);
				this._videoRecorderSettings.ReadXml(this._rootNavigator);

                ToolSettings.ReadXML(this._rootNavigator);

                Program.Instance.CommunicationManager.LoadShareSettings(this._rootNavigator);
                // In version 1 files these two values sit in their own elements; reading them
                // after the sub-settings lets them override what those readers set.
                if (settingsFileVersion == 1)
                {
                    if (this._rootNavigator.SelectSingleNode("//ShowLauncher") != null)
                        this._launcherSettings.ShowLauncher = bool.Parse(this._rootNavigator.SelectSingleNode("//ShowLauncher").Value);
					if (this._rootNavigator.SelectSingleNode("//RecordingToolbarOpacity") != null)
						this._videoRecorderSettings.RecordingToolbarOpacity = double.Parse(this._rootNavigator.SelectSingleNode("//RecordingToolbarOpacity").Value);
                }
            }
        }

        /// <summary>
        /// Always stamps the current version and writes the modifier flags as True or False
        /// attributes beside the key name, the same layout ReadXml parses.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("SettingsFileVersion", _currentSettingsFileVersion.ToString());
            if (this._allowUsageTracking.HasValue)
                writer.WriteElementString("AllowUsageTracking", this._allowUsageTracking.Value.ToString());

            writer.WriteStartElement("HotKeySettings");
            writer.WriteAttributeString("Alt", (this._hotKeyGesture.Modifiers & ModifierKeys.Alt) != 0 ? Boolean.TrueString : Boolean.FalseString);
            writer.WriteAttributeString("Ctrl", (this._hotKeyGesture.Modifiers & ModifierKeys.Control) != 0 ? Boolean.TrueString : Boolean.FalseString);
            writer.WriteAttributeString("Shift", (this._hotKeyGesture.Modifiers & ModifierKeys.Shift) != 0 ? Boolean.TrueString : Boolean.FalseString);
            writer.WriteAttributeString("Key", this._hotKeyGesture.Key.ToString());
            writer.WriteEndElement();

            this._launcherSettings.WriteXml(writer);
            this._updateSettings.WriteXml(writer);
			this._videoRecorderSettings.WriteXml(writer);

            ToolSettings.WriteXml(writer);

            Program.Instance.CommunicationManager.SaveShareSettings(writer);
        }
        #endregion

        /// <summary>
        /// Key.None is the default gesture until one is read or set.
        /// </summary>
        private System.Windows.Input.KeyGesture _hotKeyGesture = new KeyGesture(Key.None);
        private LauncherSettings _launcherSettings;
		private UpdateSettings _updateSettings;
		private VideoRecorderSettings _videoRecorderSettings;
        private bool? _allowUsageTracking = null;

        private XPathDocument _xDoc;
        protected XPathNavigator _rootNavigator;
        /// <summary>
        /// Written into every saved file; ReadXml refuses to apply files with a higher number.
        /// </summary>
        private const uint _currentSettingsFileVersion = 3;

        /// <summary>
        /// Initialized when the class is first used, which reads SettingsDirectory and so creates
        /// the settings folder if it is missing.
        /// </summary>
        public static string SettingsFile = String.Format(@"{0}\{1}", DrasazoDefines.SettingsDirectory, @"Settings.xml");
    }
}
