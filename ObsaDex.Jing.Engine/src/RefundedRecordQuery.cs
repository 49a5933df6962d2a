/*
 * Answers, without asking the store, a purchase of today that was refunded.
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
		public PurchaseRecord GetLatestRecord(string userId) { return new PurchaseRecord( userId, true, DateTime.UtcNow ); }
	}
}
