using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FlickrNet;
using Google.GData.Client;
using Google.GData.YouTube;
using ObsaDex.Jing.Engine;
using Xunit;
using StubServer = StubServices.StubServer;

namespace Jing.Tests
{
	/// <summary>The stand-ins' base URIs are static: tests that set them share this collection.</summary>
	[Collection("Flickr and YouTube services")]
	public class FlickrYouTubeApiTests
	{
		private static readonly HttpClient Http = new HttpClient();

		[Fact]
		public async Task FlickrAuthorisesUploadsFilesInAPhotosetAndDeletes()
		{
			using StubServer server = StubServer.Start();
			Flickr.DefaultBaseUri = new Uri(server.BaseUri, "flickr/");
			FlickrApi api = new FlickrApi();
			string frob = api.Flickr_AuthGetFrob();
			// The user grants the frob on the page the dialog opens (it asks for the "fresh" sign-in).
			(await Http.GetAsync(api.Flickr_AuthCalcUrl(frob, AuthLevel.Delete).Replace("/auth/", "/auth/fresh/"))).EnsureSuccessStatusCode();
			Auth auth = api.Flickr_AuthGetToken(frob);
			Assert.Equal(api.GetUsernameFromAuth(auth), api.GetUsernameFromAuth(api.Flickr_AuthCheckToken(auth.Token)));
			api.SetAuthToken(auth.Token);

			byte[] image = { 0x89, (byte)'P', (byte)'N', (byte)'G', 1, 2, 3 };
			long bytesSent = 0;
			api.OnUploadProgress += (sender, e) => bytesSent = e.BytesSent;
			string photoId = api.Flickr_UploadPicture(new MemoryStream(image), "capture", "", "", 1, 0, 0, FlickrNet.ContentType.Screenshot, SafetyLevel.Safe, HiddenFromSearch.Visible);
			Assert.Equal(image.Length, bytesSent);
			string webUrl = api.GetWebUrlFromPhotoInfo(api.Flickr_PhotosGetInfo(photoId));
			Assert.Equal(image, await Http.GetByteArrayAsync(webUrl));

			Photoset set = api.Flickr_PhotosetsCreate("Jing", photoId);
			Assert.Contains(api.Flickr_PhotosetsGetList(), s => s.PhotosetId == set.PhotosetId && s.Title == "Jing");
			string secondId = api.Flickr_UploadPicture(new MemoryStream(image), "second", "", "", 1, 0, 0, FlickrNet.ContentType.Screenshot, SafetyLevel.Safe, HiddenFromSearch.Visible);
			api.Flickr_PhotosetsAddPhoto(set.PhotosetId, secondId);
			Assert.Equal(3, Assert.Throws<FlickrApiException>(() => api.Flickr_PhotosetsAddPhoto(set.PhotosetId, secondId)).Code);

			api.Flickr_PhotosDelete(photoId);
			Assert.Equal(1, Assert.Throws<FlickrApiException>(() => api.Flickr_PhotosGetInfo(photoId)).Code);
			Assert.Equal(HttpStatusCode.NotFound, (await Http.GetAsync(webUrl)).StatusCode);
		}

		[Fact]
		public async Task YouTubeUploadServesTheVideoAndDeleteRemovesIt()
		{
			using StubServer server = StubServer.Start();
			YouTubeService.DefaultBaseUri = new Uri(server.BaseUri, "youtube/");
			YouTubeApi api = new YouTubeApi();
			api.SetYouTubeAccount("someone", "secret");
			string file = Path.Combine(Directory.CreateTempSubdirectory("JingTests").FullName, "capture.mp4");
			byte[] video = new byte[40000];
			new Random(1).NextBytes(video);
			File.WriteAllBytes(file, video);

			YouTubeEntry entry = api.YouTubeService_Upload(new YouTubeEntry { Title = "capture", MediaFilePath = file });
			Assert.Equal(video, await Http.GetByteArrayAsync(entry.WatchPage));
			Assert.Equal(entry.EditUri, api.GetVideoEntry(entry.VideoId).EditUri);

			api.YouTubeService_Delete(entry.EditUri);
			Assert.Equal(HttpStatusCode.NotFound, (await Http.GetAsync(entry.WatchPage)).StatusCode);
			Assert.Throws<GDataRequestException>(() => api.GetVideoEntry(entry.VideoId));
		}

		[Fact]
		public void ServiceErrorsComeAsTheClientLibrariesThrowThem()
		{
			using StubServer server = StubServer.Start();
			YouTubeService.DefaultBaseUri = new Uri(server.BaseUri, "youtube/");
			YouTubeApi youTube = new YouTubeApi();
			youTube.SetYouTubeAccount("someone", "secret");
			youTube.YouTubeService_QueryAuthenticationToken();
			youTube.SetYouTubeAccount("someone", "wrong");
			Assert.Throws<InvalidCredentialsException>(() => youTube.YouTubeService_QueryAuthenticationToken());

			Flickr.DefaultBaseUri = new Uri(server.BaseUri, "flickr/");
			FlickrApi flickr = new FlickrApi();
			// 108: the user did not authorise the frob; 98: the token is not (or no longer) valid.
			Assert.Equal(108, Assert.Throws<FlickrApiException>(() => flickr.Flickr_AuthGetToken(flickr.Flickr_AuthGetFrob())).Code);
			Assert.Equal(98, Assert.Throws<FlickrApiException>(() => flickr.Flickr_AuthCheckToken("removed")).Code);
			Flickr.DefaultBaseUri = new Uri("http://127.0.0.1:1/");
			Assert.Throws<FlickrWebException>(() => new FlickrApi().Flickr_AuthGetFrob());
		}
	}
}
