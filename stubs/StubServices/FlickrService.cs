/*
 * Stand-in for the Flickr REST API that the FlickrNet stand-in calls, under /flickr/: rest/ (form posts with a
 * method, answered <rsp stat="ok|fail"> with Flickr's error codes), upload/, the sign-in page auth/ (and auth/fresh/)
 * where the site's one signed-in user grants a frob by opening it, and photos/{id}, the photo's page serving its bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServices
{
	public class FlickrService
	{
		private const string UserName = "jinguser";

		private class Photoset
		{
			public string Title;
			public List<string> PhotoIds = new List<string>();
		}

		private readonly string _photoDirectory;
		private readonly Dictionary<string, bool> _frobGranted = new Dictionary<string, bool>();
		private readonly HashSet<string> _tokens = new HashSet<string>();
		private readonly HashSet<string> _photoIds = new HashSet<string>();
		private readonly Dictionary<string, Photoset> _photosets = new Dictionary<string, Photoset>();
		private int _lastId;

		private FlickrService(string photoDirectory)
		{
			_photoDirectory = photoDirectory;
		}

		public static void Map(WebApplication app, string dataDirectory)
		{
			FlickrService service = new FlickrService(Directory.CreateDirectory(Path.Combine(dataDirectory, "flickr")).FullName);
			app.MapPost("/flickr/rest", service.Rest);
			app.MapPost("/flickr/upload", service.Upload);
			app.MapGet("/flickr/auth", service.Grant);
			app.MapGet("/flickr/auth/fresh", service.Grant);
			app.MapGet("/flickr/photos/{id}", service.GetPhoto);
		}

		private IResult Grant(string frob)
		{
			lock (this)
			{
				if (frob == null || !_frobGranted.ContainsKey(frob))
				{
					return Results.NotFound("Invalid frob");
				}
				_frobGranted[frob] = true;
				return Results.Text(UserName + " has let the program use this account. You may close this page.");
			}
		}

		private IResult GetPhoto(string id)
		{
			lock (this)
			{
				if (!_photoIds.Contains(id))
				{
					return Results.NotFound();
				}
			}
			byte[] bytes = File.ReadAllBytes(Path.Combine(_photoDirectory, id));
			return Results.Bytes(bytes, bytes.Length > 0 && bytes[0] == 0x89 ? "image/png" : "image/jpeg");
		}

		private async Task<IResult> Upload(HttpRequest request)
		{
			IFormCollection form = await request.ReadFormAsync();
			IFormFile photo = form.Files["photo"];
			lock (this)
			{
				if (!_tokens.Contains(form["auth_token"].ToString()))
				{
					return Fail(98, "Invalid auth token");
				}
				if (photo == null)
				{
					return Fail(2, "No photo specified");
				}
				string id = NewId();
				using (FileStream file = File.Create(Path.Combine(_photoDirectory, id)))
				{
					photo.CopyTo(file);
				}
				_photoIds.Add(id);
				return Ok(new XElement("photoid", id));
			}
		}

		private async Task<IResult> Rest(HttpRequest request)
		{
			IFormCollection form = await request.ReadFormAsync();
			// No api_key or api_sig is read or checked, so calls that Flickr rejects for a missing
			// or wrong key or signature succeed in this stub.
			string method = form["method"];
			string photoId = form["photo_id"];
			lock (this)
			{
				if (method == "flickr.auth.getFrob")
				{
					string frob = Guid.NewGuid().ToString("N");
					_frobGranted[frob] = false;
					return Ok(new XElement("frob", frob));
				}
				if (method == "flickr.auth.getToken")
				{
					string frob = form["frob"];
					if (frob == null || !_frobGranted.TryGetValue(frob, out bool granted) || !granted)
					{
						return Fail(108, "Invalid frob");
					}
					_frobGranted.Remove(frob);
					string newToken = Guid.NewGuid().ToString("N");
					_tokens.Add(newToken);
					return Ok(Auth(newToken));
				}
				string token = form["auth_token"];
				if (token == null || !_tokens.Contains(token))
				{
					return Fail(98, "Invalid auth token");
				}
				switch (method)
				{
					case "flickr.auth.checkToken":
						return Ok(Auth(token));
					case "flickr.photos.getInfo":
						if (!_photoIds.Contains(photoId))
						{
							return Fail(1, "Photo not found");
						}
						string page = request.Scheme + "://" + request.Host + request.PathBase + "/flickr/photos/" + photoId;
						// Only the photo's id and its photopage URL are returned, where Flickr's
						// getInfo answer also carries the owner, title, dates and other fields.
						return Ok(new XElement("photo", new XAttribute("id", photoId),
							new XElement("urls", new XElement("url", new XAttribute("type", "photopage"), page))));
					case "flickr.photos.delete":
						if (!_photoIds.Remove(photoId))
						{
							return Fail(1, "Photo not found");
						}
						File.Delete(Path.Combine(_photoDirectory, photoId));
						foreach (Photoset set in _photosets.Values)
						{
							set.PhotoIds.Remove(photoId);
						}
						return Ok();
					case "flickr.photosets.getList":
						// Every set is listed with just its id and title, whoever asks, where
						// Flickr also reports counts and other fields for each set.
						return Ok(new XElement("photosets", _photosets.Select(s => new XElement("photoset",
							new XAttribute("id", s.Key), new XElement("title", s.Value.Title)))));
					case "flickr.photosets.create":
						photoId = form["primary_photo_id"];
						if (!_photoIds.Contains(photoId))
						{
							return Fail(2, "Photo not found");
						}
						string setId = NewId();
						_photosets[setId] = new Photoset { Title = form["title"], PhotoIds = { photoId } };
						return Ok(new XElement("photoset", new XAttribute("id", setId)));
					case "flickr.photosets.addPhoto":
						if (!_photosets.TryGetValue(form["photoset_id"].ToString(), out Photoset photoset))
						{
							return Fail(1, "Photoset not found");
						}
						if (!_photoIds.Contains(photoId))
						{
							return Fail(2, "Photo not found");
						}
						if (photoset.PhotoIds.Contains(photoId))
						{
							return Fail(3, "Photo already in set");
						}
						photoset.PhotoIds.Add(photoId);
						return Ok();
					default:
						return Fail(112, "Method \"" + method + "\" not found");
				}
			}
		}

		private string NewId()
		{
			return (++_lastId).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		private static XElement Auth(string token)
		{
			return new XElement("auth", new XElement("token", token), new XElement("user", new XAttribute("username", UserName)));
		}

		private static IResult Ok(params XElement[] content)
		{
			return Results.Content(new XElement("rsp", new XAttribute("stat", "ok"), content).ToString(), "text/xml");
		}

		private static IResult Fail(int code, string message)
		{
			return Results.Content(new XElement("rsp", new XAttribute("stat", "fail"),
				new XElement("err", new XAttribute("code", code), new XAttribute("msg", message))).ToString(), "text/xml");
		}
	}
}
