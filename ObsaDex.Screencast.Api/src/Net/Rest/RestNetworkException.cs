/*
 * A REST call that got no answer (connection refused, name not found, time-out); the
 * HttpRequestException, TaskCanceledException or IOException is the inner exception.
 */
using System;

namespace ObsaDex.Net.Rest
{
	public class RestNetworkException : Exception
	{
		public RestNetworkException( string message, Exception innerException )
			: base( message, innerException )
		{
		}
	}
}
