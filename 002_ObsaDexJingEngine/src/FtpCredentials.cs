using System;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Stores the credentials that the user needs to connect to an FTP server.
	/// </summary>
	public class FtpCredentials : ShareCredentialsBase
	{
		protected static uint _currentVersion = 1;

		#region Derived class implementations

		protected override uint CurrentVersion
		{
			get 
			{
				return 0;
			}
		}

		#region Credentials stuff
		
		private string _serverToConnectTo;

		public string ServerToConnectTo
		{
		  get 
			{
				return "";
			}
			set
			{
			}
		}

		
		private uint _portToConnectTo;

		public uint PortToConnectTo
		{
		  get 
			{
				return 0;
			}
			set
			{
			}
		}

		private string _ftpDirectory;

		public string FtpDirectory
		{
		  get 
			{
				return "";
			}
			set
			{
			}
		}

		private bool _rememberPassword;

		public bool RememberPassword
		{
		  get 
			{
				return true;
			}
			set
			{
			}
		}

		private bool _useCustomReturnText;

		public bool UseCustomReturnText
		{
		  get 
			{
				return true;
			}
			set
			{
			}
		}

		private string _imageCustomTextToReturn;

		public string ImageCustomTextToReturn
		{
		  get 
			{
				return "";
			}
			set
			{
			}
		}

		private string _videoCustomTextToReturn;

		public string VideoCustomTextToReturn
		{
		  get 
			{
				return "";
			}
			set
			{
			}
		}

		private string _loginToAttempt;

		public string LoginToAttempt
		{
			get { return ""; }
			set
			{
			}
		}

		private string _passwordToAttempt;

		public string PasswordToAttempt
		{
			get { return ""; }
			set
			{
			}
		}
		#endregion

		#region Clone implementation
		public override IShareCredentials Clone()
		{
			return null;
		}
		#endregion Clone implementation

		#region SaveSettings implementation
		public override void SaveSettings(XmlWriter writer)
		{
		}
		#endregion SaveSettings implementation

		#region LoadSettings implementation
		public override void LoadSettings(XPathNavigator ftpSettings)
		{
		}
		#endregion LoadSettings implementation

		#region IsSameUploadDestination implementation

		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			return true;
		}

		#endregion IsSameUploadDestination implementation

		#region GetUsageDataShareType implementation

		public override string GetUsageDataShareType()
		{
			return "";
		}
		#endregion GetUsageDataShareType implementation

		#region Object overrides (Equals, GetHashCode, (operator ==))
		public override bool Equals(object obj)
		{
			return true;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		#endregion Object overrides (Equals, GetHashCode, (operator ==))

		#endregion Derived class implementations
	}
}
