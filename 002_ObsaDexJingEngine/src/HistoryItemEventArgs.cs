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
		}

		public HistoryItemEventArgs(IHistoryItem historyItem, bool maxLengthExceeded)
		{
		}


		public IHistoryItem HistoryItem
		{
		  get 
			{
				return null;
			}
		}

		public bool Canceled
		{
			get { return true; }
			set
			{
			}
		}

		public bool MaxLengthExceeded
		{
			get { return true; }
		}
	}
}
