/*
 * Runs FtpTarget against a real FubarDev FTP server hosted in-process on loopback, with the
 * server's files under a fresh temp root so tests can inspect the server folder directly. xUnit
 * makes a new instance per test and calls InitializeAsync before and DisposeAsync after it, so
 * each test gets its own server and port. Target builds credentials for the "captures" folder,
 * varying password and port so validation failures can be provoked.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using ObsaDex.Jing.Engine;
using Xunit;

namespace Jing.Tests
{
	/// <summary>Each test gets its own FTP server on 127.0.0.1 that lets tester/secret in.</summary>
	public class FtpTests : IAsyncLifetime
	{
		/// <summary>
		/// Only tester with secret is accepted; any other pair is an invalid login, which the
		/// validation test expects to surface as AuthenticationException.
		/// </summary>
		private class Members : IMembershipProvider
		{
			public Task<MemberValidationResult> ValidateUserAsync(string userName, string password)
			{
				if (userName == "tester" && password == "secret")
				{
					ClaimsPrincipal user = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, userName) }, "custom"));
					return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, user));
				}
				return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));
			}
		}

		private class Toast : ICaptureToast
		{
			public string Title { get; set; }
			public string NotifyText { get; set; }
			public string URL { get; set; }
		}

		private readonly string _root = Directory.CreateTempSubdirectory("ftproot").FullName;
		private readonly int _port = FreePort();
		private ServiceProvider _provider;

		/// <summary>
		/// Binding to port 0 makes the OS choose a free port, and stopping the listener releases it
		/// for the server or, in the validation test, leaves a port nothing listens on.
		/// </summary>
		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public async Task InitializeAsync()
		{
			ServiceCollection services = new ServiceCollection();
			// Options are configured before AddFtpServer and the provider is built afterwards;
			// StartAsync is awaited so the server is listening before the test runs.
			services.Configure<DotNetFileSystemOptions>(o => o.RootPath = _root);
			services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = _port; });
			services.AddFtpServer(b => b.UseDotNetFileSystem());
			services.AddSingleton<IMembershipProvider, Members>();
			_provider = services.BuildServiceProvider();
			await _provider.GetRequiredService<IFtpServerHost>().StartAsync(CancellationToken.None);
		}

		public async Task DisposeAsync()
		{
			// The host is stopped before the provider that owns it is disposed.
			await _provider.GetRequiredService<IFtpServerHost>().StopAsync(CancellationToken.None);
			await _provider.DisposeAsync();
		}

		private FtpTarget Target(string password, int port)
		{
			// Templates are saved as format strings (CustomTemplateStringUtl.PrepTemplateTextForSaving).
			return new FtpTarget { Credentials = new FtpCredentials { ServerToConnectTo = "127.0.0.1", PortToConnectTo = (uint)port, FtpDirectory = "captures", LoginToAttempt = "tester", PasswordToAttempt = password, UseCustomReturnText = true, VideoCustomTextToReturn = "http://127.0.0.1/captures/{0}" } };
		}

		private static SWFHistoryItem Recording(FtpTarget target, string content)
		{
			// The content is plain text so the uploaded file can be read back and compared; the
			// title "clip" becomes the base of the server file name.
			string recorded = Path.Combine(JingDefines.TempDirectory, Guid.NewGuid() + ".swf");
			File.WriteAllText(recorded, content);
			return new SWFHistoryItem(target, "FTP", new VideoDocument(recorded, 320, 240), "clip");
		}

		[Fact]
		public void UploadTakesAFreeNameInTheFolderReturnsTheTemplateTextAndDeleteRemovesTheFile()
		{
			string folder = Directory.CreateDirectory(Path.Combine(_root, "captures")).FullName;
			FtpTarget target = Target("secret", _port);
			SWFHistoryItem first = Recording(target, "first");
			SWFHistoryItem second = Recording(target, "second");

			// Sharing the second item twice must still leave exactly two files, with the second
			// item named clip_1.swf because clip.swf was taken.
			first.Share();
			second.Share();
			second.Share();
			Toast toast = new Toast();
			second.FillInClipboardErrorToast(toast);

			Assert.Equal(("clip.swf", "clip_1.swf"), (first.MediaIdOnServer, second.MediaIdOnServer));
			Assert.Equal("second", File.ReadAllText(Path.Combine(folder, "clip_1.swf")));
			Assert.Equal("http://127.0.0.1/captures/clip_1.swf", toast.URL);
			Assert.Equal(2, Directory.GetFiles(folder).Length);

			// Deleting the first item must remove clip.swf and leave clip_1.swf.
			first.DeleteFromTarget();
			Assert.Equal(new[] { Path.Combine(folder, "clip_1.swf") }, Directory.GetFiles(folder));
		}

		[Fact]
		public void ValidationTellsARefusedLoginFromAServerThatCannotBeReached()
		{
			// The folder is created first so that the valid login has its target directory.
			Directory.CreateDirectory(Path.Combine(_root, "captures"));
			Target("secret", _port).HardValidateCredentials();
			Assert.Throws<AuthenticationException>(() => Target("wrong", _port).HardValidateCredentials());
			// A second free port has no server, so the failure there must be a network error and
			// not an authentication error.
			Assert.Throws<NetworkException>(() => Target("secret", FreePort()).HardValidateCredentials());
		}
	}
}
