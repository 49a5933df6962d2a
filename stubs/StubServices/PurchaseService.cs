/*
 * Stand-in for the purchase-record store that AccountStatusChecker reads through
 * PurchaseRecordQuery: GET /purchases/{userId} answers a <PurchaseRecord> for a user who bought
 * Pro, or 404 when there is none. Nothing is sold here, so every user is answered 404 (Free).
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServices
{
	public static class PurchaseService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
			app.MapGet("/purchases/{userId}", (string userId) => Results.NotFound());
		}
	}
}
