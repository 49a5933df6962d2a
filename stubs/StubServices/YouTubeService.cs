/*
 * Stand-in for the YouTube API that the Google.GData stand-in calls, under /youtube/: accounts/ClientLogin (form
 * Email, Passwd → "Auth=<token>", or 403 "Error=BadAuthentication"; the stand-in has no sign-up, so an account is
 * made at its first login and later logins must give its password), feeds/api/users/default/uploads (POST a form
 * with title and video → 201 and the Atom entry; GET or DELETE .../uploads/{id}, for the token's own videos), and
 * watch?v={id}, the watch page serving the video.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.StaticFiles;

namespace StubServices
{
	/// <summary>
	/// Accounts, tokens and videos live in memory under a lock on the instance, and video files go
	/// under data/youtube. Tokens never expire, and a token reaches only its own user's videos.
	/// </summary>
	public class YouTubeService
	{
		private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
		private static readonly XNamespace Yt = "http://gdata.youtube.com/schemas/2007";

		private class Video
		{
			public string Owner;
			public string Title;
			public string FileName;
		}

		private readonly string _videoDirectory;
		private readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _tokenUsers = new Dictionary<string, string>();
		private readonly Dictionary<string, Video> _videos = new Dictionary<string, Video>();

		private YouTubeService(string videoDirectory)
		{
			_videoDirectory = videoDirectory;
		}

		public static void Map(WebApplication app, string dataDirectory)
		{
			YouTubeService service = new YouTubeService(Directory.CreateDirectory(Path.Combine(dataDirectory, "youtube")).FullName);
			app.MapPost("/youtube/accounts/ClientLogin", service.Login);
			app.MapPost("/youtube/feeds/api/users/default/uploads", service.Upload);
			app.MapGet("/youtube/feeds/api/users/default/uploads/{id}", service.GetEntry);
			app.MapDelete("/youtube/feeds/api/users/default/uploads/{id}", service.Delete);
			app.MapGet("/youtube/watch", service.Watch);
		}

		private async Task<IResult> Login(HttpRequest request)
		{
			IFormCollection form = await request.ReadFormAsync();
			string user = form["Email"];
			string password = form["Passwd"];
			lock (this)
			{
				if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password) || !_passwords.TryAdd(user, password) && _passwords[user] != password)
				{
					return Results.Text("Error=BadAuthentication\n", statusCode: StatusCodes.Status403Forbidden);
				}
				string token = Guid.NewGuid().ToString("N");
				_tokenUsers[token] = user;
				// A successful real ClientLogin also answers SID and LSID lines before the Auth
				// line; this stub answers only Auth.
				return Results.Text("Auth=" + token + "\n");
			}
		}

		private async Task<IResult> Upload(HttpRequest request)
		{
			request.HttpContext.Features.Get<IHttpMaxRequestBodySizeFeature>().MaxRequestBodySize = null;
			IFormCollection form = await request.ReadFormAsync();
			IFormFile file = form.Files["video"];
			lock (this)
			{
				string user = UserOf(request);
				if (user == null)
				{
					return Results.Unauthorized();
				}
				if (file == null)
				{
					return Results.BadRequest("No video");
				}
				string id = Guid.NewGuid().ToString("N").Substring(0, 11);
				Video video = new Video { Owner = user, Title = form["title"], FileName = id + Path.GetExtension(file.FileName) };
				using (FileStream stream = File.Create(Path.Combine(_videoDirectory, video.FileName)))
				{
					file.CopyTo(stream);
				}
				_videos[id] = video;
				return Results.Content(Entry(request, id, video).ToString(), "application/atom+xml", null, StatusCodes.Status201Created);
			}
		}

		private IResult GetEntry(HttpRequest request, string id)
		{
			lock (this)
			{
				Video video = OwnVideo(request, id, out IResult error);
				return video == null ? error : Results.Content(Entry(request, id, video).ToString(), "application/atom+xml");
			}
		}

		private IResult Delete(HttpRequest request, string id)
		{
			lock (this)
			{
				Video video = OwnVideo(request, id, out IResult error);
				if (video == null)
				{
					return error;
				}
				_videos.Remove(id);
				File.Delete(Path.Combine(_videoDirectory, video.FileName));
				return Results.Ok();
			}
		}

		private IResult Watch(string v)
		{
			Video video;
			lock (this)
			{
				if (v == null || !_videos.TryGetValue(v, out video))
				{
					return Results.NotFound();
				}
			}
			if (!new FileExtensionContentTypeProvider().TryGetContentType(video.FileName, out string contentType))
			{
				contentType = "application/octet-stream";
			}
			return Results.Bytes(File.ReadAllBytes(Path.Combine(_videoDirectory, video.FileName)), contentType);
		}

		/// <summary>The user of the request's "Authorization: GoogleLogin auth=token" header, or null.</summary>
		private string UserOf(HttpRequest request)
		{
			string header = request.Headers.Authorization;
			const string prefix = "GoogleLogin auth=";
			if (header == null || !header.StartsWith(prefix, StringComparison.Ordinal))
			{
				return null;
			}
			_tokenUsers.TryGetValue(header.Substring(prefix.Length), out string user);
			return user;
		}

		private Video OwnVideo(HttpRequest request, string id, out IResult error)
		{
			string user = UserOf(request);
			error = user == null ? Results.Unauthorized() : Results.NotFound();
			return user != null && _videos.TryGetValue(id, out Video video) && video.Owner == user ? video : null;
		}

		private static XElement Entry(HttpRequest request, string id, Video video)
		{
			string site = request.Scheme + "://" + request.Host + request.PathBase + "/youtube/";
			return new XElement(Atom + "entry", new XAttribute(XNamespace.Xmlns + "yt", Yt),
				new XElement(Atom + "title", video.Title),
				new XElement(Atom + "link", new XAttribute("rel", "alternate"), new XAttribute("href", site + "watch?v=" + id)),
				new XElement(Atom + "link", new XAttribute("rel", "edit"), new XAttribute("href", site + "feeds/api/users/default/uploads/" + id)),
				new XElement(Yt + "videoid", id));
		}
	}
}
