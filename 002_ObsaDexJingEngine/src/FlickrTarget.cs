using FlickrNet;
using System.Windows;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Enables the user to share a capture via flickr.com
	/// </summary>
	public class FlickrTarget : ShareTargetBase
	{
		public const string DefaultIconKey = "FlickrIcon";

		protected IFlickrApi _flickrApi;
		protected FlickrCredentials _credentials;

		private long _documentLength;

		public FlickrTarget()
		{
			Credentials = new FlickrCredentials();
		}

		#region UploadProgressed implementation

		private void Flickr_OnUploadProgress(object sender, UploadProgressEventArgs e)
		{
		}

		#endregion UploadProgressed implementation

		/// <summary>
		/// The target follows the token of the credentials it holds (OnAuthTokenChanged).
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
				_credentials = (FlickrCredentials)value;
				if (_credentials != null)
				{
					_credentials.AuthTokenChangedEvent += OnAuthTokenChanged;
				}
			}
		}

		public override bool UploadIsCancelable()
		{
			return true;
		}

		#region SoftValidateCredentials implementation

		public override void HardValidateCredentials()
		{
		}

		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return true;
		}

		#endregion SoftValidateCredentials implementation

		#region DeleteItem/UploadItem implementation

		public override void DeleteItem(string mediaId)
		{
		}

		public override void UploadItem(IHistoryItem historyItem)
		{
		}

		#endregion DeleteItem/UploadItem implementation

		#region FillIn*Toast implementation

		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
		}

		public override void FillInCaptureToast(ICaptureToast toast)
		{
		}

		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
		}

		#endregion FillIn*Toast implementation

		#region PutXReturnObjectOnClipboard implementation

		public override void PutImageReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
		}

		public override void PutVideoReturnObjectOnClipboard(IClipboardPutter cb, IContentDocument doc)
		{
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

		private void SoftValidateCredentials()
		{
		}

		private void CheckAuthTokenExists()
		{
		}

		private bool IsOnServer(string mediaId)
		{
			return true;
		}

		private void CacheUrlAndReturnValues(string photoId)
		{
		}

		private void OnAuthTokenChanged(string newToken)
		{
		}

		private void AddToPhotoset(string photoId)
		{
		}

		public string GetUrlForAuth()
		{
			return "";
		}

		public void GetUpdatedAuthToken()
		{
		}

		private void FillAuthUrlInfo()
		{
		}

		private void FillAuthTokenInfo()
		{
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
