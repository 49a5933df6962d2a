// Stand-in for the Google.GData.Client async-operation events that IYouTubeApi names (upload progress and
// completion) and the errors the YouTube service calls throw.
using System;
using System.ComponentModel;
using Google.GData.YouTube;

namespace Google.GData.Client
{
	public class AsyncOperationProgressEventArgs : ProgressChangedEventArgs
	{
		public AsyncOperationProgressEventArgs(int progressPercentage, object userState)
			: base(progressPercentage, userState)
		{
		}
	}

	public class AsyncOperationCompletedEventArgs : AsyncCompletedEventArgs
	{
		public AsyncOperationCompletedEventArgs(YouTubeEntry entry, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			Entry = entry;
		}

		/// <summary>The entry the service returned; null when cancelled or failed.</summary>
		public YouTubeEntry Entry { get; private set; }
	}

	public delegate void AsyncOperationProgressEventHandler(object sender, AsyncOperationProgressEventArgs e);

	public delegate void AsyncOperationCompletedEventHandler(object sender, AsyncOperationCompletedEventArgs e);

	/// <summary>The service answered with an error, or gave no answer (then InnerException tells why).</summary>
	public class GDataRequestException : Exception
	{
		public GDataRequestException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>The sign-in was refused: wrong user name or password.</summary>
	public class InvalidCredentialsException : GDataRequestException
	{
		public InvalidCredentialsException(string message)
			: base(message, null)
		{
		}
	}
}
