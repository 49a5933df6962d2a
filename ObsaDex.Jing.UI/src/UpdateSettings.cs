/*
 * Keeps the list of media IDs waiting to be reopened and stores it as Media elements with an ID
 * attribute inside UpdaterSettings/MediaToOpen. The pending-media toast reads and clears this
 * list.
 */
namespace ObsaDex.Jing.UI {
	using System.Collections.Generic;
	using System.Xml;
	using System.Xml.XPath;

	// member variables and accessors for what is stored in settings.xml for the UpdaterSettings node
	public class UpdateSettings {
		#region Members
		List<string> _mediaToOpen = new List<string>();
		#endregion

		#region Properties

		public List<string> MediaToOpen {
			get { return this._mediaToOpen; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Appends to the existing list without clearing it, so reading twice duplicates IDs. Child
		/// nodes of every type are visited, and one without an ID attribute adds an empty string.
		/// </summary>
		public virtual void ReadXml(XPathNavigator rootNavigator) {
			XPathNavigator settingsNode = rootNavigator.SelectSingleNode ("//UpdaterSettings");
			if (settingsNode != null) {
				XPathNavigator mediaToOpenNode = settingsNode.SelectSingleNode ("MediaToOpen");
				if (mediaToOpenNode != null) {
					XPathNodeIterator mediaToOpenNodeIterator = mediaToOpenNode.SelectChildren(XPathNodeType.All);
					while(mediaToOpenNodeIterator != null && mediaToOpenNodeIterator.MoveNext()) {
						string mediaId = mediaToOpenNodeIterator.Current.GetAttribute ("ID", string.Empty);
						this._mediaToOpen.Add(mediaId);
					}
				}
			}
		}

		/// <summary>
		/// Always writes the wrapper elements, so an empty list produces an empty MediaToOpen
		/// element.
		/// </summary>
		public void WriteXml(XmlWriter writer) {
			writer.WriteStartElement ("UpdaterSettings");

			writer.WriteStartElement("MediaToOpen");
			foreach (string media in this._mediaToOpen) {
				writer.WriteStartElement("Media");
				writer.WriteAttributeString("ID", media);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		#endregion
	}
}
