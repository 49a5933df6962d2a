/*
 * A recorded video (SWF or MP4) in the data store, with the first frame of the recording as its
 * preview file.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using ObsaDex.Mp4Parsing;

namespace ObsaDex.Jing.Engine
{
	public class VideoDocument : ContentDocumentBase
	{
		internal VideoDocument()
		{
		}

		/// <summary>
		/// Moves the recorded file into the data store under the document's id, keeping its extension. An MP4
		/// goes in as a fast-start copy (moov before mdat), so that it plays while it downloads once shared.
		/// </summary>
		public VideoDocument(string recordedFile, double width, double height)
		{
			_mediaFileExtension = Path.GetExtension(recordedFile);
			_mediaWidth = width;
			_mediaHeight = height;
			SetPaths();
			if (_mediaFileExtension == ".mp4")
			{
				Mp4FastStartMaker.MakeFastStartingCopy(new Uri(recordedFile), new Uri(_fullPathToMediaFile));
				_fileApi.File_Delete(recordedFile);
			}
			else
			{
				_fileApi.File_Move(recordedFile, _fullPathToMediaFile);
			}
		}

		/// <summary>
		/// Gives the document the recording's first frame, written as its preview file on Save.
		/// </summary>
		public void SetFirstFrame(BitmapSource frame)
		{
			_imageBitmap = frame;
			_thumbnail = null;
			_needsPersisting = true;
			OnPropertyChanged("Thumbnail");
		}

		protected override void InitializeContentType()
		{
			_previewFileExtension = ".png";
		}

		protected override BitmapSource GetFirstFrameImage()
		{
			return _imageBitmap ?? DecodeBitmap(_fullPathToPreviewFile);
		}

		/// <summary>
		/// A copy of the same recording under a new id; a video has no changed image.
		/// </summary>
		public override IContentDocument CreateSimilarContentDocument(BitmapSource image)
		{
			VideoDocument copy = new VideoDocument();
			copy.CopyMediaOf(this);
			if (NeedsPersisting)
			{
				copy.SetFirstFrame(_imageBitmap);
			}
			return copy;
		}

		/// <summary>
		/// Writes the first frame when one was given (WPF work kept out of this method), then the element.
		/// </summary>
		public override void Save(System.Xml.XmlWriter writer)
		{
			if (NeedsPersisting)
			{
				SavePreviewFile();
			}
			base.Save(writer);
		}

		private void SavePreviewFile()
		{
			SaveAsPng(_imageBitmap, _fullPathToPreviewFile);
		}

		/// <summary>
		/// The recording's size without the WPF Size of MediaDimensions, so an upload runs without WPF.
		/// </summary>
		internal int PixelWidth { get { return (int)_mediaWidth; } }

		internal int PixelHeight { get { return (int)_mediaHeight; } }
	}
}
