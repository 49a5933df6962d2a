/*
 * Carries one history item to the share handlers. A handler may set Canceled, which starts false,
 * while MaxLengthExceeded is fixed by the constructor and is false unless the two-argument one
 * passes true.
 */
using System;

namespace ObsaDex.Jing.Engine
{
	public class HistoryItemEventArgs : EventArgs
	{
		private IHistoryItem _historyItem;
		private bool _canceled = false;
		private bool _maxLengthExceeded;

		public HistoryItemEventArgs(IHistoryItem historyItem)
		{
			_historyItem = historyItem;
		}

		public HistoryItemEventArgs(IHistoryItem historyItem, bool maxLengthExceeded)
		{
			_historyItem = historyItem;
			_maxLengthExceeded = maxLengthExceeded;
		}


		public IHistoryItem HistoryItem
		{
		  get 
			{
				return _historyItem;
			}
		}

		public bool Canceled
		{
			get { return _canceled; }
			set
			{
				_canceled = value;
			}
		}

		public bool MaxLengthExceeded
		{
			get { return _maxLengthExceeded; }
		}
	}
}
