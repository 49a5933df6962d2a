/*
 * Credentials for the media-hosting target, built on ShareCredentialsBase. A master email and auth
 * code live in static StringBuilders created by the static constructor, so every instance sees the
 * same pair; CommunicationManager keeps them in its settings element (SaveMasterCredentials /
 * LoadMasterCredentials). Each instance has its own email, password, auth code, return type, group
 * name and comment flags; the password is never saved, the auth code is saved encrypted.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public class ScreencastCredentials : ShareCredentialsBase
	{
		static ScreencastCredentials()
		{
			_masterEmail = new StringBuilder();
			_masterAuthCode = new StringBuilder();
			_currentVersion = 1;
		}

		#region User management

		static private StringBuilder _masterEmail;
		static public string MasterEmail { get { return _masterEmail.ToString(); } set { ClearAndSetStringBuilder( ref _masterEmail, value ); } }

		static private StringBuilder _masterAuthCode;
		static public string MasterAuthCode { get { return _masterAuthCode.ToString(); } set { ClearAndSetStringBuilder( ref _masterAuthCode, value ); } }

		/// <summary>
		/// Clears the builder in place, so the old value does not linger in another copy.
		/// </summary>
		static private void ClearAndSetStringBuilder( ref StringBuilder stringBuilder, string value )
		{
			stringBuilder.Clear();
			stringBuilder.Append( value );
		}

		/// <summary>
		/// Writes the master account as a ScreencastMaster element, the auth code encrypted.
		/// </summary>
		internal static void SaveMasterCredentials( XmlWriter writer )
		{
			writer.WriteStartElement( "ScreencastMaster" );
			writer.WriteAttributeString( "Email", MasterEmail );
			WriteSecret( writer, "AuthCode", MasterAuthCode );
			writer.WriteEndElement();
		}

		internal static void LoadMasterCredentials( XPathNavigator masterNav )
		{
			MasterEmail = ReadString( masterNav, "Email", string.Empty );
			MasterAuthCode = ReadSecret( masterNav, "AuthCode" );
		}

		#endregion

		/// <summary>
		/// Hard coded to the lastest version. This value gets persisted on each share and
		/// should not have anything to do with the files product version.
		/// </summary>
		protected static uint _currentVersion;
		protected override uint CurrentVersion { get { return _currentVersion; } }

		/// <summary>
		/// The email and auth code are held in StringBuilders while the password is a string, so
		/// only the first two can be cleared in place.
		/// </summary>
		private StringBuilder _emailToAttempt = new StringBuilder();

		public string EmailToAttempt { get { return _emailToAttempt.ToString(); } set { ClearAndSetStringBuilder( ref _emailToAttempt, value ); _needsPersisting = true; } }


		private string _passwordToAttempt = string.Empty;
		public string PasswordToAttempt { get { return _passwordToAttempt; } set { _passwordToAttempt = value; } }


		private StringBuilder _authCode = new StringBuilder();
		public string AuthCode { get { return _authCode.ToString(); } set { ClearAndSetStringBuilder( ref _authCode, value ); _needsPersisting = true; } }


		private ShareReturnType _shareReturnType = ShareReturnType.Url;
		public ShareReturnType ShareReturnType { get { return _shareReturnType; } set { _shareReturnType = value; _needsPersisting = true; } }

		private string _mediaGroupName = "Jing";
		public string MediaGroupName { get { return _mediaGroupName; } set { _mediaGroupName = value; _needsPersisting = true; } }

		private string _jingGroupTemplateName = "Jing";
		public string JingGroupTemplateName { get { return _jingGroupTemplateName; } }


		private bool _isCommentEnabled;
		public bool IsCommentEnabled { get { return _isCommentEnabled; } set { _isCommentEnabled = value; _needsPersisting = true; } }


		private bool _isCommentEmailNotificationEnabled;
		public bool IsCommentEmailNotificationEnabled { get { return _isCommentEmailNotificationEnabled; } set { _isCommentEmailNotificationEnabled = value; _needsPersisting = true; } }


		public ScreencastCredentials()
		{
		}

		public void SynchWithMasterCredentials()
		{
			EmailToAttempt = MasterEmail;
			AuthCode = MasterAuthCode;
		}

		#region Object stuff

		public override bool Equals(object obj)
		{
			ScreencastCredentials other = obj as ScreencastCredentials;
			return other != null
				&& other.EmailToAttempt == EmailToAttempt
				&& other.AuthCode == AuthCode
				&& other._passwordToAttempt == _passwordToAttempt
				&& other._shareReturnType == _shareReturnType
				&& other._mediaGroupName == _mediaGroupName
				&& other._isCommentEnabled == _isCommentEnabled
				&& other._isCommentEmailNotificationEnabled == _isCommentEmailNotificationEnabled;
		}

		/// <summary>
		/// Objects must override GetHashCode if the implement Equals to guarantee that objects
		/// consider equal constitute the same item in a collection.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return HashCode.Combine( EmailToAttempt, _shareReturnType, _mediaGroupName );
		}

		#endregion

		public override IShareCredentials Clone()
		{
			ScreencastCredentials clone = (ScreencastCredentials)MemberwiseClone();
			clone._emailToAttempt = new StringBuilder( EmailToAttempt );
			clone._authCode = new StringBuilder( AuthCode );
			return clone;
		}

		/// <summary>
		/// Intitialize set of Credentials with XmlReader.
		/// </summary>
		/// <param name="screencastSettings">Navigator over the settings saved to disk</param>
		public override void LoadSettings(XPathNavigator screencastSettings)
		{
			CheckVersionAndForNull( screencastSettings );
			ClearAndSetStringBuilder( ref _emailToAttempt, ReadString( screencastSettings, "EmailToAttempt", string.Empty ) );
			ClearAndSetStringBuilder( ref _authCode, ReadSecret( screencastSettings, "AuthCode" ) );
			_shareReturnType = ReadShareReturnType( screencastSettings, _shareReturnType );
			_mediaGroupName = ReadString( screencastSettings, "MediaGroupName", _mediaGroupName );
			_isCommentEnabled = ReadBool( screencastSettings, "IsCommentEnabled", _isCommentEnabled );
			_isCommentEmailNotificationEnabled = ReadBool( screencastSettings, "IsCommentEmailNotificationEnabled", _isCommentEmailNotificationEnabled );
		}

		/// <summary>
		/// Save settings to XMLWriter
		/// </summary>
		/// <param name="writer">Where to save the settings</param>
		public override void SaveSettings(XmlWriter writer)
		{
			WriteStartElement( writer );
			writer.WriteAttributeString( "EmailToAttempt", EmailToAttempt );
			WriteSecret( writer, "AuthCode", AuthCode );
			writer.WriteAttributeString( "ShareReturnType", _shareReturnType.ToString() );
			writer.WriteAttributeString( "MediaGroupName", _mediaGroupName );
			writer.WriteAttributeString( "IsCommentEnabled", XmlConvert.ToString( _isCommentEnabled ) );
			writer.WriteAttributeString( "IsCommentEmailNotificationEnabled", XmlConvert.ToString( _isCommentEmailNotificationEnabled ) );
			writer.WriteEndElement();
		}

		/// <summary>
		/// The same account, whatever the folder.
		/// </summary>
		public override bool IsSameUploadDestination( IShareCredentials creds )
		{
			ScreencastCredentials other = creds as ScreencastCredentials;
			return other != null && string.Equals( other.EmailToAttempt, EmailToAttempt, StringComparison.OrdinalIgnoreCase );
		}

		public override string GetUsageDataShareType()
		{
			return _shareReturnType.ToString();
		}
	}
}
