/*
 * Stands in for the API library's folder (media group) entry, listed in the share-folder combo
 * box by Title with AccessLevel. Answer element:
 * <mediaGroup id="..." title="..." description="..." accessLevel="Public" url="..." createDate="..."/>.
 */
using System;
using System.Xml.XPath;
using ObsaDex.Screencast.Api.Enumerations;

namespace ObsaDex.Screencast.Api.MediaGroup
{
	public class MediaGroupInfo
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public PrivacyLevel AccessLevel { get; set; }
		public string Url { get; set; }
		public DateTime CreateDate { get; set; }

		public static MediaGroupInfo FromXml( XPathNavigator element )
		{
			MediaGroupInfo info = new MediaGroupInfo();
			info.Id = XmlAnswer.Text( element, "id" );
			info.Title = XmlAnswer.Text( element, "title" );
			info.Description = XmlAnswer.Text( element, "description" );
			info.AccessLevel = XmlAnswer.Choice<PrivacyLevel>( element, "accessLevel" );
			info.Url = XmlAnswer.Text( element, "url" );
			info.CreateDate = XmlAnswer.Date( element, "createDate" );
			return info;
		}
	}
}
