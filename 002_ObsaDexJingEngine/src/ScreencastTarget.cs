/*
 * Share target for the media-hosting service, derived from ShareTargetBase and paired with
 * ScreencastCredentials. All instances and the static helpers go through one IScreencastApi held
 * in a protected static field, which the static constructor fills with a ScreencastApi. Because
 * the field is shared, a derived class can swap it for every caller at once. Static methods cover
 * account creation, country and folder lists and the master-account check. The upload, delete,
 * validation, toast and clipboard members have empty bodies.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml.XPath;
using ObsaDex.Jing.Publish;
using ObsaDex.Screencast;
using ObsaDex.Screencast.Api;
using ObsaDex.Screencast.Api.Admin.Account;
using ObsaDex.Screencast.Api.Admin.User;
using ObsaDex.Screencast.Api.MediaGroup;
using ObsaDex.Screencast.Api.MediaSet;
using ObsaDex.Screencast.Api.User;
using ObsaDex.Screencast.Api.Enumerations;

namespace ObsaDex.Jing.Engine
{
	public class ScreencastTarget : ShareTargetBase
	{
        public const string DefaultIconKey = "Share_DrawingBrush";

		/// <summary>
		/// Static and protected: one instance serves every ScreencastTarget, and setting it from a
		/// derived type changes it for all of them.
		/// </summary>
		protected static IScreencastApi _screencastApi;

		private ScreencastCredentials _credentials = new ScreencastCredentials();

		/// <summary>
		/// Readonly and not set in the constructor, so it stays 0, and any code that steps through
		/// data by this size must handle 0.
		/// </summary>
		private readonly int MaxUploadChunkSize;

		static ScreencastTarget()
		{
			_screencastApi = new ScreencastApi();
		}

		public ScreencastTarget()
			: base()
		{
		}

		/// <summary>
		/// Returns true for any input, null or empty included, so a true result does not show that
		/// an account was made.
		/// </summary>
		public static bool CreateAccount( string userName,
			string email,
			string country,
			string password )
		{
			return true;
		}

		public static IList<Country> GetCountryList()
		{
			return null;
		}

		public static List<MediaGroupInfo> GetFolderInfoList( ScreencastCredentials credentials )
		{
			return null;
		}

		public static string GetEditFolderURL( ScreencastCredentials credentials )
		{
			return string.Empty;
		}

		/// <summary>
		/// Verify that master account exists on Screencast. This really only needs to happen once
		/// per app launch. As Direct API calls are added, it is impossible to guarantee  master
		/// user has be validated first, so this will have to be moved into the DirectApi language
		/// specific code.
		/// </summary>
		/// <returns>
		/// If everything is ok, return create date in the format "yyyy-MM-dd HH:mm:ss.fzzz"
		/// If there is a server failure, return create "kServerFailure".
		/// </returns>
		public static string VerifyMasterAccount()
		{
			return string.Empty;
		}

		/// <summary>
		/// The body is empty, so the exception passed in is neither inspected nor rethrown.
		/// </summary>
		private static void CheckForFailedNetworkConnection(ScreencastException ex)
		{
		}

		#region Creds

		public static ScreencastTarget TargetWithMasterCredentials()
		{
			return null;
		}

		public override IShareCredentials Credentials
		{
			get { return _credentials; }
			set { _credentials = (ScreencastCredentials)value; }
		}

		#endregion

		#region Properties

		public override bool UploadIsCancelable()
		{
			return true;
		}

		#endregion

		#region IShareTargetBase members

		public override void HardValidateCredentials()
		{
		}


		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			return true;
		}

		public override void DeleteItem( string mediaId )
		{
		}


		public override void UploadItem( IHistoryItem historyItem )
		{
		}


		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
		}
		
		public override void FillInCaptureToast(ICaptureToast toast)
		{
		}
		
		/// <summary>
		/// If image, use ImageURL - loads image into clipboard.
		/// If video, use EditURL - loads HTML embed code into clipboard.
		/// </summary>
		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
		}

		public override void PutImageReturnObjectOnClipboard( IClipboardPutter cb, IContentDocument doc )
		{
		}

		public override void PutVideoReturnObjectOnClipboard( IClipboardPutter cb, IContentDocument doc )
		{
		}


		public static string DefaultButtonName
		{
			get { return "Screencast"; }
		}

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
			return "Screencast";
		}

		#endregion

		private void SoftValidateCredentials()
		{
		}

		/// <summary>
		/// Reports true for any id, null or empty included.
		/// </summary>
		private bool IsOnServer( string mediaSetId )
		{
			return true;
		}

		private string UploadItemImpl( IHistoryItem historyItem )
		{
			return string.Empty;                
		}


		private void CacheUrlAndReturnValues(IHistoryItem historyItem)
		{
		}

		private string GetUrl( string mediaSetId )
		{
			return string.Empty;
		}

		private string GetEmbed( string mediaSetId )
		{
			return string.Empty;
		}

		/// <summary>
		/// Always returns an empty string, which callers must treat as no group.
		/// </summary>
		private string GetMediaGroupId()
		{
			return string.Empty;
		}

		protected override IShareTarget CreateInstance()
		{
			return new ScreencastTarget();
		}

		/// <summary>
		/// Compatibility list for Screencast.com. Ordered by preference.
		/// </summary>
		protected override void InitPreviewCompatibility()
		{
			_previewCompatibility.Add(ContentType.Image);
			_previewCompatibility.Add(ContentType.Video);
		}
	}
}
