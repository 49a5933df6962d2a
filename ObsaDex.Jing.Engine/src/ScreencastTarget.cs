/*
 * Share target for the media-hosting service, derived from ShareTargetBase and paired with
 * ScreencastCredentials. All instances and the static helpers go through one IScreencastApi held
 * in a protected static field, which the static constructor fills with a ScreencastApi. Because
 * the field is shared, a derived class can swap it for every caller at once. Static methods cover
 * account creation, country and folder lists, the edit-folders page and the master-account check.
 * A target whose credentials are the master account's (or hold no auth code) follows the master
 * login. An upload makes a media set, sends the media file in chunks with progress, files the set
 * in the credentials' folder (made when missing) and keeps the set's URL and, per ShareReturnType,
 * the URL or embed code for the clipboard; the set id becomes the item's MediaIdOnServer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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
using ObsaDex.Screencast.Api.Auth;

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

		private const string ServerFailure = "kServerFailure";

		/// <summary>
		/// Set once VerifyMasterAccount got an answer in this run.
		/// </summary>
		private static bool _masterAccountVerified;

		/// <summary>
		/// The service's web site (the program's WebsiteUrl setting, ending in '/'), where the
		/// edit-folders page lies.
		/// </summary>
		public static string WebsiteUrl { get; set; }

		static ScreencastTarget()
		{
			_screencastApi = new ScreencastApi();
		}

		public ScreencastTarget()
			: base()
		{
		}

		/// <summary>
		/// Makes a free user account; a refusal throws a ScreencastException whose Code names it
		/// (InvalidUserName, UserNameInUse, EmailInUse, InvalidEmail, WeakPassword).
		/// </summary>
		public static bool CreateAccount( string userName,
			string email,
			string country,
			string password )
		{
			_screencastApi.Admin_User_Create( userName, email, country, password, AccountAccessLevel.User, AccountLevel.Free );
			return true;
		}

		public static IList<Country> GetCountryList()
		{
			return _screencastApi.Admin_Account_GetCountryList( null );
		}

		/// <summary>
		/// The account's folders (media groups), sorted by title.
		/// </summary>
		public static List<MediaGroupInfo> GetFolderInfoList( ScreencastCredentials credentials )
		{
			return _screencastApi.MediaGroup_GetList( new AccountIdentifier( credentials.EmailToAttempt ), string.Empty, 0, 0, "Title", string.Empty, true, AuthCodeOf( credentials ) );
		}

		/// <summary>
		/// The web site's folders page, opening signed in through a fresh sign-in token.
		/// </summary>
		public static string GetEditFolderURL( ScreencastCredentials credentials )
		{
			SigninToken token = _screencastApi.Admin_User_GetSigninToken( Guid.NewGuid().ToString( "N" ), AuthCodeOf( credentials ) );
			return WebsiteUrl + "folders?signinToken=" + Uri.EscapeDataString( token.Token );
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
		/// <exception cref="AuthenticationException">The master login is no longer good.</exception>
		public static string VerifyMasterAccount()
		{
			try
			{
				UserInfo user = _screencastApi.User_GetInfo( new AccountIdentifier( ScreencastCredentials.MasterEmail ), ScreencastCredentials.MasterAuthCode );
				return user.CreateDate.ToString( "yyyy-MM-dd HH:mm:ss.fzzz", CultureInfo.InvariantCulture );
			}
			catch (NetworkException)
			{
				return ServerFailure;
			}
		}

		/// <summary>
		/// True when the credentials stand for the master account: the same e-mail, or no auth code
		/// of their own (a button made before the sign-in), while a master login exists.
		/// </summary>
		private static bool UsesMasterAccount( ScreencastCredentials credentials )
		{
			return ScreencastCredentials.MasterAuthCode.Length > 0
				&& (credentials.AuthCode.Length == 0 || string.Equals( credentials.EmailToAttempt, ScreencastCredentials.MasterEmail, StringComparison.OrdinalIgnoreCase ));
		}

		private static string AuthCodeOf( ScreencastCredentials credentials )
		{
			return UsesMasterAccount( credentials ) ? ScreencastCredentials.MasterAuthCode : credentials.AuthCode;
		}

		#region Creds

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

		/// <summary>
		/// Signs in with EmailToAttempt (user name or e-mail) and PasswordToAttempt and keeps the
		/// auth code in the credentials; without a typed password, checks with the service the auth
		/// code the credentials follow (the master login or their own). A wrong login, or a missing
		/// or refused code, throws AuthenticationException.
		/// </summary>
		public override void HardValidateCredentials()
		{
			if (_credentials.PasswordToAttempt.Length == 0)
			{
				SoftValidateCredentials();
				_screencastApi.User_GetInfo( new AccountIdentifier( _credentials.EmailToAttempt ), _credentials.AuthCode );
				return;
			}
			_credentials.AuthCode = _screencastApi.Auth_GetCode( _credentials.EmailToAttempt, _credentials.PasswordToAttempt, PasswordEncryption.None );
		}

		/// <summary>
		/// Returns true when the user canceled; a new login becomes the master login.
		/// </summary>
		public override bool PromptForCredentials(ILoginManager loginMgr)
		{
			bool canceled = loginMgr.PromptForScreencastCredentials( _credentials );
			if (!canceled)
			{
				ScreencastCredentials.MasterEmail = _credentials.EmailToAttempt;
				ScreencastCredentials.MasterAuthCode = _credentials.AuthCode;
			}
			return canceled;
		}

		/// <summary>
		/// Deletes the media set; one that is no longer on the server counts as deleted.
		/// </summary>
		public override void DeleteItem( string mediaId )
		{
			if (string.IsNullOrEmpty( mediaId ))
			{
				return;
			}
			SoftValidateCredentials();
			if (IsOnServer( mediaId ))
			{
				_screencastApi.MediaSet_Delete( mediaId, _credentials.AuthCode );
			}
		}


		/// <summary>
		/// An item still on the server is not sent again: its URL and text are fetched anew.
		/// </summary>
		public override void UploadItem( IHistoryItem historyItem )
		{
			ClearCachedReturnValues();
			SoftValidateCredentials();
			string mediaGroupId = GetMediaGroupId();
			if (string.IsNullOrEmpty( historyItem.MediaIdOnServer ) || !IsOnServer( historyItem.MediaIdOnServer ))
			{
				historyItem.MediaIdOnServer = UploadItemImpl( historyItem, mediaGroupId );
			}
			CacheUrlAndReturnValues( historyItem, mediaGroupId );
		}


		public override void FillInFirstCaptureToast(ICaptureToast toast)
		{
			toast.Title = StringResourceFactory.GetResourceString( "FirstCaptureBaseText" );
			toast.NotifyText = StringResourceFactory.GetResourceString( ReturnsEmbedCode ? "EmbedCodeReceived" : "FirstCaptureAppendText" )
				+ " " + StringResourceFactory.GetResourceString( "FirstCaptureInstructions" );
			toast.URL = _cachedUrl;
		}
		
		public override void FillInCaptureToast(ICaptureToast toast)
		{
			toast.Title = StringResourceFactory.GetResourceString( "CaptureSharedTextBase" );
			toast.NotifyText = StringResourceFactory.GetResourceString( ReturnsEmbedCode ? "EmbedCodeReceived" : "CaptureUrlReceived" );
			toast.URL = _cachedUrl;
		}
		
		/// <summary>
		/// Says what could not go on the clipboard and shows the URL to copy by hand.
		/// </summary>
		public override void FillInClipboardErrorToast(ICaptureToast toast)
		{
			toast.Title = StringResourceFactory.GetResourceString( "WarningHeader" );
			toast.NotifyText = StringResourceFactory.GetResourceString( ReturnsEmbedCode ? "CopyEmbedCodeToClipboardError" : "CopyUrlToClipboardError" );
			toast.URL = _cachedUrl;
		}

		public override void PutImageReturnObjectOnClipboard( IClipboardPutter cb, IContentDocument doc )
		{
			cb.SetText( _cachedReturnedText );
		}

		public override void PutVideoReturnObjectOnClipboard( IClipboardPutter cb, IContentDocument doc )
		{
			cb.SetText( _cachedReturnedText );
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

		private bool ReturnsEmbedCode
		{
			get { return (_credentials.ShareReturnType & ShareReturnType.Embed) != 0; }
		}

		/// <summary>
		/// Follows the master login (checked with the service once a run) where the credentials
		/// stand for the master account; without an auth code throws AuthenticationException.
		/// </summary>
		private void SoftValidateCredentials()
		{
			if (UsesMasterAccount( _credentials ))
			{
				if (!_masterAccountVerified)
				{
					_masterAccountVerified = VerifyMasterAccount() != ServerFailure;
				}
				_credentials.SynchWithMasterCredentials();
			}
			if (_credentials.AuthCode.Length == 0)
			{
				throw new AuthenticationException( "No Screencast login." );
			}
		}

		/// <summary>
		/// False when the service no longer knows the media set.
		/// </summary>
		private bool IsOnServer( string mediaSetId )
		{
			try
			{
				_screencastApi.MediaSet_GetInfo( mediaSetId, _credentials.AuthCode );
				return true;
			}
			catch (ScreencastException)
			{
				return false;
			}
		}

		/// <summary>
		/// Sends the media into a new media set filed in the folder and returns the set's id. A
		/// canceled upload deletes the set.
		/// </summary>
		private string UploadItemImpl( IHistoryItem historyItem, string mediaGroupId )
		{
			string authCode = _credentials.AuthCode;
			IContentDocument doc = historyItem.ContentDocument;
			string title = string.IsNullOrEmpty( historyItem.Title ) ? doc.MediaIdInDataStore : historyItem.Title;
			string fileName = FilenameValidation.GetScreencastSafeString( title, "_" ) + doc.MediaFileExtension;
			int width, height;
			GetMediaSize( doc, out width, out height );
			long length = doc.MediaFileSizeInBytes;
			string mediaSetId = _screencastApi.MediaSet_Create( title, string.Empty, authCode );
			try
			{
				string mediaId = _screencastApi.Upload_BeginUpload( length, fileName, mediaSetId, width, height, authCode );
				int maxChunkSize = _screencastApi.Upload_GetMaxChunkSize();
				using (Stream stream = doc.MediaStream)
				{
					long sent = 0;
					OnProgressChanged( new TransferProgressEventArgs( sent, length ) );
					while (sent < length)
					{
						stream.Position = sent;
						sent += _screencastApi.Upload_AppendData( mediaId, (int)Math.Min( maxChunkSize, length - sent ), sent, stream, authCode );
						OnProgressChanged( new TransferProgressEventArgs( sent, length ) );
					}
				}
				_screencastApi.MediaSet_SetDefaultMedia( mediaSetId, mediaId, fileName, width, height, 0, authCode );
			}
			catch (ShareCanceledException)
			{
				_screencastApi.MediaSet_Delete( mediaSetId, authCode );
				throw;
			}
			_screencastApi.MediaSet_SetIsCommentEnabled( mediaSetId, _credentials.IsCommentEnabled, authCode );
			_screencastApi.MediaSet_SetIsCommentEmailNotificationEnabled( mediaSetId, _credentials.IsCommentEmailNotificationEnabled, authCode );
			_screencastApi.MediaGroup_AddMediaSet( mediaGroupId, mediaSetId, authCode );
			return mediaSetId;
		}

		/// <summary>
		/// A video document gives its size without WPF; an image's comes from MediaDimensions.
		/// </summary>
		private static void GetMediaSize( IContentDocument doc, out int width, out int height )
		{
			VideoDocument video = doc as VideoDocument;
			if (video == null)
			{
				GetImageSize( doc, out width, out height );
				return;
			}
			width = video.PixelWidth;
			height = video.PixelHeight;
		}

		private static void GetImageSize( IContentDocument doc, out int width, out int height )
		{
			Size size = doc.MediaDimensions;
			width = (int)size.Width;
			height = (int)size.Height;
		}

		/// <summary>
		/// Keeps the set's URL, and as the returned text the URL or (ShareReturnType with Embed)
		/// the embed code.
		/// </summary>
		private void CacheUrlAndReturnValues( IHistoryItem historyItem, string mediaGroupId )
		{
			_cachedUrl = GetUrl( historyItem.MediaIdOnServer, mediaGroupId );
			_cachedReturnedText = ReturnsEmbedCode ? GetEmbed( historyItem.MediaIdOnServer, mediaGroupId ) : _cachedUrl;
		}

		private string GetUrl( string mediaSetId, string mediaGroupId )
		{
			return _screencastApi.MediaSet_GetUrl( mediaSetId, mediaGroupId, _credentials.AuthCode );
		}

		private string GetEmbed( string mediaSetId, string mediaGroupId )
		{
			return _screencastApi.Media_GetEmbedCode( mediaSetId, mediaGroupId, string.Empty, _credentials.AuthCode );
		}

		/// <summary>
		/// The id of the folder named MediaGroupName, made (from the Jing template) when missing.
		/// </summary>
		private string GetMediaGroupId()
		{
			string authCode = _credentials.AuthCode;
			string mediaGroupId = _screencastApi.MediaGroup_FindByUserAndTitle( _credentials.MediaGroupName, new AccountIdentifier( _credentials.EmailToAttempt ), authCode );
			if (mediaGroupId.Length == 0)
			{
				mediaGroupId = _screencastApi.MediaGroup_Create( _credentials.MediaGroupName, string.Empty, authCode );
				_screencastApi.Customization_MediaGroup_SetCustomizationGuidFromTemplate( mediaGroupId, _credentials.JingGroupTemplateName, authCode );
			}
			return mediaGroupId;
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
