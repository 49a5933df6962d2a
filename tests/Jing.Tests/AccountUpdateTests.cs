/*
 * These tests run the account-status checker, the update checker and the usage upload against
 * in-process HTTP stubs: StubServer, or for the paid case a bare ASP.NET Core app that answers a
 * PurchaseRecord. The constructor sets the static master credentials before each test. The
 * Screencast collection keeps these tests from running alongside the others in that collection,
 * since they touch static state such as UsageService.Received and AccountStatusChecker.IsPro.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI;
using ObsaDex.Net.Rest;
using StubServices;
using Xunit;

namespace Jing.Tests
{
	[Collection("Screencast")]
	public class AccountUpdateTests
	{
		public AccountUpdateTests()
		{
			ScreencastCredentials.MasterEmail = "master@example.com";
			ScreencastCredentials.MasterAuthCode = "code";
		}

		/// <summary>
		/// Builds a fresh checker on the query and adds every AccountStatusChanged to changes when
		/// a list is given. It then runs one check and returns the status the checker ends with.
		/// </summary>
		private static AccountStatus Check(IPurchaseRecordQuery query, List<AccountStatusChangedArgs> changes = null)
		{
			AccountStatusChecker checker = new AccountStatusChecker(query);
			checker.AccountStatusChanged += (sender, args) => changes?.Add(args);
			checker.CheckStatus();
			return checker.AccountStatus;
		}

		[Fact]
		public void NoPurchaseInTheStoreIsFreeAndNeverUnlocksPro()
		{
			using (StubServer server = StubServer.Start())
			{
				List<AccountStatusChangedArgs> changes = new List<AccountStatusChangedArgs>();
				Assert.Equal(AccountStatus.Free, Check(new PurchaseRecordQuery(new Uri(server.BaseUri, "purchases/")), changes));
				Assert.DoesNotContain(changes, args => args.NewValue == AccountStatus.Pro);
			}
		}

		[Fact]
		public void PaidRecordIsProAndTheCacheAnswersWhileTheStoreIsDown()
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder();
			builder.Logging.ClearProviders();
			// Port 0 lets the system pick a free port, and store.Urls gives the bound address once
			// Start has run.
			builder.WebHost.UseUrls("http://127.0.0.1:0");
			using (WebApplication store = builder.Build())
			{
				// Dates the purchase ten days back in XML UTC form and echoes the asked userId, so
				// the record names whatever user the checker queries.
				string paid = XmlConvert.ToString(DateTime.UtcNow.AddDays(-10), XmlDateTimeSerializationMode.Utc);
				store.MapGet("/purchases/{userId}", (string userId) => Results.Content(
					"<PurchaseRecord UserId=\"" + userId + "\" IsRefund=\"false\" DateEntered=\"" + paid + "\"/>", "text/xml"));
				store.Start();
				Assert.Equal(AccountStatus.Pro, Check(new PurchaseRecordQuery(new Uri(store.Urls.First().TrimEnd('/') + "/purchases/"))));
				Assert.True(AccountStatusChecker.IsPro());
			}

			// Nothing is expected to listen on loopback port 1, so Pro here has to come from the
			// result of the earlier check rather than from a store.
			Assert.Equal(AccountStatus.Pro, Check(new PurchaseRecordQuery(new Uri("http://127.0.0.1:1/purchases/"))));
		}

		[Fact]
		public void RefundAfterAPurchaseKicksTheAccount()
		{
			// The first check leaves the status at Expired, so the refunded check that follows
			// must report exactly one change, from Expired to Kicked.
			Check(new ExpiredRecordQuery());
			List<AccountStatusChangedArgs> changes = new List<AccountStatusChangedArgs>();
			Check(new RefundedRecordQuery(), changes);

			AccountStatusChangedArgs change = Assert.Single(changes);
			Assert.Equal(AccountStatus.Expired, change.OldValue);
			Assert.Equal(AccountStatus.Kicked, change.NewValue);
		}

		private class UpdaterUrl : IRestApiUrlProvider
		{
			private readonly Uri _url;
			public UpdaterUrl(Uri url) { _url = url; }
			public Uri ProvideUrl() { return _url; }
		}

		private static UpdateChecker Updater(StubServer server)
		{
			return new UpdateChecker(new RestApiProvider(), new UpdaterUrl(new Uri(server.BaseUri, "update/")), "app-guid", new Version(1, 0, 0, 0), new WrappedWebClient());
		}

		[Fact]
		public void NoNewerVersionMeansNoUpdate()
		{
			using (StubServer server = StubServer.Start())
			{
				Assert.False(Updater(server).CheckForUpdates(true));
			}
		}

		[Fact]
		public void NewerVersionIsFoundAndItsInstallerDownloaded()
		{
			// A four-byte installer in a fresh temp folder, so the download must reproduce exactly
			// those bytes at the path it reports in UserState.
			string installer = Path.Combine(Directory.CreateTempSubdirectory("Installer").FullName, "JingSetup.exe");
			File.WriteAllBytes(installer, new byte[] { 1, 2, 3, 4 });
			using (StubServer server = StubServer.Start("--UpdateVersion=2.0.0.0", "--UpdateInstaller=" + installer))
			{
				UpdateChecker updater = Updater(server);
				AsyncCompletedEventArgs completed = null;
				ManualResetEventSlim done = new ManualResetEventSlim();
				updater.UpdateDownloadCompletedEvent += (sender, args) => { completed = args; done.Set(); };

				Assert.True(updater.CheckForUpdates());
				updater.DownloadUpdate();

				// DownloadUpdate finishes in the background, so the test waits up to 30 seconds
				// for the completion event before it reads completed.
				Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
				Assert.Null(completed.Error);
				Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes((string)completed.UserState));
			}
		}

		[Fact]
		public void UsageUploadReachesTheUsageService()
		{
			using (StubServer server = StubServer.Start())
			{
				// The program reads the address from its UsageStatsUrl setting (app.config); the test points it at the stub.
				ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(UsageData).Assembly.GetType("ObsaDex.Jing.UI.Properties.Settings").GetProperty("Default").GetValue(null);
				settings["UsageStatsUrl"] = new Uri(server.BaseUri, "usage/shareData").AbsoluteUri;

				// A second instance, as Load leaves behind when a file fails to read, must not post the share again.
				new UsageData();
				new UsageData().Add(new ShareInfo { SharedTo = "Screencast", ShareFileType = "PNG", ShareType = "UrlAndEmbed", ShareWidth = 640, ShareHeight = 480, ShareAccountStatus = "Free" });

				Assert.True(SpinWait.SpinUntil(() => !UsageService.Received.IsEmpty, TimeSpan.FromSeconds(30)));
				// After the first post arrives, the pause gives any second post time to land, so
				// that Assert.Single catches a duplicate share.
				Thread.Sleep(1000);
				Assert.Equal("Embed", Assert.Single(UsageService.Received)["shareType"]);
			}
		}
	}
}
