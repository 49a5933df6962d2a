/*
 * IYouTubeApi over the Google.GData YouTube service: sign-in, entry query, upload (an asynchronous one carries its
 * AsyncTaskId as the events' user state), cancel and delete.
 */
using System;
using Google.GData.Client;
using Google.GData.YouTube;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Each member forwards to the single YouTubeService instance, so the credentials set and the
	/// event subscribers both live on that service.
	/// </summary>
	public class YouTubeApi : IYouTubeApi
	{
		private readonly YouTubeService _service = new YouTubeService();

		public event AsyncOperationProgressEventHandler AsyncOperationProgress
		{
			// Handlers are attached to the service itself, so removing one needs the same delegate
			// instance that was added.
			add { _service.AsyncOperationProgress += value; }
			remove { _service.AsyncOperationProgress -= value; }
		}

		public event AsyncOperationCompletedEventHandler AsyncOperationCompleted
		{
			add { _service.AsyncOperationCompleted += value; }
			remove { _service.AsyncOperationCompleted -= value; }
		}

		public void SetYouTubeAccount(string userName, string password)
		{
			// The credentials stay on the service and apply to the calls that follow, such as
			// QueryAuthenticationToken.
			_service.SetUserCredentials(userName, password);
		}

		public YouTubeEntry GetVideoEntry(string videoId)
		{
			return _service.GetVideoEntry(videoId);
		}

		public YouTubeEntry YouTubeService_Upload(YouTubeEntry entry)
		{
			return _service.Upload(entry);
		}

		public void YouTubeService_UploadAsync(AsyncTaskId taskId)
		{
			// The task id is passed as the user state, so event handlers can match progress and
			// completion to this upload by comparing UserState.
			_service.UploadAsync(taskId.Entry, taskId);
		}

		public void YouTubeService_CancelAsync(AsyncTaskId taskId)
		{
			// The cancel is addressed by the same AsyncTaskId object that was passed to
			// UploadAsync.
			_service.CancelAsync(taskId);
		}

		public void YouTubeService_Delete(Uri videoUploadUri)
		{
			_service.Delete(videoUploadUri);
		}

		public string YouTubeService_QueryAuthenticationToken()
		{
			return _service.QueryAuthenticationToken();
		}
	}
}
