/*
 * Read-only record of a user id, a refund flag and an entry date. The constructor ignores its
 * arguments, leaving null, false and DateTime.MinValue, and FromXmlDoc always returns null.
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
		}

		public static PurchaseRecord FromXmlDoc( XmlDocument xmlRecord )
		{
			return null;
		}
	}
}
