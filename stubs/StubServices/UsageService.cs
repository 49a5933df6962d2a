/*
 * Stand-in for the usage-statistics receiver that UsageData posts to.
 */
using Microsoft.AspNetCore.Builder;

namespace StubServices
{
	public static class UsageService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
		}
	}
}
