/*
 * Reads the attributes of one element of a service answer for the FromXml builders; a missing
 * attribute gives "", DateTime.MinValue, false or the enum's first value.
 */
using System;
using System.Globalization;
using System.Xml.XPath;

namespace ObsaDex.Screencast.Api
{
	internal static class XmlAnswer
	{
		public static string Text( XPathNavigator element, string name )
		{
			return element.GetAttribute( name, string.Empty );
		}

		public static DateTime Date( XPathNavigator element, string name )
		{
			DateTime value;
			DateTime.TryParse( Text( element, name ), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value );
			return value;
		}

		public static bool Flag( XPathNavigator element, string name )
		{
			string text = Text( element, name );
			return text == "1" || string.Equals( text, "true", StringComparison.OrdinalIgnoreCase );
		}

		public static T Choice<T>( XPathNavigator element, string name ) where T : struct
		{
			T value;
			Enum.TryParse( Text( element, name ), true, out value );
			return value;
		}
	}
}
