/*
 * Stands in for the maker's REST library: gives the base URL that a RestCall appends its method
 * name to (the updater's and the media service's URL providers implement it).
 */
using System;

namespace ObsaDex.Net.Rest
{
	public interface IRestApiUrlProvider
	{
		Uri ProvideUrl();
	}
}
