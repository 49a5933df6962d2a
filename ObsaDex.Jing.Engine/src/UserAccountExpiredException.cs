/*
 * UserAccountExpiredException is the exception that YouTubeTarget.UploadItem throws when the
 * account is not Pro, before any sign-in or upload starts.
 */
using System;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// The user's account has expired.
	/// </summary>
	public class UserAccountExpiredException : Exception
	{
		public UserAccountExpiredException()
		{
		}

		public UserAccountExpiredException(string message) : base(message)
		{
		}

		public UserAccountExpiredException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
