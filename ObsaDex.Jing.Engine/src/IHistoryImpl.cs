/*
 * Platform side of the history window: the stored captures and the share and delete requests made
 * from it.
 */
using System;
using System.Collections.ObjectModel;

namespace ObsaDex.Jing.Engine {
	public interface IHistoryImpl {
		event EventHandler<HistoryItemEventArgs> ShareEvent;
		event EventHandler<DeleteItemEventArgs> DeleteEvent;

		ObservableCollection<IHistoryItem> HistoryItems { get; set; }
		bool ShowGoProExpander { get; }

		void LoadHistoryItems(ObservableCollection<TargetButtonImpl> targetButtons);
		void ShareEventPassThrough(object sender, HistoryItemEventArgs args);
		void DeleteEventPassThrough(object sender, DeleteItemEventArgs args);
	}
}
