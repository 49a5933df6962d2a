/*
 * Stands in for the API library's answer to Auth_CheckCode. Answer element:
 * <authCode userName="..." isValid="true" expireDate="..."/>.
 */
using System;
using System.Xml.XPath;

namespace ObsaDex.Screencast.Api.Auth
{
	public class CheckCodeInfo
	{
		public string UserName { get; set; }
		public bool IsValid { get; set; }
		public DateTime ExpireDate { get; set; }

		public static CheckCodeInfo FromXml( XPathNavigator element )
		{
			CheckCodeInfo info = new CheckCodeInfo();
			info.UserName = XmlAnswer.Text( element, "userName" );
			info.IsValid = XmlAnswer.Flag( element, "isValid" );
			info.ExpireDate = XmlAnswer.Date( element, "expireDate" );
			return info;
		}
	}
}
