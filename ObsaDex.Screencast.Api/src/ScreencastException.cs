/*
 * Stands in for the maker's media-hosting API library, as its callers use it: the sign-up form
 * switches on Code to explain a refused account. The names of ErrorCode match the service's
 * error codes, so the engine can map an answer's err code with Enum.TryParse.
 */
using System;

namespace ObsaDex.Screencast.Api
{
	public class ScreencastException : Exception
	{
		public enum ErrorCode
		{
			Unknown,
			InvalidUserName,
			UserNameInUse,
			EmailInUse,
			InvalidEmail,
			WeakPassword
		}

		public ScreencastException( ErrorCode code, string message )
			: base( message )
		{
			Code = code;
		}

		public ScreencastException( ErrorCode code, string message, Exception innerException )
			: base( message, innerException )
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}
}
