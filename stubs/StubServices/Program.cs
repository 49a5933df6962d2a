/*
 * Stand-in for the web services the program talks to: the Screencast API, Flickr, YouTube, the
 * update server, the purchase-record store and the usage statistics. One small ASP.NET Core app on
 * this machine (start it with --urls http://127.0.0.1:<port>); tests start it in-process through
 * StubServer.Start. It keeps its data in memory and in a temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace StubServices
{
	public class StubServer : IDisposable
	{
		private readonly WebApplication _app;

		/// <summary>Where uploaded files are kept while the server runs.</summary>
		public string DataDirectory { get; private set; }

		public Uri BaseUri { get; private set; }

		private StubServer(WebApplication app, string dataDirectory, Uri baseUri)
		{
			_app = app;
			DataDirectory = dataDirectory;
			BaseUri = baseUri;
		}

		public static void Main(string[] args)
		{
			using (StubServer server = Start(args))
			{
				Console.WriteLine("StubServices listening on " + server.BaseUri);
				string jingConfig = server._app.Configuration["JingConfig"];
				if (!string.IsNullOrEmpty(jingConfig))
				{
					server.PointSettingsAtThisServer(jingConfig);
					Console.WriteLine("Pointed the server settings of " + jingConfig + " at it");
				}
				server._app.WaitForShutdown();
			}
		}

		/// <summary>
		/// Starts the server on the --urls of args (default http://127.0.0.1:0, a free port).
		/// </summary>
		public static StubServer Start(params string[] args)
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
			builder.Logging.ClearProviders();
			if (string.IsNullOrEmpty(builder.Configuration["urls"]))
			{
				builder.WebHost.UseUrls("http://127.0.0.1:0");
			}
			WebApplication app = builder.Build();
			string dataDirectory = Directory.CreateTempSubdirectory("StubServices").FullName;
			ScreencastService.Map(app, dataDirectory);
			FlickrService.Map(app, dataDirectory);
			YouTubeService.Map(app, dataDirectory);
			UpdateService.Map(app, dataDirectory);
			PurchaseService.Map(app, dataDirectory);
			UsageService.Map(app, dataDirectory);
			app.Start();
			return new StubServer(app, dataDirectory, new Uri(app.Urls.First().TrimEnd('/') + "/"));
		}

		/// <summary>
		/// Sets the program's server settings in its settings file (Jing.dll.config) to this server.
		/// </summary>
		private void PointSettingsAtThisServer(string configFile)
		{
			string[,] paths = { { "ServiceUrl", "screencast/api/" }, { "WebsiteUrl", "screencast/" }, { "PurchaseRecordStoreUrl", "purchases/" },
				{ "UpdaterServiceUrl", "update/" }, { "UsageStatsUrl", "usage/shareData" }, { "FlickrServiceUrl", "flickr/" }, { "YouTubeServiceUrl", "youtube/" } };
			XDocument config = XDocument.Load(configFile);
			for (int i = 0; i < paths.GetLength(0); i++)
			{
				XElement setting = config.Descendants("setting").FirstOrDefault(e => (string)e.Attribute("name") == paths[i, 0]);
				if (setting != null)
				{
					setting.SetElementValue("value", new Uri(BaseUri, paths[i, 1]).AbsoluteUri);
				}
			}
			config.Save(configFile);
		}

		public void Dispose()
		{
			_app.StopAsync().GetAwaiter().GetResult();
		}
	}
}
