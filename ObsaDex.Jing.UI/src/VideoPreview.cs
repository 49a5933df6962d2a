/*
 * The preview of a recorded video (SWF or MP4): its title, its media and the target buttons. WPF plays an
 * MP4 but no SWF, so an SWF shows its first frame and its file.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class VideoPreview : PreviewWindowBase
	{
		public VideoPreview(IPreviewWindowImpl previewWindowImpl, HistoryItemBase historyItem)
			: base(previewWindowImpl, historyItem)
		{
			InitializeComponent();
			_contentType = ContentType.Video;
			IContentDocument document = historyItem.ContentDocument;
			_mediaArea.Width = document.MediaDimensions.Width;
			_mediaArea.Height = document.MediaDimensions.Height;
			_mediaArea.LayoutTransform = ScaleUI.DownScaleTransform;
			_firstFrame.Source = document.Thumbnail;
			_fileText.Text = Path.GetFileName(document.FullPathToMediaFile);
			if (historyItem is MP4HistoryItem)
			{
				_player.Source = new System.Uri(document.FullPathToMediaFile);
				_player.Play();
			}
			PositionWindow();
		}

		protected override void OnLoaded(object sender, RoutedEventArgs args)
		{
			base.OnLoaded(sender, args);
			if (!string.IsNullOrEmpty(_captureData.Title))
			{
				_titleTextBox.Text = _captureData.Title;
			}
			_titleTextBox.Focus();
			_titleTextBox.SelectAll();
		}

		protected override void UpdateSize(Size NewSize)
		{
			PositionWindow();
		}

		protected override UIElementCollection TargetButtonList
		{
			get { return TargetButtonStackPanel.Children; }
		}

		protected override TextBox GetTitleTextBox()
		{
			return _titleTextBox;
		}

		/// <summary>
		/// Lets go of the media file before the capture is saved and shared.
		/// </summary>
		protected override void OnClosing(object sender, CancelEventArgs args)
		{
			_player.Close();
			string title = _titleTextBox.Text.Trim();
			_previewWindowHelper.Title = title.Length > 0 ? title : _captureData.Title;
			base.OnClosing(sender, args);
		}
	}
}
