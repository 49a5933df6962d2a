/*
 * Abstract base for per-target credentials, whose subclasses supply clone, XML save and load,
 * destination comparison, usage name and version. Each subclass writes one element named after
 * its class with a Version attribute; passwords and tokens are written encrypted (StringCryptor,
 * Base64). NeedsPersisting tells whether the values changed since they were loaded or saved.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public abstract class ShareCredentialsBase : IShareCredentials
	{
		public abstract IShareCredentials Clone();
		public abstract void SaveSettings(XmlWriter writer);
		public abstract void LoadSettings(XPathNavigator navigator);
		public abstract bool IsSameUploadDestination(IShareCredentials creds);
		public abstract string GetUsageDataShareType();

		protected abstract uint CurrentVersion { get; }

		private static readonly StringCryptor _cryptor = new StringCryptor();

		protected ShareCredentialsBase()
		{
			_needsPersisting = true;
		}

		protected bool _needsPersisting;
		public bool NeedsPersisting { get { return _needsPersisting; } }

		/// <summary>
		/// Called first by every LoadSettings: a missing element is corrupt settings, a Version above
		/// CurrentVersion was written by a newer program.
		/// </summary>
		protected void CheckVersionAndForNull(XPathNavigator xNav)
		{
			if (xNav == null)
			{
				throw new SettingsCorruptException(GetType().Name + " settings are missing.");
			}
			string version = xNav.GetAttribute("Version", string.Empty);
			if (version.Length > 0 && XmlConvert.ToUInt32(version) > CurrentVersion)
			{
				throw new FutureVersionException(GetType().Name + " settings were saved by a newer version.");
			}
			_needsPersisting = false;
		}

		/// <summary>
		/// Opens the element of this class with its Version; the caller adds its values and ends it.
		/// </summary>
		protected void WriteStartElement(XmlWriter writer)
		{
			writer.WriteStartElement(GetType().Name);
			writer.WriteAttributeString("Version", CurrentVersion.ToString(CultureInfo.InvariantCulture));
			_needsPersisting = false;
		}

		protected static string ReadString(XPathNavigator nav, string name, string value)
		{
			XPathNavigator attribute = nav.SelectSingleNode("@" + name);
			return attribute == null ? value : attribute.Value;
		}

		protected static bool ReadBool(XPathNavigator nav, string name, bool value)
		{
			return XmlConvert.ToBoolean(ReadString(nav, name, XmlConvert.ToString(value)));
		}

		protected static ShareReturnType ReadShareReturnType(XPathNavigator nav, ShareReturnType value)
		{
			return (ShareReturnType)Enum.Parse(typeof(ShareReturnType), ReadString(nav, "ShareReturnType", value.ToString()));
		}

		/// <summary>
		/// Writes the secret encrypted; an empty one is left out.
		/// </summary>
		protected static void WriteSecret(XmlWriter writer, string name, string secret)
		{
			if (!string.IsNullOrEmpty(secret))
			{
				writer.WriteAttributeString(name, Convert.ToBase64String(_cryptor.Encrypt(secret)));
			}
		}

		protected static string ReadSecret(XPathNavigator nav, string name)
		{
			string text = ReadString(nav, name, string.Empty);
			if (text.Length == 0)
			{
				return string.Empty;
			}
			byte[] cipher;
			try
			{
				cipher = Convert.FromBase64String(text);
			}
			catch (FormatException ex)
			{
				throw new BadCipherException("The stored " + name + " is not a cipher.", ex);
			}
			return _cryptor.Decrypt(cipher);
		}
	}
}
