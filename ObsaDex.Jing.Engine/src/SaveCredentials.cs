/*
 * Credentials for the save-to-folder target, built on ShareCredentialsBase: the folder, whether to
 * ask for a file name on each save, and the custom text a save returns for images and videos. A
 * static constructor sets the shared _currentVersion once before first use.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Saves settings to disk
	/// </summary>
	public class SaveCredentials : ShareCredentialsBase
	{
		static SaveCredentials()
		{
			_currentVersion = 1;	// 1.6 version
		}

		/// <summary>
		/// Hard coded to the lastest version. This value gets persisted on each share and
		/// should not have anything to do with the files product version.
		/// </summary>
		protected static uint _currentVersion;
		protected override uint CurrentVersion { get { return _currentVersion; } }


		private bool _alwaysPromptOnSave = true;
		public bool AlwaysPromptOnSave { get { return _alwaysPromptOnSave; } set { _alwaysPromptOnSave = value; _needsPersisting = true; } }

		private bool _useCustomReturnText;
		public bool UseCustomReturnText { get { return _useCustomReturnText; } set { _useCustomReturnText = value; _needsPersisting = true; } }

		private string _saveDirectory = string.Empty;
		public string SaveDirectory { get { return _saveDirectory; } set { _saveDirectory = value; _needsPersisting = true; } }

		private string _imageCustomTextToReturn = string.Empty;
		public string ImageCustomTextToReturn { get { return _imageCustomTextToReturn; } set { _imageCustomTextToReturn = value; _needsPersisting = true; } }

		private string _videoCustomTextToReturn = string.Empty;
		public string VideoCustomTextToReturn { get { return _videoCustomTextToReturn; } set { _videoCustomTextToReturn = value; _needsPersisting = true; } }

		public SaveCredentials()
		{
		}

		public override IShareCredentials Clone()
		{
			return (IShareCredentials)MemberwiseClone();
		}


		/// <summary>
		/// Intitialize set of Credentials with XmlReader.
		/// </summary>
		/// <param name="saveSettings">Navigator over the save settings stored on disk</param>
		public override void LoadSettings( XPathNavigator saveSettings )
		{
			CheckVersionAndForNull( saveSettings );
			_alwaysPromptOnSave = ReadBool( saveSettings, "AlwaysPromptOnSave", _alwaysPromptOnSave );
			_useCustomReturnText = ReadBool( saveSettings, "UseCustomReturnText", _useCustomReturnText );
			_saveDirectory = ReadString( saveSettings, "SaveDirectory", _saveDirectory );
			_imageCustomTextToReturn = ReadString( saveSettings, "ImageCustomTextToReturn", _imageCustomTextToReturn );
			_videoCustomTextToReturn = ReadString( saveSettings, "VideoCustomTextToReturn", _videoCustomTextToReturn );
		}

		/// <summary>
		/// Save settings to XMLWriter
		/// </summary>
		/// <param name="writer">Where to save the settings</param>
		public override void SaveSettings( XmlWriter writer )
		{
			WriteStartElement( writer );
			writer.WriteAttributeString( "AlwaysPromptOnSave", XmlConvert.ToString( _alwaysPromptOnSave ) );
			writer.WriteAttributeString( "UseCustomReturnText", XmlConvert.ToString( _useCustomReturnText ) );
			writer.WriteAttributeString( "SaveDirectory", _saveDirectory );
			writer.WriteAttributeString( "ImageCustomTextToReturn", _imageCustomTextToReturn );
			writer.WriteAttributeString( "VideoCustomTextToReturn", _videoCustomTextToReturn );
			writer.WriteEndElement();
		}

		/// <summary>
		/// Every folder on this computer counts as the same destination.
		/// </summary>
		public override bool IsSameUploadDestination( IShareCredentials creds )
		{
			return creds is SaveCredentials;
		}

		public override string GetUsageDataShareType()
		{
			return (_useCustomReturnText ? ShareReturnType.Url : ShareReturnType.None).ToString();
		}


		public override bool Equals(object obj)
		{
			SaveCredentials other = obj as SaveCredentials;
			return other != null
				&& other._alwaysPromptOnSave == _alwaysPromptOnSave
				&& other._useCustomReturnText == _useCustomReturnText
				&& other._saveDirectory == _saveDirectory
				&& other._imageCustomTextToReturn == _imageCustomTextToReturn
				&& other._videoCustomTextToReturn == _videoCustomTextToReturn;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine( _alwaysPromptOnSave, _useCustomReturnText, _saveDirectory );
		}
	}
}
