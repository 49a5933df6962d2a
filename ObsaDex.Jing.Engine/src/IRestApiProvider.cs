using ObsaDex.Net.Rest;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Provider for creating <see cref="RestCall"/> objects.
	/// </summary>
	public interface IRestApiProvider
	{
		/// <summary>
		/// Creates a <see cref="RestCall"/> of the specified type that uses 
		/// the configured <see cref="IRestApiUrlProvider"/>.
		/// Client code can configure the <see cref="IRestApiUrlProvider"/> as needed.
		/// </summary>
		/// <param name="urlProvider">
		/// The service subclass of this provider should return their instance of <see cref="IRestApiUrlProvider"/>.
		/// </param>
		RestCall CreateRestCall(RestCallType type, IRestApiUrlProvider urlProvider);
	}
}
