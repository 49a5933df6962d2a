/*
 * Stand-in for the update server that UpdateChecker asks for a newer version and its installer.
 */
using Microsoft.AspNetCore.Builder;

namespace StubServices
{
	public static class UpdateService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
		}
	}
}
