using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FlickrNet;
using Google.GData.YouTube;
using ObsaDex.Jing.Engine;
using Xunit;
using StubServer = StubServices.StubServer;

namespace Jing.Tests
{
	/// <summary>The stand-ins' base URIs are static: tests that set them share this collection.</summary>
	[Collection("Flickr and YouTube services")]
	public class FlickrYouTubeTargetTests
	{
		private static readonly HttpClient Http = new HttpClient();
		private static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 1, 2, 3 };

		private class UnpaidRecordQuery : IPurchaseRecordQuery
		{
			public Uri RecordLocation { get { return null; } }
			public PurchaseRecord GetLatestRecord(string userId) { return null; }
		}

		private class Toast : ICaptureToast
		{
			public string Title { get; set; }
			public string NotifyText { get; set; }
			public string URL { get; set; }
		}

		/// <summary>
		/// An image item as the data store loads it (making one from a bitmap needs WPF); Flickr takes images only.
		/// </summary>
		private static IHistoryItem StoredImage()
		{
			string id = Guid.NewGuid().ToString();
			File.WriteAllBytes(Path.Combine(HistoryItemBase.DataStoreDirectory, id + ".png"), Png);
			string metadata = Path.Combine(Directory.CreateTempSubdirectory("JingTests").FullName, id + ImageHistoryItem.MetadataFileExtension);
			File.WriteAllText(metadata, "<HistoryItem Version='1' Title='capture' DateCreated='2024-05-01T10:00:00' TargetButtonName='Flickr' MediaIdOnServer=''>"
				+ "<ContentDocument Version='1' MediaId='" + id + "' MediaFileExtension='.png' DateCreated='2024-05-01T10:00:00' Width='1' Height='1'/></HistoryItem>");
			return HistoryItemBase.LoadItem(metadata);
		}

		[Fact]
		public async Task FlickrTargetAuthorisesSharesIntoThePhotosetAndDeletes()
		{
			using StubServer server = StubServer.Start();
			Flickr.DefaultBaseUri = new Uri(server.BaseUri, "flickr/");
			FlickrTarget target = new FlickrTarget();
			FlickrCredentials credentials = (FlickrCredentials)target.Credentials;
			credentials.PhotosetTitle = "Captures";
			// The user grants access on the page the authorisation dialog opens.
			(await Http.GetAsync(target.GetUrlForAuth())).EnsureSuccessStatusCode();
			target.GetUpdatedAuthToken();

			IHistoryItem first = StoredImage(), second = StoredImage();
			target.UploadItem(first);
			target.UploadItem(second);
			Toast toast = new Toast();
			target.FillInCaptureToast(toast);
			Assert.Equal(Png, await Http.GetByteArrayAsync(toast.URL));

			// The first upload made the set, the second went into it: adding either again is error 3.
			FlickrApi api = new FlickrApi();
			api.SetAuthToken(credentials.AuthToken);
			Assert.Equal("Captures", Assert.Single(api.Flickr_PhotosetsGetList()).Title);
			Assert.All(new[] { first, second }, item => Assert.Equal(3, Assert.Throws<FlickrApiException>(() => api.Flickr_PhotosetsAddPhoto(credentials.PhotosetId, item.MediaIdOnServer)).Code));

			target.DeleteItem(second.MediaIdOnServer);
			Assert.Equal(HttpStatusCode.NotFound, (await Http.GetAsync(toast.URL)).StatusCode);
		}

		[Fact]
		public void FlickrFaultsComeAsTheShareErrors()
		{
			using StubServer server = StubServer.Start();
			Flickr.DefaultBaseUri = new Uri(server.BaseUri, "flickr/");
			// A new button's settings panel authorises a target it gives no credentials.
			FlickrTarget target = new FlickrTarget { Credentials = null };
			target.GetUrlForAuth();
			// 108: the user did not authorise in the browser (the dialog says so).
			Assert.Equal(108, Assert.Throws<FlickrApiException>(() => target.GetUpdatedAuthToken()).Code);
			// A removed authorisation: the share pipeline prompts for a new one.
			((FlickrCredentials)target.Credentials).AuthToken = "removed";
			Assert.Throws<AuthenticationException>(() => target.UploadItem(StoredImage()));

			Flickr.DefaultBaseUri = new Uri("http://127.0.0.1:1/");
			Assert.Throws<NetworkException>(() => new FlickrTarget { Credentials = target.Credentials.Clone() }.HardValidateCredentials());
		}

		[Fact]
		public async Task YouTubeTargetSharesTheVideoAndDeletesIt()
		{
			using StubServer server = StubServer.Start();
			YouTubeService.DefaultBaseUri = new Uri(server.BaseUri, "youtube/");
			YouTubeTarget target = new YouTubeTarget { Credentials = new YouTubeCredentials { LoginToAttempt = "someone", PasswordToAttempt = "secret" } };
			string recorded = Path.Combine(JingDefines.TempDirectory, Guid.NewGuid() + ".mp4");
			File.WriteAllBytes(recorded, Mp4FastStartTests.SlowStartMp4(out _, out _));
			MP4HistoryItem item = new MP4HistoryItem(target, "YouTube", new VideoDocument(recorded, 320, 240), "My video");
			byte[] video = File.ReadAllBytes(item.ContentDocument.FullPathToMediaFile);
			ScreencastCredentials.MasterEmail = "master@example.com";
			ScreencastCredentials.MasterAuthCode = "code";

			// YouTube is Pro only: a Free account is refused, a paid record (set by the test) shares.
			new AccountStatusChecker(new UnpaidRecordQuery()).CheckStatus();
			Assert.Throws<UserAccountExpiredException>(() => item.Share());
			new AccountStatusChecker(new VideoCaptureTests.PaidRecordQuery()).CheckStatus();
			item.Share();
			Toast toast = new Toast();
			item.FillInCaptureToast(toast);
			Assert.Equal(video, await Http.GetByteArrayAsync(toast.URL));

			YouTubeTarget wrongPassword = new YouTubeTarget { Credentials = new YouTubeCredentials { LoginToAttempt = "someone", PasswordToAttempt = "wrong" } };
			Assert.Throws<AuthenticationException>(() => wrongPassword.HardValidateCredentials());

			item.DeleteFromTarget();
			Assert.Equal(HttpStatusCode.NotFound, (await Http.GetAsync(toast.URL)).StatusCode);

			YouTubeService.DefaultBaseUri = new Uri("http://127.0.0.1:1/");
			Assert.Throws<NetworkException>(() => new YouTubeTarget { Credentials = target.Credentials }.HardValidateCredentials());
		}
	}
}
