/*
 * Builds a preview window for an image, SWF or MP4 history item, each bound to the given preview
 * window implementation.
 */
namespace ObsaDex.Jing.Engine {
	public interface IPreviewWindowFactory {
		IPreviewWindow CreateImagePreview(IPreviewWindowImpl previewWindowImpl, ImageHistoryItem historyItem);
		IPreviewWindow CreateSWFPreview(IPreviewWindowImpl previewWindowImpl, SWFHistoryItem swfHistoryItem);
		IPreviewWindow CreateMP4Preview(IPreviewWindowImpl previewWindowImpl, MP4HistoryItem mp4HistoryItem);
	}
}
