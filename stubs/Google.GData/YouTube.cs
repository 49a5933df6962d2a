// Stand-in for the Google.GData.YouTube video entry and service that IYouTubeApi and AsyncTaskId name: ClientLogin
// sign-in, upload (also on another thread, with progress, completion and cancel), entry query and delete, over HTTP
// to BaseUri. Wrong user or password → InvalidCredentialsException; an error answer or none → GDataRequestException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Google.GData.Client;

namespace Google.GData.YouTube
{
	public class YouTubeEntry
	{
		public string VideoId { get; set; }

		/// <summary>
		/// Title is a plain string here; in the library an entry's Title is an AtomTextConstruct
		/// whose Text holds the words.
		/// </summary>
		public string Title { get; set; }

		public string Description { get; set; }

		public string Keywords { get; set; }

		/// <summary>The local video file to upload.</summary>
		public string MediaFilePath { get; set; }

		/// <summary>The page where the video is watched.</summary>
		public Uri WatchPage { get; set; }

		/// <summary>The entry's own address, for Delete.</summary>
		public Uri EditUri { get; set; }
	}

	public class YouTubeService
	{
		private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
		private static readonly XNamespace Yt = "http://gdata.youtube.com/schemas/2007";
		private static readonly HttpClient Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		private readonly Dictionary<object, CancellationTokenSource> _uploads = new Dictionary<object, CancellationTokenSource>();
		private string _userName;
		private string _password;
		private string _authToken;

		/// <summary>Service address new instances take; a setting points it at StubServices.</summary>
		public static Uri DefaultBaseUri { get; set; }

		public YouTubeService()
		{
			BaseUri = DefaultBaseUri;
		}

		public Uri BaseUri { get; set; }

		public event AsyncOperationProgressEventHandler AsyncOperationProgress;

		public event AsyncOperationCompletedEventHandler AsyncOperationCompleted;

		public void SetUserCredentials(string userName, string password)
		{
			_userName = userName;
			_password = password;
			_authToken = null;
		}

		/// <summary>Signs in with the credentials set (once) and returns the token.</summary>
		public string QueryAuthenticationToken()
		{
			if (_authToken == null)
			{
				FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "Email", _userName ?? "" }, { "Passwd", _password ?? "" }, { "service", "youtube" } });
				using (HttpResponseMessage response = Send(new HttpRequestMessage(HttpMethod.Post, new Uri(BaseUri, "accounts/ClientLogin")) { Content = form }, CancellationToken.None))
				{
					_authToken = new StreamReader(response.Content.ReadAsStream()).ReadToEnd().Split('\n').First(line => line.StartsWith("Auth=", StringComparison.Ordinal)).Substring(5);
				}
			}
			return _authToken;
		}

		public YouTubeEntry GetVideoEntry(string videoId)
		{
			return ReadEntry(SendSignedIn(HttpMethod.Get, new Uri(BaseUri, "feeds/api/users/default/uploads/" + Uri.EscapeDataString(videoId)), null, CancellationToken.None));
		}

		public YouTubeEntry Upload(YouTubeEntry entry)
		{
			return Upload(entry, null, CancellationToken.None);
		}

		/// <summary>Uploads on another thread; progress and completion carry userState and come on the caller's context.</summary>
		public void UploadAsync(YouTubeEntry entry, object userState)
		{
			SynchronizationContext context = SynchronizationContext.Current;
			CancellationTokenSource cancel = new CancellationTokenSource();
			lock (_uploads)
			{
				_uploads[userState] = cancel;
			}
			Task.Run(() =>
			{
				YouTubeEntry uploaded = null;
				Exception error = null;
				try
				{
					uploaded = Upload(entry, percentage => Raise(context, () => RaiseProgress(percentage, userState)), cancel.Token);
				}
				catch (Exception e)
				{
					error = e;
				}
				lock (_uploads)
				{
					_uploads.Remove(userState);
				}
				bool cancelled = cancel.IsCancellationRequested;
				Raise(context, () => RaiseCompleted(cancelled ? null : uploaded, cancelled ? null : error, cancelled, userState));
			});
		}

		public void CancelAsync(object userState)
		{
			lock (_uploads)
			{
				if (_uploads.TryGetValue(userState, out CancellationTokenSource cancel))
				{
					cancel.Cancel();
				}
			}
		}

		public void Delete(Uri editUri)
		{
			SendSignedIn(HttpMethod.Delete, editUri, null, CancellationToken.None).Dispose();
		}

		private YouTubeEntry Upload(YouTubeEntry entry, Action<int> progress, CancellationToken cancel)
		{
			using (FileStream file = File.OpenRead(entry.MediaFilePath))
			{
				MultipartFormDataContent content = new MultipartFormDataContent();
				content.Add(new StringContent(entry.Title ?? ""), "title");
				content.Add(new StringContent(entry.Description ?? ""), "description");
				content.Add(new StringContent(entry.Keywords ?? ""), "keywords");
				content.Add(new ProgressContent(file, progress), "video", Path.GetFileName(entry.MediaFilePath));
				// The video goes up as a multipart form with plain title, description and keywords
				// fields; the library instead posts an Atom entry and the media together in a
				// multipart/related body.
				return ReadEntry(SendSignedIn(HttpMethod.Post, new Uri(BaseUri, "feeds/api/users/default/uploads"), content, cancel));
			}
		}

		private HttpResponseMessage SendSignedIn(HttpMethod method, Uri uri, HttpContent content, CancellationToken cancel)
		{
			HttpRequestMessage request = new HttpRequestMessage(method, uri) { Content = content };
			request.Headers.Authorization = new AuthenticationHeaderValue("GoogleLogin", "auth=" + QueryAuthenticationToken());
			return Send(request, cancel);
		}

		private static HttpResponseMessage Send(HttpRequestMessage request, CancellationToken cancel)
		{
			HttpResponseMessage response;
			try
			{
				response = Http.Send(request, cancel);
			}
			catch (Exception e) when (e is HttpRequestException || e is IOException || e is OperationCanceledException && !cancel.IsCancellationRequested)
			{
				throw new GDataRequestException("No answer from " + request.RequestUri, e);
			}
			if (!response.IsSuccessStatusCode)
			{
				using (response)
				{
					string message = new StreamReader(response.Content.ReadAsStream()).ReadToEnd().Trim();
					// Only a 403 whose whole trimmed body is exactly Error=BadAuthentication
					// becomes InvalidCredentialsException; any other ClientLogin refusal, such as
					// CaptchaRequired, comes out here as a plain GDataRequestException.
					if (response.StatusCode == HttpStatusCode.Forbidden && message == "Error=BadAuthentication")
					{
						throw new InvalidCredentialsException(message);
					}
					throw new GDataRequestException((int)response.StatusCode + " " + message, null);
				}
			}
			return response;
		}

		private static YouTubeEntry ReadEntry(HttpResponseMessage response)
		{
			using (response)
			{
				XElement entry = XElement.Load(response.Content.ReadAsStream());
				return new YouTubeEntry
				{
					VideoId = (string)entry.Element(Yt + "videoid"),
					Title = (string)entry.Element(Atom + "title"),
					WatchPage = new Uri((string)entry.Elements(Atom + "link").First(l => (string)l.Attribute("rel") == "alternate").Attribute("href")),
					EditUri = new Uri((string)entry.Elements(Atom + "link").First(l => (string)l.Attribute("rel") == "edit").Attribute("href"))
				};
			}
		}

		private static void Raise(SynchronizationContext context, Action raise)
		{
			if (context == null)
			{
				raise();
			}
			else
			{
				context.Post(state => raise(), null);
			}
		}

		private void RaiseProgress(int percentage, object userState)
		{
			AsyncOperationProgressEventHandler handler = AsyncOperationProgress;
			if (handler != null)
			{
				handler(this, new AsyncOperationProgressEventArgs(percentage, userState));
			}
		}

		private void RaiseCompleted(YouTubeEntry entry, Exception error, bool cancelled, object userState)
		{
			AsyncOperationCompletedEventHandler handler = AsyncOperationCompleted;
			if (handler != null)
			{
				handler(this, new AsyncOperationCompletedEventArgs(entry, error, cancelled, userState));
			}
		}

		/// <summary>Sends a file in blocks, telling each new whole percentage sent.</summary>
		private class ProgressContent : HttpContent
		{
			private readonly Stream _stream;
			private readonly Action<int> _progress;

			public ProgressContent(Stream stream, Action<int> progress)
			{
				_stream = stream;
				_progress = progress;
			}

			protected override void SerializeToStream(Stream stream, TransportContext context, CancellationToken cancellationToken)
			{
				byte[] buffer = new byte[16384];
				long sent = 0;
				int lastPercentage = -1;
				int read;
				while ((read = _stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					cancellationToken.ThrowIfCancellationRequested();
					stream.Write(buffer, 0, read);
					sent += read;
					int percentage = (int)(sent * 100 / _stream.Length);
					if (_progress != null && percentage != lastPercentage)
					{
						_progress(percentage);
					}
					lastPercentage = percentage;
				}
			}

			protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
			{
				SerializeToStream(stream, context, CancellationToken.None);
				return Task.CompletedTask;
			}

			protected override bool TryComputeLength(out long length)
			{
				length = _stream.Length;
				return true;
			}
		}
	}
}
