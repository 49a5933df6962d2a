/*
 * Stands in for the API library's country entry: the sign-up combo box lists these (showing
 * ToString) and sends Code. Answer element: <country code="USA" name="United States"/>.
 */
using System.Xml.XPath;

namespace ObsaDex.Screencast.Api.Admin.Account
{
	public class Country
	{
		public Country( string code, string name )
		{
			Code = code;
			Name = name;
		}

		public string Code { get; private set; }
		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}

		public static Country FromXml( XPathNavigator element )
		{
			return new Country( XmlAnswer.Text( element, "code" ), XmlAnswer.Text( element, "name" ) );
		}
	}
}
