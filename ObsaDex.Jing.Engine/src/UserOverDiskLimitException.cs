using System;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// The user's account is over its storage limit.
	/// </summary>
	public class UserOverDiskLimitException : Exception
	{
		public UserOverDiskLimitException()
		{
		}

		public UserOverDiskLimitException(string message) : base(message)
		{
		}

		public UserOverDiskLimitException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
