/*
 * Maps each kind of history item to its preview window and passes the given IPreviewWindowImpl
 * through unchanged. Image items get an ImagePreview, and SWF and MP4 recordings both get a
 * VideoPreview built from their item.
 */
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Builds the preview window for each kind of history item.
	/// </summary>
	public class PreviewWindowFactory : IPreviewWindowFactory
	{
		public IPreviewWindow CreateImagePreview(IPreviewWindowImpl previewWindowImpl, ImageHistoryItem historyItem)
		{
			return new ImagePreview(previewWindowImpl, historyItem);
		}

		public IPreviewWindow CreateSWFPreview(IPreviewWindowImpl previewWindowImpl, SWFHistoryItem swfHistoryItem)
		{
			return new VideoPreview(previewWindowImpl, swfHistoryItem);
		}

		public IPreviewWindow CreateMP4Preview(IPreviewWindowImpl previewWindowImpl, MP4HistoryItem mp4HistoryItem)
		{
			return new VideoPreview(previewWindowImpl, mp4HistoryItem);
		}
	}
}
