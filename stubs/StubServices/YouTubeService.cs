/*
 * Stand-in for the YouTube API that the Google.GData stand-in calls.
 */
using Microsoft.AspNetCore.Builder;

namespace StubServices
{
	public static class YouTubeService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
		}
	}
}
