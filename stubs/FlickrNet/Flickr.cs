// Stand-in for the FlickrNet client surface that FlickrApi, FlickrTarget and FlickrAuthDialog use (frob/token
// sign-in, photo upload with progress, info, delete, photosets). Each call is a form post to BaseUri's rest/ (or
// upload/) answered <rsp stat="ok|fail">: a fail is a FlickrApiException with Flickr's code, no answer a FlickrWebException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FlickrNet
{
	public class Flickr
	{
		public delegate void UploadProgressHandler(object sender, UploadProgressEventArgs e);

		private static readonly HttpClient Http = new HttpClient();

		/// <summary>Service address new instances take; a setting points it at StubServices.</summary>
		public static Uri DefaultBaseUri { get; set; }

		public Flickr(string apiKey)
		{
			ApiKey = apiKey;
			BaseUri = DefaultBaseUri;
		}

		public string ApiKey { get; private set; }

		public Uri BaseUri { get; set; }

		public string AuthToken { get; set; }

		public event UploadProgressHandler OnUploadProgress;

		public string AuthGetFrob()
		{
			return Call("flickr.auth.getFrob").Element("frob").Value;
		}

		/// <summary>The page where the user lets this program use the account, granting the frob.</summary>
		public string AuthCalcUrl(string frob, AuthLevel authLevel)
		{
			// The link carries no api_sig and points at BaseUri's auth/ page; FlickrNet signs this
			// URL with the shared secret and will not build it without one, and this stub never
			// takes a secret.
			return new Uri(BaseUri, "auth/?api_key=" + Uri.EscapeDataString(ApiKey) + "&perms=" + authLevel.ToString().ToLowerInvariant()
				+ "&frob=" + Uri.EscapeDataString(frob)).ToString();
		}

		public Auth AuthGetToken(string frob)
		{
			return ReadAuth(Call("flickr.auth.getToken", "frob", frob));
		}

		public Auth AuthCheckToken(string token)
		{
			return ReadAuth(Call("flickr.auth.checkToken", "auth_token", token));
		}

		/// <summary>Returns the new photo's id.</summary>
		public string UploadPicture(Stream stream, string title, string description, string tags, int isPublic, int isFamily, int isFriend, ContentType contentType, SafetyLevel safetyLevel, HiddenFromSearch hiddenFromSearch)
		{
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> parameter in Parameters("title", title, "description", description, "tags", tags,
				"is_public", Number(isPublic), "is_family", Number(isFamily), "is_friend", Number(isFriend), "content_type", Number((int)contentType),
				"safety_level", Number((int)safetyLevel), "hidden", Number((int)hiddenFromSearch)))
			{
				content.Add(new StringContent(parameter.Value ?? ""), parameter.Key);
			}
			content.Add(new ProgressContent(stream, RaiseUploadProgress), "photo", "photo");
			return Send("upload/", content).Element("photoid").Value;
		}

		public PhotoInfo PhotosGetInfo(string photoId)
		{
			XElement photo = Call("flickr.photos.getInfo", "photo_id", photoId).Element("photo");
			// Only the id and the photopage URL are read; FlickrNet's PhotoInfo carries many more
			// fields, such as title and owner, that this stub neither reads nor has.
			return new PhotoInfo
			{
				PhotoId = (string)photo.Attribute("id"),
				WebUrl = photo.Element("urls").Elements("url").First(u => (string)u.Attribute("type") == "photopage").Value
			};
		}

		public void PhotosDelete(string photoId)
		{
			Call("flickr.photos.delete", "photo_id", photoId);
		}

		public Photosets PhotosetsGetList()
		{
			Photosets sets = new Photosets();
			foreach (XElement set in Call("flickr.photosets.getList").Element("photosets").Elements("photoset"))
			{
				sets.Add(new Photoset { PhotosetId = (string)set.Attribute("id"), Title = (string)set.Element("title") });
			}
			return sets;
		}

		public Photoset PhotosetsCreate(string title, string primaryPhotoId)
		{
			XElement set = Call("flickr.photosets.create", "title", title, "primary_photo_id", primaryPhotoId).Element("photoset");
			return new Photoset { PhotosetId = (string)set.Attribute("id"), Title = title };
		}

		public void PhotosetsAddPhoto(string photosetId, string photoId)
		{
			Call("flickr.photosets.addPhoto", "photoset_id", photosetId, "photo_id", photoId);
		}

		private static string Number(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		private static Auth ReadAuth(XElement rsp)
		{
			XElement auth = rsp.Element("auth");
			return new Auth { Token = auth.Element("token").Value, User = new AuthUser { UserName = (string)auth.Element("user").Attribute("username") } };
		}

		/// <summary>The api key, the token (unless the call names one) and the call's name/value pairs.</summary>
		private List<KeyValuePair<string, string>> Parameters(params string[] namesAndValues)
		{
			List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
			// No api_sig is added to any call, whereas Flickr's API requires authenticated calls
			// to be signed with the shared secret.
			parameters.Add(new KeyValuePair<string, string>("api_key", ApiKey));
			if (!string.IsNullOrEmpty(AuthToken) && Array.IndexOf(namesAndValues, "auth_token") < 0)
			{
				parameters.Add(new KeyValuePair<string, string>("auth_token", AuthToken));
			}
			for (int i = 0; i < namesAndValues.Length; i += 2)
			{
				parameters.Add(new KeyValuePair<string, string>(namesAndValues[i], namesAndValues[i + 1]));
			}
			return parameters;
		}

		private XElement Call(string method, params string[] namesAndValues)
		{
			List<KeyValuePair<string, string>> parameters = Parameters(namesAndValues);
			parameters.Add(new KeyValuePair<string, string>("method", method));
			return Send("rest/", new FormUrlEncodedContent(parameters));
		}

		private XElement Send(string path, HttpContent content)
		{
			XElement rsp;
			try
			{
				using (HttpResponseMessage response = Http.Send(new HttpRequestMessage(HttpMethod.Post, new Uri(BaseUri, path)) { Content = content }))
				{
					if (!response.IsSuccessStatusCode)
					{
						throw new FlickrWebException("The service answered " + (int)response.StatusCode + " " + response.ReasonPhrase, null);
					}
					rsp = XElement.Load(response.Content.ReadAsStream());
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
			{
				throw new FlickrWebException(e.Message, e);
			}
			if ((string)rsp.Attribute("stat") != "ok")
			{
				XElement error = rsp.Element("err");
				throw new FlickrApiException((int)error.Attribute("code"), (string)error.Attribute("msg"));
			}
			return rsp;
		}

		private void RaiseUploadProgress(long bytesSent)
		{
			UploadProgressHandler handler = OnUploadProgress;
			if (handler != null)
			{
				// Only the bytes sent so far are reported; FlickrNet's UploadProgressEventArgs
				// also gives the total to send and a percentage.
				handler(this, new UploadProgressEventArgs(bytesSent));
			}
		}

		/// <summary>Sends a stream in blocks, telling the bytes sent so far after each.</summary>
		private class ProgressContent : HttpContent
		{
			private readonly Stream _stream;
			private readonly Action<long> _progress;

			public ProgressContent(Stream stream, Action<long> progress)
			{
				_stream = stream;
				_progress = progress;
			}

			protected override void SerializeToStream(Stream stream, TransportContext context, CancellationToken cancellationToken)
			{
				byte[] buffer = new byte[16384];
				long sent = 0;
				int read;
				while ((read = _stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					stream.Write(buffer, 0, read);
					sent += read;
					_progress(sent);
				}
			}

			protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
			{
				SerializeToStream(stream, context, CancellationToken.None);
				return Task.CompletedTask;
			}

			protected override bool TryComputeLength(out long length)
			{
				length = _stream.CanSeek ? _stream.Length - _stream.Position : 0;
				return _stream.CanSeek;
			}
		}
	}
}
