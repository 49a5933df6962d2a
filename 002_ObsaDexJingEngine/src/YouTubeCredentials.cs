/*
 * Credentials for the YouTube target: the account login and password and what a share returns.
 */
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public class YouTubeCredentials : ShareCredentialsBase
	{
		protected static uint _currentVersion = 1;
		private string _loginToAttempt;
		private string _passwordToAttempt;
		private ShareReturnType _shareReturnType = ShareReturnType.Url;

		protected override uint CurrentVersion
		{
			get { return _currentVersion; }
		}

		public string LoginToAttempt
		{
			get { return _loginToAttempt; }
			set { _loginToAttempt = value; }
		}

		public string PasswordToAttempt
		{
			get { return _passwordToAttempt; }
			set { _passwordToAttempt = value; }
		}

		public ShareReturnType ShareReturnType
		{
			get { return _shareReturnType; }
			set { _shareReturnType = value; }
		}

		public override IShareCredentials Clone()
		{
			return (IShareCredentials)MemberwiseClone();
		}

		public override void SaveSettings(XmlWriter writer)
		{
		}

		public override void LoadSettings(XPathNavigator navigator)
		{
		}

		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			YouTubeCredentials other = creds as YouTubeCredentials;
			return other != null && other._loginToAttempt == _loginToAttempt;
		}

		public override string GetUsageDataShareType()
		{
			return _shareReturnType.ToString();
		}
	}
}
