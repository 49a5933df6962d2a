/*
 * Uses the Google GData YouTube client to sign in, fetch, upload and delete videos; asynchronous
 * uploads report progress and completion through events and cancel by task ID.
 */
using System;
using Google.GData.Client;
using Google.GData.YouTube;

namespace ObsaDex.Jing.Engine {
	public interface IYouTubeApi {
		event AsyncOperationProgressEventHandler AsyncOperationProgress;
		event AsyncOperationCompletedEventHandler AsyncOperationCompleted;

		void SetYouTubeAccount(string userName, string password);
		YouTubeEntry GetVideoEntry(string videoId);
		YouTubeEntry YouTubeService_Upload(YouTubeEntry entry);
		void YouTubeService_UploadAsync(AsyncTaskId taskId);
		void YouTubeService_CancelAsync(AsyncTaskId taskId);
		void YouTubeService_Delete(Uri videoUploadUri);
		string YouTubeService_QueryAuthenticationToken();
	}
}
