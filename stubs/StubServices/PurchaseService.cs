/*
 * Stand-in for the purchase-record store that AccountStatusChecker reads.
 */
using Microsoft.AspNetCore.Builder;

namespace StubServices
{
	public static class PurchaseService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
		}
	}
}
