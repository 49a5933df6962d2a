/*
 * Implements IRestApiProvider; CreateRestCall returns null for every call type and URL provider.
 */
using ObsaDex.Net.Rest;

namespace ObsaDex.Jing.Engine
{
	public class RestApiProvider : IRestApiProvider
	{
		public RestApiProvider()
		{
		}

		public RestCall CreateRestCall(RestCallType type, IRestApiUrlProvider urlProvider)
		{
			return null;
		}
	}
}
