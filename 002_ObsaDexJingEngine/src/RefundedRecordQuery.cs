/*
 * An IPurchaseRecordQuery with a null location whose GetLatestRecord returns null for every user
 * id.
 */
using System;

namespace ObsaDex.Jing.Engine
{
	public class RefundedRecordQuery : IPurchaseRecordQuery
	{
		public RefundedRecordQuery()
		{
		}

		public Uri RecordLocation { get { return null; } }
		public PurchaseRecord GetLatestRecord(string userId) { return null; }
	}
}
