// Stand-in for the FlickrNet client surface that FlickrApi, FlickrTarget and FlickrAuthDialog use (frob/token
// sign-in, photo upload, info, delete, photosets). The calls are declared only; they are to talk HTTP to BaseUri.
using System;
using System.IO;

namespace FlickrNet
{
	public class Flickr
	{
		public delegate void UploadProgressHandler(object sender, UploadProgressEventArgs e);

		/// <summary>Service address new instances take; a setting points it at StubServices.</summary>
		public static Uri DefaultBaseUri { get; set; }

		public Flickr(string apiKey, string sharedSecret)
		{
			ApiKey = apiKey;
			SharedSecret = sharedSecret;
			BaseUri = DefaultBaseUri;
		}

		public string ApiKey { get; private set; }

		public string SharedSecret { get; private set; }

		public Uri BaseUri { get; set; }

		public string AuthToken { get; set; }

		public event UploadProgressHandler OnUploadProgress;

		public string AuthGetFrob()
		{
			throw new NotImplementedException();
		}

		public string AuthCalcUrl(string frob, AuthLevel authLevel)
		{
			throw new NotImplementedException();
		}

		public Auth AuthGetToken(string frob)
		{
			throw new NotImplementedException();
		}

		public Auth AuthCheckToken(string token)
		{
			throw new NotImplementedException();
		}

		/// <summary>Returns the new photo's id.</summary>
		public string UploadPicture(Stream stream, string title, string description, string tags, int isPublic, int isFamily, int isFriend, ContentType contentType, SafetyLevel safetyLevel, HiddenFromSearch hiddenFromSearch)
		{
			throw new NotImplementedException();
		}

		public PhotoInfo PhotosGetInfo(string photoId)
		{
			throw new NotImplementedException();
		}

		public void PhotosDelete(string photoId)
		{
			throw new NotImplementedException();
		}

		public Photosets PhotosetsGetList()
		{
			throw new NotImplementedException();
		}

		public Photoset PhotosetsCreate(string title, string primaryPhotoId)
		{
			throw new NotImplementedException();
		}

		public void PhotosetsAddPhoto(string photosetId, string photoId)
		{
			throw new NotImplementedException();
		}

		private void RaiseUploadProgress(long bytesSent)
		{
			UploadProgressHandler handler = OnUploadProgress;
			if (handler != null)
			{
				handler(this, new UploadProgressEventArgs(bytesSent));
			}
		}
	}
}
