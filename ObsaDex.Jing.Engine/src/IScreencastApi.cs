/*
 * Wraps the media hosting service's remote API: media and media sets, uploads, users, media
 * groups, admin account tasks and authentication. Nearly every call takes an authCode string.
 * Auth_GetCode yields a string from a user name and password, and Auth_CheckCode inspects a code.
 * Results come back as strings, bools, info objects or lists.
 */
using ObsaDex.Screencast.Api;
using ObsaDex.Screencast.Api.Admin.Account;
using ObsaDex.Screencast.Api.Admin.User;
using ObsaDex.Screencast.Api.MediaGroup;
using ObsaDex.Screencast.Api.MediaSet;
using ObsaDex.Screencast.Api.User;
using ObsaDex.Screencast.Api.Enumerations;
using ObsaDex.Screencast.Api.Auth;

using System;
using System.Collections.Generic;
using System.IO;

namespace ObsaDex.Jing.Engine {

	public interface IScreencastApi {
		#region Media
		string Media_GetEmbedCode(string mediaId, string mediaGroupId, string password, string authCode);
		#endregion

		#region Medias Set
		bool MediaSet_Delete(string mediaId, string authCode);
		MediaSetInfo MediaSet_GetInfo(string setId, string groupId, string password, string authCode);
		/// <summary>
		/// Unlike the overload above, this one takes no groupId or password.
		/// </summary>
		MediaSetInfo MediaSet_GetInfo(string setId, string authCode);
		string MediaSet_GetUrl(string mediaSetId, string jingGroupId, string authCode);
		string MediaSet_Create(string title, string description, string authCode);
		bool MediaSet_SetDefaultMedia(string mediaSetId, string mediaId, string fileName, int width, int height, int duration, string authCode);
		bool MediaSet_SetRdtData(string mediaSetId, Stream rdtData, string location, string authCode);
		bool MediaSet_SetIsCommentEmailNotificationEnabled(string mediaSetId, bool IsCommentEmailNotificationEnabled, string authCode);
		bool MediaSet_SetIsCommentEnabled(string mediaSetId, bool isCommentEnabled, string authCode);
		bool MediaSet_SetIsCommentVisible(string mediaSetId, bool isCommentVisible, string authCode);
		#endregion

		#region Upload
		/// <summary>
		/// Upload_BeginUpload gets the full length as a long, but Upload_AppendData sends an int
		/// length at a long offset. A file over int.MaxValue bytes therefore needs several appends,
		/// sized by Upload_GetMaxChunkSize. For example, 10,000,000 bytes with a 4,000,000 limit go
		/// at offsets 0, 4,000,000 and 8,000,000, with lengths 4,000,000, 4,000,000 and 2,000,000.
		/// </summary>
		string Upload_BeginUpload(long dataLength, string fileName, string mediaSetId, int width, int height, string authCode);
		int Upload_AppendData(string mediaId, int dataLength, long offset, Stream fileData, string authCode);
		int Upload_GetMaxChunkSize();
		#endregion

		#region Users
		UserInfo User_GetInfo(AccountIdentifier accountId, string authCode);
		#endregion

		#region MediaGroup

		string MediaGroup_Create(string title, string description, string authCode);
		/// <summary>
		/// startValue and numberToGet select a window of the list; sortOrder and filter pass
		/// through as plain strings.
		/// </summary>
		List<MediaGroupInfo> MediaGroup_GetList(AccountIdentifier accountId, string mediaSetId, int startValue, int numberToGet, string sortOrder, string filter, bool includeBasicInfo, string authCode);
		string MediaGroup_FindByUserAndTitle(string title, AccountIdentifier accountId, string authCode);

		/// <summary>
		/// Sets a group's PrivacyLevel; the bool reports the outcome.
		/// </summary>
		bool MediaGroup_SetAccess(string mediaGroupId, PrivacyLevel access, string authCode);
		bool MediaGroup_AddMediaSet(string mediaGroupId, string mediaSetId, string authCode);

		string Customization_MediaGroup_SetCustomizationGuidFromTemplate(string mediaGroupId, string templateName, string authCode);

		#endregion

		#region Admin.User

		/// <summary>
		/// Unlike most calls here, user creation, activation code creation and activation take no
		/// authCode.
		/// </summary>
		string Admin_User_Create(string userName, string email, string country, string password, AccountAccessLevel accessLevel, AccountLevel accountLevel);

		string Admin_User_CreateActivateCode(string userName);
		bool Admin_User_ActivateUser(string userName, string activateCode);
		/// <summary>
		/// Takes a caller-supplied nonce alongside the authCode.
		/// </summary>
		SigninToken Admin_User_GetSigninToken(string nonce, string authCode);

		IList<Country> Admin_Account_GetCountryList(string authCode);

		#endregion

		#region Admin.Notify
		string Admin_Notify_SendActivateEmail(string userName, string authCode);
		#endregion

		#region Auth
		/// <summary>
		/// Takes a PasswordEncryption mode with the password, and returns a string.
		/// </summary>
		string Auth_GetCode(String userName, String password, PasswordEncryption encryptType);
		CheckCodeInfo Auth_CheckCode(string authCode);

		#endregion
	}
}
