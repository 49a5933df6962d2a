using System;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Provides the ability to query the previous app user purchase record.
	/// </summary>
	public interface IPurchaseRecordQuery
	{
		/// <summary>
		/// Location of the purchase record.
		/// </summary>
		Uri RecordLocation { get; }

		/// <summary>
		/// Returns the lastest purchase record (for the connected user).
		/// Returns null if record does not exist or is invalid.
		/// Returns null if user is not connected.
		/// </summary>
		PurchaseRecord GetLatestRecord(string userId);
	}
}
