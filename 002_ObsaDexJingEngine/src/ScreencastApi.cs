/*
 * Implements IScreencastApi so that callers can be handed this class or a substitute. Its calls to
 * the media-hosting service are grouped by area: media sets and embed codes, chunked uploads,
 * media groups, user and account creation, and sign-in codes. A nested
 * ScreencastServiceUrlProvider wraps a service URL, and the static InitalizeApi takes that URL
 * apart from any instance. As shown, every call returns a fixed value: empty strings for ids,
 * codes and URLs, true for success flags, null for info objects and lists, and 0 for sizes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObsaDex.Net.Rest;
using ObsaDex.Screencast;
using ObsaDex.Screencast.Api;
using ObsaDex.Screencast.Api.Admin.Account;
using ObsaDex.Screencast.Api.Admin.User;
using ObsaDex.Screencast.Api.AlbumGallery;
using ObsaDex.Screencast.Api.Auth;
using ObsaDex.Screencast.Api.Comment;
using ObsaDex.Screencast.Api.Enumerations;
using ObsaDex.Screencast.Api.MediaGroup;
using ObsaDex.Screencast.Api.MediaSet;
using ObsaDex.Screencast.Api.User;

namespace ObsaDex.Jing.Engine
{
	/// <summary>
	/// Implementation of IScreencastApi interface used for dependency injection.
	/// </summary>
	public class ScreencastApi : IScreencastApi
	{
        /// <summary>
        /// Wraps a single service URL as an IRestApiUrlProvider. The constructor does not store
        /// url, so ProvideUrl returns null.
        /// </summary>
        private class ScreencastServiceUrlProvider : IRestApiUrlProvider
        {
            private string _url;

            public ScreencastServiceUrlProvider(string url)
            {
            }

            public Uri ProvideUrl()
            {
                return null;
            }
        }

        public ScreencastApi()
        {
        }

        /// <summary>
        /// Static, so it applies to the type rather than an instance. The body is empty, so the url
        /// argument has no effect.
        /// </summary>
        public static void InitalizeApi(string url)
        {
        }

        #region Media methods

        public string Media_GetEmbedCode(string mediaId, string mediaGroupId, string password, string authCode)
		{
			return string.Empty;
		}

		public bool MediaSet_Delete(string mediaId, string authCode)
		{
			return true;
		}

		public MediaSetInfo MediaSet_GetInfo(string setId, string groupId, string password, string authCode)
		{
			return null;
		}

		public MediaSetInfo MediaSet_GetInfo(string setId, string authCode)
		{
			return null;
		}

		public string MediaSet_GetUrl(string mediaSetId, string jingGroupId, string authCode)
		{
			return string.Empty;
		}


		public string MediaSet_Create(string title, string description, string authCode)
		{
			return string.Empty;
		}

		public bool MediaSet_SetDefaultMedia(string mediaSetId, string mediaId, string fileName, int width, int height, int duration, string authCode)
		{
			return true;
		}

		public bool MediaSet_SetRdtData(string mediaSetId, Stream rdtData, string location, string authCode)
		{
			return true;
		}

		public bool MediaSet_SetIsCommentEmailNotificationEnabled(string mediaSetId, bool IsCommentEmailNotificationEnabled, string authCode)
		{
			return true;
		}

		public bool MediaSet_SetIsCommentEnabled(string mediaSetId, bool isCommentEnabled, string authCode)
		{
			return true;
		}

		public bool MediaSet_SetIsCommentVisible(string mediaSetId, bool isCommentVisible, string authCode)
		{
			return true;
		}

		/// <summary>
		/// Returns an empty string, so a caller that hands this result to Upload_AppendData as
		/// mediaId passes an empty id.
		/// </summary>
		public string Upload_BeginUpload(long dataLength, string fileName, string mediaSetId, int width, int height, string authCode)
		{
			return string.Empty;
		}

		/// <summary>
		/// The offset is a long, so positions past int.MaxValue bytes can be given, while
		/// dataLength per call is an int. The return value here is always 0.
		/// </summary>
		public int Upload_AppendData(string mediaId, int dataLength, long offset, Stream fileData, string authCode)
		{
			return 0;
		}

		/// <summary>
		/// Always 0. A caller that divides a file length by this to count chunks would throw
		/// DivideByZeroException, and one that steps by it would not advance, so callers must
		/// handle 0.
		/// </summary>
		public int Upload_GetMaxChunkSize()
		{
			return 0;
		}

        #endregion

        public UserInfo User_GetInfo(AccountIdentifier accountId, string authCode)
		{
			return null;
		}

		#region Media group methods

		public string MediaGroup_Create(string title, string description, string authCode)
		{
			return string.Empty;
		}

		/// <summary>
		/// Paging is by startValue and numberToGet. The result is null rather than an empty list,
		/// so callers must check for null before iterating.
		/// </summary>
		public List<MediaGroupInfo> MediaGroup_GetList(AccountIdentifier accountId, string mediaSetId, int startValue, int numberToGet, string sortOrder, string filter, bool includeBasicInfo, string authCode)
		{
			return null;
		}

		/// <summary>
		/// Searches the user's media groups for one matching the title, returns the group id of any group found.
		/// </summary>
		/// <returns>The group id of any matching media group</returns>
		public string MediaGroup_FindByUserAndTitle( string title, AccountIdentifier accountId, string authCode )
		{
			// Empty is both the only result and the not-found value, so callers must treat an
			// empty id as no matching group.
			return string.Empty;
		}

		public bool MediaGroup_SetAccess(string mediaGroupId, PrivacyLevel access, string authCode)
		{
			return true;
		}

		public string Customization_MediaGroup_SetCustomizationGuidFromTemplate(string mediaGroupId, string templateName, string authCode)
		{
			return string.Empty;
		}

		#endregion

		#region media set methods

		public bool MediaGroup_AddMediaSet(string mediaGroupId, string mediaSetId, string authCode)
		{
			return true;
		}

		#endregion

		#region User signup methods

		public string Admin_User_Create(string userName, string email, string country, string password, AccountAccessLevel accessLevel, AccountLevel accountLevel)
		{
			return string.Empty;
		}

		public string Admin_User_CreateActivateCode(string userName)
		{
			return string.Empty;
		}

		public bool Admin_User_ActivateUser(string userName, string activateCode)
		{
			return true;
		}
		#endregion

		#region User create



		public IList<Country> Admin_Account_GetCountryList(string authCode)
		{
			return null;
		}

		public string Admin_Notify_SendActivateEmail(string userName, string authCode)
		{
			return string.Empty;
		}

		public SigninToken Admin_User_GetSigninToken(string nonce, string authCode)
		{
			return null;
		}

		/// <summary>
		/// Returns an empty string for any credentials, and passing that on as authCode gives the
		/// other calls an empty code.
		/// </summary>
		public string Auth_GetCode(string userName, string password, PasswordEncryption encryptType)
		{
			return string.Empty;
		}

		public CheckCodeInfo Auth_CheckCode(string authCode)
		{
			return null;
		}

		#endregion
    }
}
