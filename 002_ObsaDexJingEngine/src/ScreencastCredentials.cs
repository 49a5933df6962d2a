/*
 * Credentials for the media-hosting target, built on ShareCredentialsBase. A master email and auth
 * code live in static StringBuilders created by the static constructor, so every instance sees the
 * same pair. Each instance has its own email, password, auth code, return type, group name and
 * comment flags. As shown, the properties return fixed values and ignore writes,
 * SynchWithMasterCredentials and the XML hooks do nothing, and Equals is true for every object
 * with a hash of 0.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using ObsaDex.Jing.Publish;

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
		/// Empties the builder in place and writes the value into it.
		/// </summary>
		static private void ClearAndSetStringBuilder( ref StringBuilder stringBuilder, string value )
		{
			stringBuilder.Clear();
			stringBuilder.Append( value );
		}

		#endregion

		/// <summary>
		/// Hard coded to the lastest version. This value gets persisted on each share and
		/// should not have anything to do with the files product version.
		/// </summary>
		protected static uint _currentVersion;
		protected override uint CurrentVersion { get { return 0; } }

		/// <summary>
		/// The email and auth code are held in StringBuilders while the password is a string, so
		/// only the first two can be cleared in place.
		/// </summary>
		private StringBuilder _emailToAttempt;

		public string EmailToAttempt { get { return string.Empty; } set {} }


		private string _passwordToAttempt;
		public string PasswordToAttempt { get { return string.Empty; } set {} }


		private StringBuilder _authCode;
		public string AuthCode { get { return string.Empty; } set {} }


		private ShareReturnType _shareReturnType;
		/// <summary>
		/// The only getter here that returns its field. With an empty constructor and setter, it
		/// stays default(ShareReturnType).
		/// </summary>
		public ShareReturnType ShareReturnType { get { return _shareReturnType; } set {} }

		private string _mediaGroupName;
		public string MediaGroupName { get { return string.Empty; } set {} }

		private string _jingGroupTemplateName;
		public string JingGroupTemplateName { get { return string.Empty; } }


		private bool _isCommentEnabled;
		public bool IsCommentEnabled { get { return true; } set {} }


		private bool _isCommentEmailNotificationEnabled;
		public bool IsCommentEmailNotificationEnabled { get { return true; } set {} }


		public ScreencastCredentials()
		{
		}

		public void SynchWithMasterCredentials()
		{
        }

		#region Object stuff

		public override bool Equals(object obj)
		{
			return true;
		}

		/// <summary>
		/// Objects must override GetHashCode if the implement Equals to guarantee that objects
		/// consider equal constitute the same item in a collection.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return 0;
		}

		#endregion

		public override IShareCredentials Clone()
		{
			return null;
		}

		/// <summary>
		/// Intitialize set of Credentials with XmlReader.
		/// </summary>
		/// <param name="screencastSettings">Navigator over the settings saved to disk</param>
		public override void LoadSettings(XPathNavigator screencastSettings)
		{
		}

		/// <summary>
		/// Save settings to XMLWriter
		/// </summary>
		/// <param name="writer">Where to save the settings</param>
		public override void SaveSettings(XmlWriter writer)
		{
		}

		/// <summary>
		/// True for any creds, so every pair of credentials counts as one upload destination.
		/// </summary>
		public override bool IsSameUploadDestination( IShareCredentials creds )
		{
			return true;
		}

		public override string GetUsageDataShareType()
		{
			return string.Empty;
		}
	}
}
