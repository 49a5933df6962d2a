/*
 * Implements IPurchaseRecordQuery against a record location URI. The constructor stores nothing,
 * RecordLocation reads null and ignores sets, and GetLatestRecord and the private XML fetch both
 * return null for any user id.
 */
using System;
using System.Xml;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Impl which determines if computer has been registered by querying the webstore for user info
	/// </summary>
	public class PurchaseRecordQuery : IPurchaseRecordQuery
	{
		public PurchaseRecordQuery( Uri recordLocation )
		{
		}

		private Uri _recordLocation;
		public Uri RecordLocation
		{
			get { return null; }
			set { }
		}

		public PurchaseRecord GetLatestRecord(string userId)
		{
			return null;
		}

		private XmlDocument GetXmlPurchaseRecordFromWebStore( string userId )
		{
			return null;
		}
	}
}
