/*
 * Stands in for the API library's media set entry (MediaSet_GetInfo: is it still on the server).
 * Answer element: <mediaSet id="..." title="..." description="..." url="..." createDate="..."/>.
 */
using System;
using System.Xml.XPath;

namespace ObsaDex.Screencast.Api.MediaSet
{
	public class MediaSetInfo
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string Url { get; set; }
		public DateTime CreateDate { get; set; }

		public static MediaSetInfo FromXml( XPathNavigator element )
		{
			MediaSetInfo info = new MediaSetInfo();
			info.Id = XmlAnswer.Text( element, "id" );
			info.Title = XmlAnswer.Text( element, "title" );
			info.Description = XmlAnswer.Text( element, "description" );
			info.Url = XmlAnswer.Text( element, "url" );
			info.CreateDate = XmlAnswer.Date( element, "createDate" );
			return info;
		}
	}
}
