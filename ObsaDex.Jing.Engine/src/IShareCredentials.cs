/*
 * Holds login and destination settings for a share target, saved through an XmlWriter and loaded
 * through an XPathNavigator. Clone returns an IShareCredentials copy. IsSameUploadDestination
 * compares two credential objects as a bool.
 */
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine {
	public interface IShareCredentials {
		/// <summary>
		/// Callers check this to decide whether SaveSettings is needed.
		/// </summary>
		bool NeedsPersisting { get; }
		void SaveSettings(XmlWriter writer);

		/// <summary>
		/// Must be stateless except for the following:
		/// This method does not poke around in the credential objects (except the caller will has a type).
		/// This method does not launch GUIs or popups, do not poke around in network object on disk:
		/// this must create the object only!
		///
		/// Preconditions:
		/// data in the other creds differentiates the objects so that caller can know which type to create
		///
		/// Postconditions:
		/// poke around in the cred for if it is not disabled
		/// populate members in the instance of the creds if it's not disabled.
		/// </summary>
		void LoadSettings(XPathNavigator navigator);
		IShareCredentials Clone();

		/// <summary>
		/// This is for compairing settings that were persisted to target ShareCred objects.
		/// </summary>
		/// <returns>
		/// This returns true if the settings have identical domains and
		/// target video locations, even if folders are different (like different Save As folders)
		/// </returns>
		bool IsSameUploadDestination(IShareCredentials creds);
		/// <summary>
		/// Gives the share-type label used for usage data.
		/// </summary>
		string GetUsageDataShareType();
	}
}
