/*
 * A REST answer that refused the call: Code is the err code of a stat="fail" answer, or
 * "Http<status>" (e.g. "Http407") for an HTTP status outside 2xx, or "BadAnswer" for an answer
 * that is not <rsp> XML.
 */
using System;

namespace ObsaDex.Net.Rest
{
	public class RestErrorException : Exception
	{
		public RestErrorException( string code, string message )
			: base( message )
		{
			Code = code;
		}

		public RestErrorException( string code, string message, Exception innerException )
			: base( message, innerException )
		{
			Code = code;
		}

		public string Code { get; private set; }
	}
}
