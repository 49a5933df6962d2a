using System;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Progress of an upload: bytes sent so far out of the total.
	/// </summary>
	public class TransferProgressEventArgs : EventArgs
	{
		private long _bytesTransfered;
		private long _totalBytesToTransfer;

		public TransferProgressEventArgs(long bytesTransfered, long totalBytesToTransfer)
		{
			_bytesTransfered = bytesTransfered;
			_totalBytesToTransfer = totalBytesToTransfer;
		}

		public long BytesTransfered
		{
			get { return _bytesTransfered; }
		}

		public long TotalBytesToTransfer
		{
			get { return _totalBytesToTransfer; }
		}
	}
}
