namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// A history item that its share target could not delete, with the reason.
	/// </summary>
	public class UndeletableItem
	{
		private IHistoryItem _item;
		private string _reasonForNotBeingDeleted;

		public UndeletableItem(IHistoryItem item, string reasonForNotBeingDeleted)
		{
			_item = item;
			_reasonForNotBeingDeleted = reasonForNotBeingDeleted;
		}

		public IHistoryItem Item
		{
			get { return _item; }
		}

		public string ReasonForNotBeingDeleted
		{
			get { return _reasonForNotBeingDeleted; }
		}
	}
}
