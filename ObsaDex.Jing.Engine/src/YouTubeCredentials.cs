/*
 * Credentials for the YouTube target: the account login and password (saved encrypted) and what a
 * share returns.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public class YouTubeCredentials : ShareCredentialsBase
	{
		/// <summary>
		/// The base class reads this value through CurrentVersion.
		/// </summary>
		protected static uint _currentVersion = 1;
		private string _loginToAttempt = string.Empty;
		private string _passwordToAttempt = string.Empty;
		private ShareReturnType _shareReturnType = ShareReturnType.Url;

		protected override uint CurrentVersion
		{
			get { return _currentVersion; }
		}

		public string LoginToAttempt
		{
			get { return _loginToAttempt; }
			// Each setter marks the credentials for saving, even when the new value equals the old
			// one.
			set { _loginToAttempt = value; _needsPersisting = true; }
		}

		public string PasswordToAttempt
		{
			get { return _passwordToAttempt; }
			set { _passwordToAttempt = value; _needsPersisting = true; }
		}

		public ShareReturnType ShareReturnType
		{
			get { return _shareReturnType; }
			set { _shareReturnType = value; _needsPersisting = true; }
		}

		public override IShareCredentials Clone()
		{
			// MemberwiseClone copies the fields shallowly; here they are strings and an enum, so
			// the copy's values can be changed without touching the original.
			return (IShareCredentials)MemberwiseClone();
		}

		public override void SaveSettings(XmlWriter writer)
		{
			WriteStartElement(writer);
			writer.WriteAttributeString("LoginToAttempt", _loginToAttempt);
			// The password is written with WriteSecret under the name "Password", the same name
			// that LoadSettings passes to ReadSecret.
			WriteSecret(writer, "Password", _passwordToAttempt);
			writer.WriteAttributeString("ShareReturnType", _shareReturnType.ToString());
			writer.WriteEndElement();
		}

		public override void LoadSettings(XPathNavigator navigator)
		{
			CheckVersionAndForNull(navigator);
			// A missing login keeps the current value, while the password takes whatever
			// ReadSecret returns, with no fallback.
			_loginToAttempt = ReadString(navigator, "LoginToAttempt", _loginToAttempt);
			_passwordToAttempt = ReadSecret(navigator, "Password");
			_shareReturnType = ReadShareReturnType(navigator, _shareReturnType);
		}

		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			YouTubeCredentials other = creds as YouTubeCredentials;
			// Only the login is compared, so the same account with a different password or return
			// type counts as the same destination.
			return other != null && other._loginToAttempt == _loginToAttempt;
		}

		public override string GetUsageDataShareType()
		{
			return _shareReturnType.ToString();
		}

		public override bool Equals(object obj)
		{
			YouTubeCredentials other = obj as YouTubeCredentials;
			// Unlike IsSameUploadDestination, equality also requires the same password and return
			// type.
			return other != null && other._loginToAttempt == _loginToAttempt
				&& other._passwordToAttempt == _passwordToAttempt && other._shareReturnType == _shareReturnType;
		}

		public override int GetHashCode()
		{
			// The password is left out of the hash; this still holds because equal objects always
			// share the login and the return type.
			return HashCode.Combine(_loginToAttempt, _shareReturnType);
		}
	}
}
