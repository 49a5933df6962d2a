/*
 * Shares videos to YouTube through IYouTubeApi: signs in with the credentials' login, uploads
 * asynchronously (progress and cancel through its AsyncTaskId) and returns the watch page or its
 * embed code.
 */
using System;
using System.Threading;
using Google.GData.Client;
using Google.GData.YouTube;

namespace ObsaDex.Jing.Engine
{
	public class YouTubeTarget : ShareTargetBase
	{
		public const string DefaultIconKey = "YouTubeIcon";
		private YouTubeCredentials _credentials = new YouTubeCredentials();
		private readonly IYouTubeApi _youTubeApi = new YouTubeApi();
		private readonly ManualResetEventSlim _uploadDone = new ManualResetEventSlim();
		private AsyncTaskId _uploadTask;
		private long _uploadLength;
		private YouTubeEntry _uploadedEntry;
		private Exception _uploadError;

		public YouTubeTarget()
		{
			_youTubeApi.AsyncOperationProgress += OnUploadProgress;
			_youTubeApi.AsyncOperationCompleted += OnUploadCompleted;
		}

		public static string DefaultButtonName
		{
			get { return "YouTube"; }
		}

		public override IShareCredentials Credentials
		{
			get { return _credentials; }
			set { _credentials = (YouTubeCredentials)value; }
		}

		public override bool UploadIsCancelable()
		{
			return true;
		}

		/// <summary>
		/// Signs in: a wrong login or password is an AuthenticationException, no answer a NetworkException.
		/// </summary>
		public override void HardValidateCredentials()
		{
			_youTubeApi.SetYouTubeAccount(_credentials.LoginToAttempt, _credentials.PasswordToAttempt);
			try
			{
				_youTubeApi.YouTubeService_QueryAuthenticationToken();
			}
			catch (GDataRequestException e)
			{
				throw ServiceError(e);
			}
		}

		/// <summary>
		/// True when the user cancelled the login.
		/// </summary>
		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return loginMgr.PromptForYouTubeCredentials(_credentials);
		}

		/// <summary>
		/// Waits for the asynchronous upload; an exception from a progress handler (the share being
		/// cancelled) cancels it and comes out of here.
		/// </summary>
		public override void UploadItem(IHistoryItem historyItem)
		{
			// YouTube is a Pro feature: the Free version offers Go Pro in its place.
			if (!AccountStatusChecker.IsPro())
			{
				throw new UserAccountExpiredException("Sharing to YouTube needs a Pro account.");
			}
			ClearCachedReturnValues();
			HardValidateCredentials();
			_uploadLength = historyItem.MediaFileSizeInBytes;
			_uploadTask = new AsyncTaskId(new YouTubeEntry { Title = historyItem.Title, MediaFilePath = historyItem.ContentDocument.FullPathToMediaFile }, AsyncTaskId.TaskType.Upload);
			_uploadError = null;
			_uploadDone.Reset();
			// This thread waits for the upload, so its events must not be posted to this thread's context.
			SynchronizationContext context = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				_youTubeApi.YouTubeService_UploadAsync(_uploadTask);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(context);
			}
			_uploadDone.Wait();
			if (_uploadError != null)
			{
				throw _uploadError;
			}
			historyItem.MediaIdOnServer = _uploadedEntry.VideoId;
			_cachedUrl = _uploadedEntry.WatchPage.ToString();
			_cachedReturnedText = ReturnsEmbedCode ? string.Format("<iframe src=\"{0}\" allowfullscreen></iframe>", _cachedUrl) : _cachedUrl;
		}

		private void OnUploadProgress(object sender, AsyncOperationProgressEventArgs e)
		{
			if (e.UserState != _uploadTask)
			{
				return;
			}
			try
			{
				OnProgressChanged(new TransferProgressEventArgs(_uploadLength * e.ProgressPercentage / 100, _uploadLength));
			}
			catch (Exception error)
			{
				_uploadError = error;
				_youTubeApi.YouTubeService_CancelAsync(_uploadTask);
			}
		}

		private void OnUploadCompleted(object sender, AsyncOperationCompletedEventArgs e)
		{
			if (e.UserState != _uploadTask)
			{
				return;
			}
			if (e.Error != null)
			{
				_uploadError = ServiceError(e.Error);
			}
			_uploadedEntry = e.Entry;
			_uploadDone.Set();
		}

		public override void DeleteItem(string mediaId)
		{
			HardValidateCredentials();
			try
			{
				_youTubeApi.YouTubeService_Delete(_youTubeApi.GetVideoEntry(mediaId).EditUri);
			}
			catch (GDataRequestException e)
			{
				throw ServiceError(e);
			}
		}

		/// <summary>
		/// A refused sign-in is an AuthenticationException, no answer a NetworkException.
		/// </summary>
		private static Exception ServiceError(Exception e)
		{
			if (e is InvalidCredentialsException)
			{
				return new AuthenticationException(e.Message, e);
			}
			if (e is GDataRequestException && e.InnerException != null)
			{
				return new NetworkException(e.Message, e);
			}
			return e;
		}






		/// <summary>
		/// Any return type but Url gives the embed code (as the settings panel shows it).
		/// </summary>
		private bool ReturnsEmbedCode
		{
			get { return _credentials.ShareReturnType != ShareReturnType.Url; }
		}

		public override string GetDefaultButtonName()
		{
			return DefaultButtonName;
		}

		public override string GetDefaultIconKey()
		{
			return DefaultIconKey;
		}

		public override string GetUsageDataTargetName()
		{
			return "YouTube";
		}

		protected override IShareTarget CreateInstance()
		{
			return new YouTubeTarget();
		}

		protected override void InitPreviewCompatibility()
		{
			_previewCompatibility.Add(ContentType.Video);
		}
	}
}
