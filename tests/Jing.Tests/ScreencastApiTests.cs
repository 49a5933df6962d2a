using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using ObsaDex.Jing.Engine;
using ObsaDex.Screencast.Api;
using ObsaDex.Screencast.Api.Auth;
using ObsaDex.Screencast.Api.Enumerations;
using ObsaDex.Screencast.Api.User;
using StubServices;
using Xunit;

namespace Jing.Tests
{
	/// <summary>ScreencastApi.InitalizeApi is static: tests that call the service share this collection.</summary>
	[Collection("Screencast")]
	public class ScreencastApiTests : IDisposable
	{
		private readonly StubServer _server = StubServer.Start("--Screencast:MaxChunkSize=4");
		private readonly ScreencastApi _api = new ScreencastApi();

		public ScreencastApiTests()
		{
			ScreencastApi.InitalizeApi(_server.BaseUri + "screencast/api/");
		}

		public void Dispose()
		{
			_server.Dispose();
		}

		private string SignUpAndLogIn()
		{
			_api.Admin_User_Create("ann", "ann@example.org", "USA", "secret1", AccountAccessLevel.User, AccountLevel.Free);
			return _api.Auth_GetCode("ann@example.org", "secret1", PasswordEncryption.None);
		}

		[Fact]
		public void SignUpThenLoginGivesAnAuthCode()
		{
			string authCode = SignUpAndLogIn();

			Assert.True(_api.Auth_CheckCode(authCode).IsValid);
			Assert.Equal("ann", _api.User_GetInfo(new AccountIdentifier("ann"), authCode).UserName);
		}

		[Fact]
		public void ATakenUserNameIsRefusedWithItsCode()
		{
			SignUpAndLogIn();

			ScreencastException ex = Assert.Throws<ScreencastException>(() => _api.Admin_User_Create("ANN", "bob@example.org", "USA", "secret2", AccountAccessLevel.User, AccountLevel.Free));
			Assert.Equal(ScreencastException.ErrorCode.UserNameInUse, ex.Code);
		}

		[Fact]
		public void AWrongPasswordGivesAuthenticationException()
		{
			SignUpAndLogIn();

			Assert.Throws<AuthenticationException>(() => _api.Auth_GetCode("ann", "secret2", PasswordEncryption.None));
		}

		[Fact]
		public void AChunkedUploadIntoAFolderIsServedAtItsUrlUntilDeleted()
		{
			string authCode = SignUpAndLogIn();
			string folder = _api.MediaGroup_Create("Jing", string.Empty, authCode);
			string set = _api.MediaSet_Create("capture", string.Empty, authCode);
			_api.MediaGroup_AddMediaSet(folder, set, authCode);
			byte[] bytes = Enumerable.Range(0, 10).Select(i => (byte)i).ToArray();
			string media = _api.Upload_BeginUpload(bytes.Length, "capture.png", set, 2, 5, authCode);
			int chunk = _api.Upload_GetMaxChunkSize();
			using (MemoryStream file = new MemoryStream(bytes))
			{
				for (long offset = 0; offset < bytes.Length; offset += chunk)
				{
					_api.Upload_AppendData(media, (int)Math.Min(chunk, bytes.Length - offset), offset, file, authCode);
				}
			}
			_api.MediaSet_SetDefaultMedia(set, media, "capture.png", 2, 5, 0, authCode);
			string url = _api.MediaSet_GetUrl(set, folder, authCode);
			using HttpClient http = new HttpClient();

			Assert.Equal(bytes, http.GetByteArrayAsync(url).Result);
			Assert.Contains(url, _api.Media_GetEmbedCode(media, folder, string.Empty, authCode));
			Assert.Single(_api.MediaGroup_GetList(new AccountIdentifier("ann"), set, 0, 0, "Title", string.Empty, true, authCode));

			Assert.True(_api.MediaSet_Delete(set, authCode));
			Assert.Equal(System.Net.HttpStatusCode.NotFound, http.GetAsync(url).Result.StatusCode);
			Assert.Throws<ScreencastException>(() => _api.MediaSet_GetInfo(set, authCode));
		}
	}
}
