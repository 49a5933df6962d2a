/*
 * Event data with public Item and Error fields, both null unless set.
 */
using System;
using ObsaDex.Jing.Publish;
using System.Windows;

namespace ObsaDex.Jing.Engine
{
	public class ShareCompletedEventArgs : EventArgs
	{
		public IHistoryItem Item;
		public Exception Error;
	}
}
