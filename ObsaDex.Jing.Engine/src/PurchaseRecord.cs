/*
 * Read-only record of a user id, a refund flag and an entry date (UTC), read from the store's
 * answer <PurchaseRecord UserId="..." IsRefund="true|false" DateEntered="xs:dateTime"/>.
 */
using System;
using System.Xml;

namespace ObsaDex.Jing.Engine
{
	public class PurchaseRecord
	{
		string _userId;
		public string UserId { get { return _userId; } }

		bool _isRefund;
		public bool IsRefund { get { return _isRefund; } }

		DateTime _dateEntered;
		public DateTime DateEntered
		{ get { return _dateEntered; } }

		public PurchaseRecord( string userId, bool isReturn, DateTime dateEntered )
		{
			_userId = userId;
			_isRefund = isReturn;
			_dateEntered = dateEntered;
		}

		/// <summary>
		/// Returns null when the document is no PurchaseRecord or a value is missing or malformed.
		/// </summary>
		public static PurchaseRecord FromXmlDoc( XmlDocument xmlRecord )
		{
			XmlElement element = xmlRecord.DocumentElement;
			if (element == null || element.Name != "PurchaseRecord" || !element.HasAttribute( "UserId" ))
			{
				return null;
			}
			try
			{
				return new PurchaseRecord( element.GetAttribute( "UserId" ),
					XmlConvert.ToBoolean( element.GetAttribute( "IsRefund" ) ),
					XmlConvert.ToDateTime( element.GetAttribute( "DateEntered" ), XmlDateTimeSerializationMode.Utc ) );
			}
			catch (FormatException)
			{
				return null;
			}
		}
	}
}
