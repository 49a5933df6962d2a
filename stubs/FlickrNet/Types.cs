// Stand-in for the FlickrNet data, enum and exception types that FlickrApi, FlickrTarget and FlickrAuthDialog name.
using System;
using System.Collections.ObjectModel;

namespace FlickrNet
{
	public enum AuthLevel
	{
		Read,
		Write,
		Delete
	}

	public enum ContentType
	{
		Photo = 1,
		Screenshot = 2,
		Other = 3
	}

	public enum SafetyLevel
	{
		Safe = 1,
		Moderate = 2,
		Restricted = 3
	}

	public enum HiddenFromSearch
	{
		Visible = 1,
		Hidden = 2
	}

	public class UploadProgressEventArgs : EventArgs
	{
		public UploadProgressEventArgs(long bytesSent)
		{
			BytesSent = bytesSent;
		}

		public long BytesSent { get; private set; }
	}

	public class AuthUser
	{
		public string UserName { get; set; }
	}

	public class Auth
	{
		public string Token { get; set; }

		public AuthUser User { get; set; }
	}

	public class PhotoInfo
	{
		public string PhotoId { get; set; }

		/// <summary>The photo's page on the site.</summary>
		public string WebUrl { get; set; }
	}

	public class Photoset
	{
		public string PhotosetId { get; set; }

		public string Title { get; set; }
	}

	public class Photosets : Collection<Photoset>
	{
	}

	public class FlickrException : Exception
	{
		public FlickrException(string message)
			: base(message)
		{
		}

		public FlickrException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>The service answered with an error code.</summary>
	public class FlickrApiException : FlickrException
	{
		public FlickrApiException(int code, string message)
			: base(message)
		{
			Code = code;
		}

		public int Code { get; private set; }
	}

	/// <summary>No answer could be had from the service.</summary>
	public class FlickrWebException : FlickrException
	{
		public FlickrWebException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
