/*
 * Shows one capture and raises events asking to share it, add it to history or remove it from
 * history.
 */
using System;

namespace ObsaDex.Jing.Engine {
	public interface IPreviewWindow  {
		void ShowPreview();
		event EventHandler<HistoryItemEventArgs> ShareEvent;
		event EventHandler<HistoryItemEventArgs> AddToHistoryEvent;
		event EventHandler<HistoryItemEventArgs> RemoveFromHistoryEvent;
		bool IsNewCapture { get; set; }

		bool OpenSaveAsDialog(SaveCredentials creds, IContentDocument document);
	}
}
