/*
 * Implements IRestApiProvider: a new RestCall of the given type on the provider's URL.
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
			return new RestCall(type, urlProvider);
		}
	}
}
