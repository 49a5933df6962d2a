/*
 * Stand-in for the Screencast media-hosting API (the IScreencastApi operations over RestCall's protocol).
 */
using Microsoft.AspNetCore.Builder;

namespace StubServices
{
	public static class ScreencastService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
		}
	}
}
