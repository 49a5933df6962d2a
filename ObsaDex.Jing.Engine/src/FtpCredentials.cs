/*
 * Holds one FTP destination's settings and stores them as attributes of a single XML element.
 * Every property setter raises the base class's _needsPersisting flag, while LoadSettings writes
 * the fields directly and so leaves that flag alone. SaveSettings and LoadSettings use the same
 * attribute names, and the password passes through WriteSecret and ReadSecret and is saved only
 * when RememberPassword is on. Equals compares all nine fields, GetHashCode combines a subset of
 * them, and IsSameUploadDestination looks only at the server and the port, so two credentials can
 * share a destination while differing in folder or login.
 */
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
		/// <summary>
		/// The format version, reported to the base class through CurrentVersion.
		/// </summary>
		protected static uint _currentVersion = 1;

		#region Derived class implementations

		protected override uint CurrentVersion
		{
			get 
			{
				return _currentVersion;
			}
		}

		#region Credentials stuff
		
		private string _serverToConnectTo = string.Empty;

		public string ServerToConnectTo
		{
		  get 
			{
				return _serverToConnectTo;
			}
			set
			{
				_serverToConnectTo = value;
				_needsPersisting = true;
			}
		}

		
		/// <summary>
		/// 21 is the standard FTP control port.
		/// </summary>
		private uint _portToConnectTo = 21;

		public uint PortToConnectTo
		{
		  get 
			{
				return _portToConnectTo;
			}
			set
			{
				_portToConnectTo = value;
				_needsPersisting = true;
			}
		}

		private string _ftpDirectory = string.Empty;

		public string FtpDirectory
		{
		  get 
			{
				return _ftpDirectory;
			}
			set
			{
				_ftpDirectory = value;
				_needsPersisting = true;
			}
		}

		private bool _rememberPassword;

		public bool RememberPassword
		{
		  get 
			{
				return _rememberPassword;
			}
			set
			{
				_rememberPassword = value;
				_needsPersisting = true;
			}
		}

		private bool _useCustomReturnText;

		public bool UseCustomReturnText
		{
		  get 
			{
				return _useCustomReturnText;
			}
			set
			{
				_useCustomReturnText = value;
				_needsPersisting = true;
			}
		}

		private string _imageCustomTextToReturn = string.Empty;

		public string ImageCustomTextToReturn
		{
		  get 
			{
				return _imageCustomTextToReturn;
			}
			set
			{
				_imageCustomTextToReturn = value;
				_needsPersisting = true;
			}
		}

		private string _videoCustomTextToReturn = string.Empty;

		public string VideoCustomTextToReturn
		{
		  get 
			{
				return _videoCustomTextToReturn;
			}
			set
			{
				_videoCustomTextToReturn = value;
				_needsPersisting = true;
			}
		}

		private string _loginToAttempt = string.Empty;

		public string LoginToAttempt
		{
			get { return _loginToAttempt; }
			set
			{
				_loginToAttempt = value;
				_needsPersisting = true;
			}
		}

		private string _passwordToAttempt = string.Empty;

		public string PasswordToAttempt
		{
			get { return _passwordToAttempt; }
			set
			{
				_passwordToAttempt = value;
				_needsPersisting = true;
			}
		}
		#endregion

		#region Clone implementation
		public override IShareCredentials Clone()
		{
			// A shallow copy: every field here is a string, uint or bool, so later changes to the
			// copy's settings leave the original untouched.
			return (IShareCredentials)MemberwiseClone();
		}
		#endregion Clone implementation

		#region SaveSettings implementation
		/// <summary>
		/// The password is kept (encrypted) only when RememberPassword is set.
		/// </summary>
		public override void SaveSettings(XmlWriter writer)
		{
			WriteStartElement(writer);
			writer.WriteAttributeString("ServerToConnectTo", _serverToConnectTo);
			writer.WriteAttributeString("PortToConnectTo", XmlConvert.ToString(_portToConnectTo));
			writer.WriteAttributeString("FtpDirectory", _ftpDirectory);
			writer.WriteAttributeString("RememberPassword", XmlConvert.ToString(_rememberPassword));
			writer.WriteAttributeString("UseCustomReturnText", XmlConvert.ToString(_useCustomReturnText));
			writer.WriteAttributeString("ImageCustomTextToReturn", _imageCustomTextToReturn);
			writer.WriteAttributeString("VideoCustomTextToReturn", _videoCustomTextToReturn);
			writer.WriteAttributeString("LoginToAttempt", _loginToAttempt);
			// Without RememberPassword no Password attribute is written, so the password is not
			// kept across a save and reload.
			if (_rememberPassword)
			{
				WriteSecret(writer, "Password", _passwordToAttempt);
			}
			writer.WriteEndElement();
		}
		#endregion SaveSettings implementation

		#region LoadSettings implementation
		public override void LoadSettings(XPathNavigator ftpSettings)
		{
			CheckVersionAndForNull(ftpSettings);
			_serverToConnectTo = ReadString(ftpSettings, "ServerToConnectTo", _serverToConnectTo);
			// The port goes through text, with the current value as the fallback passed to
			// ReadString: with the default of 21 and no attribute it reads "21" and parses back to
			// 21, while text that is not an unsigned number throws from XmlConvert.
			_portToConnectTo = XmlConvert.ToUInt32(ReadString(ftpSettings, "PortToConnectTo", XmlConvert.ToString(_portToConnectTo)));
			_ftpDirectory = ReadString(ftpSettings, "FtpDirectory", _ftpDirectory);
			_rememberPassword = ReadBool(ftpSettings, "RememberPassword", _rememberPassword);
			_useCustomReturnText = ReadBool(ftpSettings, "UseCustomReturnText", _useCustomReturnText);
			_imageCustomTextToReturn = ReadString(ftpSettings, "ImageCustomTextToReturn", _imageCustomTextToReturn);
			_videoCustomTextToReturn = ReadString(ftpSettings, "VideoCustomTextToReturn", _videoCustomTextToReturn);
			_loginToAttempt = ReadString(ftpSettings, "LoginToAttempt", _loginToAttempt);
			// Unlike the other fields it has no fallback argument, so ReadSecret alone decides the
			// value when no Password was saved.
			_passwordToAttempt = ReadSecret(ftpSettings, "Password");
		}
		#endregion LoadSettings implementation

		#region IsSameUploadDestination implementation

		/// <summary>
		/// The same server and port, whatever the folder.
		/// </summary>
		public override bool IsSameUploadDestination(IShareCredentials creds)
		{
			FtpCredentials other = creds as FtpCredentials;
			// Server names match ignoring case and the ports must be equal; the folder and login
			// are ignored, so SERVER on port 21 and server on port 21 count as one destination
			// even with different folders.
			return other != null
				&& string.Equals(other._serverToConnectTo, _serverToConnectTo, StringComparison.OrdinalIgnoreCase)
				&& other._portToConnectTo == _portToConnectTo;
		}

		#endregion IsSameUploadDestination implementation

		#region GetUsageDataShareType implementation

		public override string GetUsageDataShareType()
		{
			// A custom return text is reported as Url, no custom text as None.
			return (_useCustomReturnText ? ShareReturnType.Url : ShareReturnType.None).ToString();
		}
		#endregion GetUsageDataShareType implementation

		#region Object overrides (Equals, GetHashCode, (operator ==))
		public override bool Equals(object obj)
		{
			FtpCredentials other = obj as FtpCredentials;
			// Ordinal, case-sensitive comparison of every field, the password included, unlike
			// IsSameUploadDestination.
			return other != null
				&& other._serverToConnectTo == _serverToConnectTo
				&& other._portToConnectTo == _portToConnectTo
				&& other._ftpDirectory == _ftpDirectory
				&& other._rememberPassword == _rememberPassword
				&& other._useCustomReturnText == _useCustomReturnText
				&& other._imageCustomTextToReturn == _imageCustomTextToReturn
				&& other._videoCustomTextToReturn == _videoCustomTextToReturn
				&& other._loginToAttempt == _loginToAttempt
				&& other._passwordToAttempt == _passwordToAttempt;
		}

		public override int GetHashCode()
		{
			// Hashes four of the fields that Equals compares, so objects that are equal by Equals
			// always hash alike.
			return HashCode.Combine(_serverToConnectTo, _portToConnectTo, _ftpDirectory, _loginToAttempt);
		}

		#endregion Object overrides (Equals, GetHashCode, (operator ==))

		#endregion Derived class implementations
	}
}
