/*
 * Stands in for the API library's sign-in token (Admin_User_GetSigninToken), which lets a browser
 * page open signed in. Answer element: <signinToken token="..." url="..." expireDate="..."/>.
 */
using System;
using System.Xml.XPath;

namespace ObsaDex.Screencast.Api.Admin.User
{
	public class SigninToken
	{
		public string Token { get; set; }
		public string Url { get; set; }
		public DateTime ExpireDate { get; set; }

		public static SigninToken FromXml( XPathNavigator element )
		{
			SigninToken token = new SigninToken();
			token.Token = XmlAnswer.Text( element, "token" );
			token.Url = XmlAnswer.Text( element, "url" );
			token.ExpireDate = XmlAnswer.Date( element, "expireDate" );
			return token;
		}
	}
}
