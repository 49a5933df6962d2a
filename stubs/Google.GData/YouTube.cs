// Stand-in for the Google.GData.YouTube video entry and service that IYouTubeApi and AsyncTaskId name (sign-in,
// upload with progress, entry query, delete, token). The calls are declared only; they are to talk HTTP to BaseUri.
using System;
using Google.GData.Client;

namespace Google.GData.YouTube
{
	public class YouTubeEntry
	{
		public string VideoId { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string Keywords { get; set; }

		/// <summary>The local video file to upload.</summary>
		public string MediaFilePath { get; set; }

		/// <summary>The page where the video is watched.</summary>
		public Uri WatchPage { get; set; }

		/// <summary>The entry's own address, for Delete.</summary>
		public Uri EditUri { get; set; }
	}

	public class YouTubeService
	{
		/// <summary>Service address new instances take; a setting points it at StubServices.</summary>
		public static Uri DefaultBaseUri { get; set; }

		public YouTubeService()
		{
			BaseUri = DefaultBaseUri;
		}

		public Uri BaseUri { get; set; }

		public event AsyncOperationProgressEventHandler AsyncOperationProgress;

		public event AsyncOperationCompletedEventHandler AsyncOperationCompleted;

		public void SetUserCredentials(string userName, string password)
		{
			throw new NotImplementedException();
		}

		public string QueryAuthenticationToken()
		{
			throw new NotImplementedException();
		}

		public YouTubeEntry GetVideoEntry(string videoId)
		{
			throw new NotImplementedException();
		}

		public YouTubeEntry Upload(YouTubeEntry entry)
		{
			throw new NotImplementedException();
		}

		/// <summary>Uploads on another thread; progress and completion carry userState.</summary>
		public void UploadAsync(YouTubeEntry entry, object userState)
		{
			throw new NotImplementedException();
		}

		public void CancelAsync(object userState)
		{
			throw new NotImplementedException();
		}

		public void Delete(Uri editUri)
		{
			throw new NotImplementedException();
		}

		private void RaiseProgress(int percentage, object userState)
		{
			AsyncOperationProgressEventHandler handler = AsyncOperationProgress;
			if (handler != null)
			{
				handler(this, new AsyncOperationProgressEventArgs(percentage, userState));
			}
		}

		private void RaiseCompleted(YouTubeEntry entry, Exception error, bool cancelled, object userState)
		{
			AsyncOperationCompletedEventHandler handler = AsyncOperationCompleted;
			if (handler != null)
			{
				handler(this, new AsyncOperationCompletedEventArgs(entry, error, cancelled, userState));
			}
		}
	}
}
