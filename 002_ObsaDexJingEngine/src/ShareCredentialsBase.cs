/*
 * Abstract base for per-target credentials, whose subclasses supply clone, XML save and load,
 * destination comparison, usage name and version. NeedsPersisting always reads true, and
 * CheckVersionAndForNull has an empty body.
 */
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

		protected ShareCredentialsBase()
		{
		}

		protected bool _needsPersisting;
		public bool NeedsPersisting { get { return true; } }


		protected void CheckVersionAndForNull(XPathNavigator xNav)
		{}
	}
}
