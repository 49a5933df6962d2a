/*
 * Stand-in for the Flickr REST API that the FlickrNet stand-in calls.
 */
using Microsoft.AspNetCore.Builder;

namespace StubServices
{
	public static class FlickrService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
		}
	}
}
