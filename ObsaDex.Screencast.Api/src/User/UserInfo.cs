/*
 * Stands in for the API library's user entry (User_GetInfo; the master-account check reports
 * CreateDate). Answer element: <user id="..." userName="..." email="..." createDate="..."/>.
 */
using System;
using System.Xml.XPath;

namespace ObsaDex.Screencast.Api.User
{
	public class UserInfo
	{
		public string Id { get; set; }
		public string UserName { get; set; }
		public string Email { get; set; }
		public DateTime CreateDate { get; set; }

		public static UserInfo FromXml( XPathNavigator element )
		{
			UserInfo info = new UserInfo();
			info.Id = XmlAnswer.Text( element, "id" );
			info.UserName = XmlAnswer.Text( element, "userName" );
			info.Email = XmlAnswer.Text( element, "email" );
			info.CreateDate = XmlAnswer.Date( element, "createDate" );
			return info;
		}
	}
}
