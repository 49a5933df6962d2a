/*
 * Runs the Screencast share target against a stub server, checking sign-up, login, upload,
 * repeated sharing, deletion and the error codes the service returns. Each test instance starts
 * its own stub server and points the static ScreencastApi at it in the constructor; Dispose stops
 * that server. SignUp registers the same "tess" account every time and hands back a target that
 * logs in with the password given, and UrlOf reads the shared link back through a capture toast.
 * SharePipelineTests supplies the recording and share helpers used by the second test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI;
using ObsaDex.Screencast.Api;
using StubServices;
using Xunit;

namespace Jing.Tests
{
	/// <summary>ScreencastApi.InitalizeApi is static: tests that call the service share this collection.</summary>
	[Collection("Screencast")]
	public class ScreencastTargetTests : IDisposable
	{
		/// <summary>
		/// Lets FillInCaptureToast write its values; only Title and URL are kept, and NotifyText's
		/// setter discards what it is given.
		/// </summary>
		private class Toast : ICaptureToast
		{
			public string Title { get; set; }
			public string NotifyText { set { } }
			public string URL { get; set; }
		}

		/// <summary>
		/// The stub gets a setting of 4, which is smaller than the 10-byte video uploaded in the
		/// first test.
		/// </summary>
		private readonly StubServer _server = StubServer.Start("--Screencast:MaxChunkSize=4");

		public ScreencastTargetTests()
		{
			// Must run before any ScreencastTarget call, because the API address is static and
			// each test instance has a new server.
			ScreencastApi.InitalizeApi(_server.BaseUri + "screencast/api/");
		}

		public void Dispose()
		{
			_server.Dispose();
		}

		/// <summary>
		/// Always registers "tess" with "secret1", then returns a target that logs in as "tess"
		/// with the supplied password, so "secret2" makes the login mismatch.
		/// </summary>
		private static ScreencastTarget SignUp(string passwordToLogInWith)
		{
			ScreencastTarget.CreateAccount("tess", "tess@example.org", "USA", "secret1");
			return new ScreencastTarget { Credentials = new ScreencastCredentials { EmailToAttempt = "tess", PasswordToAttempt = passwordToLogInWith } };
		}

		/// <summary>
		/// Only the URL the item writes into the toast is returned.
		/// </summary>
		private static string UrlOf(IHistoryItem item)
		{
			Toast toast = new Toast();
			item.FillInCaptureToast(toast);
			return toast.URL;
		}

		[Fact]
		public async Task SignedUpUsersVideoIsServedAtTheUrlTheTargetReturnsUntilDeleted()
		{
			ScreencastTarget target = SignUp("secret1");
			// Logging in fills in AuthCode, which the shares and the folder listing below rely on.
			target.HardValidateCredentials();
			ScreencastCredentials credentials = (ScreencastCredentials)target.Credentials;
			Assert.NotEmpty(credentials.AuthCode);

			// Bytes 0 to 9, so the download can be compared byte for byte.
			byte[] bytes = Enumerable.Range(0, 10).Select(i => (byte)i).ToArray();
			string recorded = Path.Combine(JingDefines.TempDirectory, Guid.NewGuid() + ".swf");
			File.WriteAllBytes(recorded, bytes);
			SWFHistoryItem item = new SWFHistoryItem(target, "Screencast", new VideoDocument(recorded, 320, 240), "My video");
			item.Share();
			string url = UrlOf(item);
			using HttpClient http = new HttpClient();

			Assert.Equal(bytes, await http.GetByteArrayAsync(url));
			// Sharing leaves a "Jing" folder in the account's folder list.
			Assert.Contains(ScreencastTarget.GetFolderInfoList(credentials), folder => folder.Title == "Jing");
			// A second share of the same item is expected to keep the same link.
			item.Share();
			Assert.Equal(url, UrlOf(item));

			item.DeleteFromTarget();
			// After deletion the old link answers 404.
			Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(url)).StatusCode);
		}

		[Fact]
		public async Task TheDefaultButtonFollowsTheMasterLoginAndAsksAgainOnlyWhenTheServiceForgotIt()
		{
			// Clearing the master login and the settings file makes Load start from the default
			// buttons.
			ScreencastCredentials.MasterEmail = ScreencastCredentials.MasterAuthCode = string.Empty;
			File.Delete(ProgramImpl.SettingsFile);
			ProgramImpl program = new ProgramImpl(null, null);
			program.Load();
			ScreencastTarget signUp = SignUp("secret1");
			signUp.HardValidateCredentials();
			// The master login is set only after sign-up, so it carries the auth code the service
			// just issued.
			ScreencastCredentials.MasterEmail = "tess";
			ScreencastCredentials.MasterAuthCode = ((ScreencastCredentials)signUp.Credentials).AuthCode;
			int prompts = 0;
			program.CommMgr.CredentialsRequiredEvent += (sender, args) => prompts++;
			// The first default button, which SettingsTests shows is "Screencast".
			IShareTarget button = program.PreviewWindowImpl.TargetButtonList[0].ShareTarget;
			using HttpClient http = new HttpClient();

			foreach (string title in new[] { "First", "Second" })
			{
				SWFHistoryItem item = SharePipelineTests.Recorded(title, button.Clone());
				Assert.Null(SharePipelineTests.Share(program.CommMgr, item).Error);
				// Recorded writes the title as the file's text, so the downloaded body equals the
				// title.
				Assert.Equal(title, await http.GetStringAsync(UrlOf(item)));
			}
			Assert.Equal(0, prompts);

			// With a code the service does not know, ShareAsync throws at once and the credentials
			// prompt is raised exactly once.
			ScreencastCredentials.MasterAuthCode = "forgotten";
			Assert.Throws<AuthenticationException>(() => program.CommMgr.ShareAsync(SharePipelineTests.Recorded("Third", button.Clone())));
			Assert.Equal(1, prompts);
		}

		[Fact]
		public void AWrongPasswordGivesAuthenticationException()
		{
			ScreencastTarget target = SignUp("secret2");

			Assert.Throws<AuthenticationException>(() => target.HardValidateCredentials());
		}

		[Fact]
		public void ATakenUserNameGivesTheCodeTheSignUpFormShows()
		{
			SignUp("secret1");

			// "TESS" differs from "tess" only in case, yet the test expects UserNameInUse.
			ScreencastException ex = Assert.Throws<ScreencastException>(() => ScreencastTarget.CreateAccount("TESS", "bob@example.org", "USA", "secret2"));
			Assert.Equal(ScreencastException.ErrorCode.UserNameInUse, ex.Code);
		}
	}
}
