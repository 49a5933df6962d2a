/*
 * Stand-in for the usage-statistics receiver that UsageData posts to: POST /usage/shareData with
 * the form fields of one share; each post is kept in memory (Received) and answered 200.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServices
{
	public static class UsageService
	{
		/// <summary>The posted shares, field name to value, in arrival order.</summary>
		public static readonly ConcurrentQueue<IDictionary<string, string>> Received = new ConcurrentQueue<IDictionary<string, string>>();

		public static void Map(WebApplication app, string dataDirectory)
		{
			app.MapPost("/usage/shareData", async (HttpRequest request) =>
			{
				IFormCollection form = await request.ReadFormAsync();
				Received.Enqueue(form.ToDictionary(field => field.Key, field => field.Value.ToString()));
				return Results.Ok();
			});
		}
	}
}
