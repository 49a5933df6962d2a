using System;
using System.IO;
using System.Linq;
using FlickrNet;
using System.Windows;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Enables the user to share a capture via flickr.com: frob/token authorisation, upload with the
	/// credentials' privacy into their photo set, the photo's page (or embed code) returned.
	/// </summary>
	public class FlickrTarget : ShareTargetBase
	{
		public const string DefaultIconKey = "FlickrIcon";

		private const int PhotoNotFoundCode = 1;
		private const int InvalidAuthTokenCode = 98;

		protected IFlickrApi _flickrApi;
		protected FlickrCredentials _credentials;

		private long _documentLength;

		public FlickrTarget()
		{
			_flickrApi = new FlickrApi();
			_flickrApi.OnUploadProgress += Flickr_OnUploadProgress;
			Credentials = new FlickrCredentials();
		}

		#region UploadProgressed implementation

		private void Flickr_OnUploadProgress(object sender, UploadProgressEventArgs e)
		{
			OnProgressChanged(new TransferProgressEventArgs(e.BytesSent, _documentLength));
		}

		#endregion UploadProgressed implementation

		/// <summary>
		/// The target follows the token of the credentials it holds (OnAuthTokenChanged); null (a new
		/// button's panel has none yet) gives blank ones.
		/// </summary>
		public override IShareCredentials Credentials
		{
			get
			{
				return _credentials;
			}

			set
			{
				if (_credentials != null)
				{
					_credentials.AuthTokenChangedEvent -= OnAuthTokenChanged;
				}
				_credentials = (FlickrCredentials)value ?? new FlickrCredentials();
				if (_credentials != null)
				{
					_credentials.AuthTokenChangedEvent += OnAuthTokenChanged;
					OnAuthTokenChanged(_credentials.AuthToken);
				}
			}
		}

		public override bool UploadIsCancelable()
		{
			return true;
		}

		#region SoftValidateCredentials implementation

		/// <summary>
		/// Asks Flickr whether the token still stands: a removed authorisation is an AuthenticationException.
		/// </summary>
		public override void HardValidateCredentials()
		{
			CheckAuthTokenExists();
			try
			{
				_flickrApi.Flickr_AuthCheckToken(_credentials.AuthToken);
			}
			catch (FlickrException e)
			{
				throw ServiceError(e);
			}
		}

		/// <summary>
		/// True when the user cancelled the new authorisation.
		/// </summary>
		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return loginMgr.PromptForFlickrCredentials(this);
		}

		#endregion SoftValidateCredentials implementation

		#region DeleteItem/UploadItem implementation

		/// <summary>
		/// A photo already gone from Flickr counts as deleted.
		/// </summary>
		public override void DeleteItem(string mediaId)
		{
			CheckAuthTokenExists();
			try
			{
				if (IsOnServer(mediaId))
				{
					_flickrApi.Flickr_PhotosDelete(mediaId);
				}
			}
			catch (FlickrException e)
			{
				throw ServiceError(e);
			}
		}

		public override void UploadItem(IHistoryItem historyItem)
		{
			ClearCachedReturnValues();
			HardValidateCredentials();
			_documentLength = historyItem.MediaFileSizeInBytes;
			try
			{
				string photoId;
				using (Stream media = historyItem.MediaStream)
				{
					photoId = _flickrApi.Flickr_UploadPicture(media, historyItem.Title, string.Empty, string.Empty,
						_credentials.IsPublic ? 1 : 0, _credentials.IsFamily ? 1 : 0, _credentials.IsFriend ? 1 : 0,
						FlickrNet.ContentType.Screenshot, SafetyLevel.Safe, HiddenFromSearch.Visible);
				}
				historyItem.MediaIdOnServer = photoId;
				AddToPhotoset(photoId);
				CacheUrlAndReturnValues(photoId);
			}
			catch (FlickrException e)
			{
				throw ServiceError(e);
			}
		}

		#endregion DeleteItem/UploadItem implementation

		#region FillIn*Toast implementation

		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
			toast.Title = StringResourceFactory.GetResourceString("FirstCaptureBaseText");
			toast.NotifyText = StringResourceFactory.GetResourceString(ReturnsEmbedCode ? "EmbedCodeReceived" : "CaptureUrlReceived")
				+ " " + StringResourceFactory.GetResourceString("FirstCaptureInstructions");
			toast.URL = _cachedUrl;
		}

		public override void FillInCaptureToast(ICaptureToast toast)
		{
			toast.Title = DefaultButtonName;
			toast.NotifyText = StringResourceFactory.GetResourceString(ReturnsEmbedCode ? "EmbedCodeReceived" : "CaptureUrlReceived");
			toast.URL = _cachedUrl;
		}

		/// <summary>
		/// Shows what could not be put on the clipboard, for the user to copy.
		/// </summary>
		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
			toast.Title = DefaultButtonName;
			toast.NotifyText = StringResourceFactory.GetResourceString(ReturnsEmbedCode ? "CopyEmbedCodeToClipboardError" : "CopyUrlToClipboardError");
			toast.URL = _cachedReturnedText;
		}

		#endregion FillIn*Toast implementation

		#region PutXReturnObjectOnClipboard implementation

		public override void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			cb.SetText(_cachedReturnedText);
		}

		public override void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
			cb.SetText(_cachedReturnedText);
		}

		#endregion PutXReturnObjectOnClipboard implementation

		public static string DefaultButtonName
		{
			get
			{
				return "Flickr";
			}
		}

		#region generated properties

		public override string GetDefaultButtonName()
		{
			return DefaultButtonName;
		}

		public override string GetDefaultIconKey()
		{
			return DefaultIconKey;
		}

		public override string GetUsageDataTargetName()
		{
			return "Flickr";
		}

		#endregion generated properties

		/// <summary>
		/// Any return type but Url gives the embed code (as the settings panel shows it).
		/// </summary>
		private bool ReturnsEmbedCode
		{
			get
			{
				return _credentials.ShareReturnType != ShareReturnType.Url;
			}
		}

		private void CheckAuthTokenExists()
		{
			if (string.IsNullOrEmpty(_credentials.AuthToken))
			{
				throw new AuthenticationException("Flickr has not been authorized.");
			}
		}

		/// <summary>
		/// No answer is a NetworkException, an invalid (removed) token an AuthenticationException.
		/// </summary>
		private static Exception ServiceError(FlickrException e)
		{
			if (e is FlickrWebException)
			{
				return new NetworkException(e.Message, e);
			}
			FlickrApiException apiError = e as FlickrApiException;
			if (apiError != null && apiError.Code == InvalidAuthTokenCode)
			{
				return new AuthenticationException(e.Message, e);
			}
			return e;
		}

		private bool IsOnServer(string mediaId)
		{
			try
			{
				_flickrApi.Flickr_PhotosGetInfo(mediaId);
				return true;
			}
			catch (FlickrApiException e) when (e.Code == PhotoNotFoundCode)
			{
				return false;
			}
		}

		private void CacheUrlAndReturnValues(string photoId)
		{
			_cachedUrl = _flickrApi.GetWebUrlFromPhotoInfo(_flickrApi.Flickr_PhotosGetInfo(photoId));
			_cachedReturnedText = ReturnsEmbedCode ? string.Format("<a href=\"{0}\"><img src=\"{0}\" /></a>", _cachedUrl) : _cachedUrl;
		}

		private void OnAuthTokenChanged(string newToken)
		{
			_flickrApi.SetAuthToken(newToken);
		}

		/// <summary>
		/// Into the set of the credentials' id, else of their title, else a new set of that title
		/// (with this photo first); no title, no set.
		/// </summary>
		private void AddToPhotoset(string photoId)
		{
			if (string.IsNullOrEmpty(_credentials.PhotosetTitle))
			{
				return;
			}
			Photosets sets = _flickrApi.Flickr_PhotosetsGetList();
			Photoset set = sets.FirstOrDefault(s => s.PhotosetId == _credentials.PhotosetId)
				?? sets.FirstOrDefault(s => s.Title == _credentials.PhotosetTitle);
			if (set == null)
			{
				_credentials.PhotosetId = _flickrApi.Flickr_PhotosetsCreate(_credentials.PhotosetTitle, photoId).PhotosetId;
				return;
			}
			_credentials.PhotosetId = set.PhotosetId;
			_flickrApi.Flickr_PhotosetsAddPhoto(set.PhotosetId, photoId);
		}

		/// <summary>
		/// Starts an authorisation: a new frob and the page where the user grants it.
		/// </summary>
		public string GetUrlForAuth()
		{
			_credentials.Frob = _flickrApi.Flickr_AuthGetFrob();
			_credentials.AuthUrl = _flickrApi.Flickr_AuthCalcUrl(_credentials.Frob, AuthLevel.Delete);
			return _credentials.AuthUrl;
		}

		/// <summary>
		/// Ends it: the token for the granted frob, and the account's name.
		/// </summary>
		public void GetUpdatedAuthToken()
		{
			Auth auth = _flickrApi.Flickr_AuthGetToken(_credentials.Frob);
			_credentials.ConnectedUser = _flickrApi.GetUsernameFromAuth(auth);
			_credentials.AuthToken = auth.Token;
		}

		#region CreateInstance implementation

		/// <summary>
		/// For use by PreferencesViewModel.Credentials property.
		/// </summary>
		/// <returns></returns>
		protected override IShareTarget CreateInstance()
		{
			return new FlickrTarget();
		}

		#endregion CreateInstance implementation

		#region InitPreviewCompatibility implementation

		/// <summary>
		/// Allows a derived class to assign one or more elements to the _previewElements member.
		/// Intended for use by targets that CANNOT use one of the internal control derivatives. 
		/// </summary>
		protected override void InitPreviewCompatibility()
		{
			_previewCompatibility.Add(ContentType.Image);
		}

		#endregion InitPreviewCompatibility implementation
	}
}
