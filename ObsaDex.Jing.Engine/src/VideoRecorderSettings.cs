/*
 * Holds the video recorder's mute flag, toolbar opacity, output format and video hotkey switch and
 * stores them as attributes of a VideoRecorderSettings element. ProgramImpl calls ReadXml and
 * WriteXml as part of the main settings file.
 */
namespace ObsaDex.Jing.Engine {
	using System.Xml;
	using System.Xml.XPath;


	// member variables and accessors for what is stored in settings.xml for the VideoRecorderSettings node
	public class VideoRecorderSettings {
		#region Members
		bool _mute = false;
		private double _recordingToolbarOpacity = 0.6;
		private OutputFormat _outputFormat = OutputFormat.Swf;
		private bool _useVideoHotKeys = true;
		#endregion

		#region Properties

		public double RecordingToolbarOpacity {
			get { return this._recordingToolbarOpacity; }
			set { this._recordingToolbarOpacity = value; }
		}

		public bool Mute
		{
			get { return this._mute; }
			set { this._mute = value; }
		}

		public OutputFormat OutputFormat
		{
			get { return this._outputFormat; }
			set { this._outputFormat = value; }
		}

		public bool UseVideoHotKeys
		{
			get { return this._useVideoHotKeys; }
			set { this._useVideoHotKeys = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Changes nothing when the element is absent. Otherwise an unreadable Mute becomes false,
		/// because TryParse sets its output to false, and an unreadable opacity becomes 0.6.
		/// </summary>
		public virtual void ReadXml(XPathNavigator rootNavigator) {
			XPathNavigator settingsNode = rootNavigator.SelectSingleNode ("//VideoRecorderSettings");
			if (settingsNode != null) {

				bool parsedFlag;
				bool.TryParse(settingsNode.GetAttribute("Mute", string.Empty), out parsedFlag);
				this._mute = parsedFlag;

				double opacity;
				if (!double.TryParse(settingsNode.GetAttribute("RecordingToolbarOpacity", string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out opacity))
					opacity = 0.6;

				this._recordingToolbarOpacity = opacity;

				OutputFormat format;
				if (System.Enum.TryParse(settingsNode.GetAttribute("OutputFormat", string.Empty), out format))
					this._outputFormat = format;

				if (bool.TryParse(settingsNode.GetAttribute("UseVideoHotKeys", string.Empty), out parsedFlag))
					this._useVideoHotKeys = parsedFlag;
			}
		}

		/// <summary>
		/// The opacity is written with the invariant culture, which ReadXml reads back.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("VideoRecorderSettings");
			writer.WriteAttributeString("Mute", this._mute.ToString());
			writer.WriteAttributeString("RecordingToolbarOpacity", this._recordingToolbarOpacity.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.WriteAttributeString("OutputFormat", this._outputFormat.ToString());
			writer.WriteAttributeString("UseVideoHotKeys", this._useVideoHotKeys.ToString());
			writer.WriteEndElement();
			
		}

		#endregion
	}
}
