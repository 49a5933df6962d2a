/*
 * Implements IScreencastApi so that callers can be handed this class or a substitute. Its calls to
 * the media-hosting service are grouped by area: media sets and embed codes, chunked uploads,
 * media groups, user and account creation, and sign-in codes. A nested
 * ScreencastServiceUrlProvider wraps a service URL, and the static InitalizeApi takes that URL
 * apart from any instance. Each call is one RestCall of the operation's own name (wire format:
 * RestCall and stubs/StubServices/ScreencastService.cs) sending clientVersion and, where the
 * operation takes one, authCode. Refusals become the engine's exceptions: AuthenticationFailed,
 * AccountExpired, OverDiskLimit and InvalidVersion their own, any other code a ScreencastException
 * of that ErrorCode (else Unknown); no answer at all gives NetworkException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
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
        /// Wraps a single service URL as an IRestApiUrlProvider.
        /// </summary>
        private class ScreencastServiceUrlProvider : IRestApiUrlProvider
        {
            private string _url;

            public ScreencastServiceUrlProvider(string url)
            {
                _url = url;
            }

            public Uri ProvideUrl()
            {
                return new Uri(_url);
            }
        }

        private static IRestApiUrlProvider _urlProvider;

        private static readonly string _clientVersion = typeof(ScreencastApi).Assembly.GetName().Version.ToString();

        private readonly IRestApiProvider _restApiProvider = new RestApiProvider();

        public ScreencastApi()
        {
        }

        /// <summary>
        /// Static, so it applies to the type rather than an instance: every ScreencastApi calls
        /// the service at url from then on.
        /// </summary>
        public static void InitalizeApi(string url)
        {
            _urlProvider = new ScreencastServiceUrlProvider(url);
        }

        #region Media methods

        public string Media_GetEmbedCode(string mediaId, string mediaGroupId, string password, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Get, authCode);
			call.AddParameter("mediaId", mediaId);
			call.AddParameter("mediaGroupId", mediaGroupId);
			call.AddParameter("password", password);
			return Result(Invoke(call, "Media_GetEmbedCode"));
		}

		public bool MediaSet_Delete(string mediaId, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaId", mediaId);
			return Flag(Invoke(call, "MediaSet_Delete"));
		}

		public MediaSetInfo MediaSet_GetInfo(string setId, string groupId, string password, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Get, authCode);
			call.AddParameter("setId", setId);
			call.AddParameter("groupId", groupId);
			call.AddParameter("password", password);
			return MediaSetInfo.FromXml(Invoke(call, "MediaSet_GetInfo").SelectSingleNode("mediaSet"));
		}

		public MediaSetInfo MediaSet_GetInfo(string setId, string authCode)
		{
			return MediaSet_GetInfo(setId, string.Empty, string.Empty, authCode);
		}

		public string MediaSet_GetUrl(string mediaSetId, string jingGroupId, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Get, authCode);
			call.AddParameter("mediaSetId", mediaSetId);
			call.AddParameter("mediaGroupId", jingGroupId);
			return Result(Invoke(call, "MediaSet_GetUrl"));
		}


		public string MediaSet_Create(string title, string description, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("title", title);
			call.AddParameter("description", description);
			return Result(Invoke(call, "MediaSet_Create"));
		}

		public bool MediaSet_SetDefaultMedia(string mediaSetId, string mediaId, string fileName, int width, int height, int duration, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaSetId", mediaSetId);
			call.AddParameter("mediaId", mediaId);
			call.AddParameter("fileName", fileName);
			call.AddParameter("width", width);
			call.AddParameter("height", height);
			call.AddParameter("duration", duration);
			return Flag(Invoke(call, "MediaSet_SetDefaultMedia"));
		}

		public bool MediaSet_SetRdtData(string mediaSetId, Stream rdtData, string location, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaSetId", mediaSetId);
			call.AddParameter("location", location);
			call.SetData(rdtData, "rdt");
			return Flag(Invoke(call, "MediaSet_SetRdtData"));
		}

		public bool MediaSet_SetIsCommentEmailNotificationEnabled(string mediaSetId, bool IsCommentEmailNotificationEnabled, string authCode)
		{
			return SetMediaSetOption("MediaSet_SetIsCommentEmailNotificationEnabled", mediaSetId, IsCommentEmailNotificationEnabled, authCode);
		}

		public bool MediaSet_SetIsCommentEnabled(string mediaSetId, bool isCommentEnabled, string authCode)
		{
			return SetMediaSetOption("MediaSet_SetIsCommentEnabled", mediaSetId, isCommentEnabled, authCode);
		}

		public bool MediaSet_SetIsCommentVisible(string mediaSetId, bool isCommentVisible, string authCode)
		{
			return SetMediaSetOption("MediaSet_SetIsCommentVisible", mediaSetId, isCommentVisible, authCode);
		}

		/// <summary>
		/// Announces an upload of dataLength bytes into the media set; the returned media id is
		/// what Upload_AppendData fills.
		/// </summary>
		public string Upload_BeginUpload(long dataLength, string fileName, string mediaSetId, int width, int height, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("dataLength", dataLength);
			call.AddParameter("fileName", fileName);
			call.AddParameter("mediaSetId", mediaSetId);
			call.AddParameter("width", width);
			call.AddParameter("height", height);
			return Result(Invoke(call, "Upload_BeginUpload"));
		}

		/// <summary>
		/// The offset is a long, so positions past int.MaxValue bytes can be given, while
		/// dataLength per call is an int. Sends the next dataLength bytes of fileData (from its
		/// current position) to offset; returns the bytes the service took.
		/// </summary>
		public int Upload_AppendData(string mediaId, int dataLength, long offset, Stream fileData, string authCode)
		{
			byte[] chunk = new byte[dataLength];
			fileData.ReadExactly(chunk, 0, dataLength);
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaId", mediaId);
			call.AddParameter("dataLength", dataLength);
			call.AddParameter("offset", offset);
			call.SetData(new MemoryStream(chunk), mediaId);
			return XmlConvert.ToInt32(Result(Invoke(call, "Upload_AppendData")));
		}

		/// <summary>
		/// The service's largest Upload_AppendData, never 0.
		/// </summary>
		public int Upload_GetMaxChunkSize()
		{
			return XmlConvert.ToInt32(Result(Invoke(CreateCall(RestCallType.Get, null), "Upload_GetMaxChunkSize")));
		}

        #endregion

        public UserInfo User_GetInfo(AccountIdentifier accountId, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Get, authCode);
			call.AddParameter("accountId", accountId.UserName);
			return UserInfo.FromXml(Invoke(call, "User_GetInfo").SelectSingleNode("user"));
		}

		#region Media group methods

		public string MediaGroup_Create(string title, string description, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("title", title);
			call.AddParameter("description", description);
			return Result(Invoke(call, "MediaGroup_Create"));
		}

		/// <summary>
		/// Paging is by startValue and numberToGet (0: all). The result is never null.
		/// </summary>
		public List<MediaGroupInfo> MediaGroup_GetList(AccountIdentifier accountId, string mediaSetId, int startValue, int numberToGet, string sortOrder, string filter, bool includeBasicInfo, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Get, authCode);
			call.AddParameter("accountId", accountId.UserName);
			call.AddParameter("mediaSetId", mediaSetId);
			call.AddParameter("startValue", startValue);
			call.AddParameter("numberToGet", numberToGet);
			call.AddParameter("sortOrder", sortOrder);
			call.AddParameter("filter", filter);
			call.AddParameter("includeBasicInfo", includeBasicInfo);
			List<MediaGroupInfo> groups = new List<MediaGroupInfo>();
			foreach (XPathNavigator group in Invoke(call, "MediaGroup_GetList").Select("mediaGroup"))
			{
				groups.Add(MediaGroupInfo.FromXml(group));
			}
			return groups;
		}

		/// <summary>
		/// Searches the user's media groups for one matching the title, returns the group id of any group found.
		/// </summary>
		/// <returns>The group id of any matching media group, or empty when there is none</returns>
		public string MediaGroup_FindByUserAndTitle( string title, AccountIdentifier accountId, string authCode )
		{
			RestCall call = CreateCall(RestCallType.Get, authCode);
			call.AddParameter("title", title);
			call.AddParameter("accountId", accountId.UserName);
			return Result(Invoke(call, "MediaGroup_FindByUserAndTitle"));
		}

		public bool MediaGroup_SetAccess(string mediaGroupId, PrivacyLevel access, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaGroupId", mediaGroupId);
			call.AddParameter("access", access.ToString());
			return Flag(Invoke(call, "MediaGroup_SetAccess"));
		}

		public string Customization_MediaGroup_SetCustomizationGuidFromTemplate(string mediaGroupId, string templateName, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaGroupId", mediaGroupId);
			call.AddParameter("templateName", templateName);
			return Result(Invoke(call, "Customization_MediaGroup_SetCustomizationGuidFromTemplate"));
		}

		#endregion

		#region media set methods

		public bool MediaGroup_AddMediaSet(string mediaGroupId, string mediaSetId, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaGroupId", mediaGroupId);
			call.AddParameter("mediaSetId", mediaSetId);
			return Flag(Invoke(call, "MediaGroup_AddMediaSet"));
		}

		#endregion

		#region User signup methods

		/// <summary>
		/// Returns the new user's id; a refusal is a ScreencastException whose Code names it.
		/// </summary>
		public string Admin_User_Create(string userName, string email, string country, string password, AccountAccessLevel accessLevel, AccountLevel accountLevel)
		{
			RestCall call = CreateCall(RestCallType.Post, null);
			call.AddParameter("userName", userName);
			call.AddParameter("email", email);
			call.AddParameter("country", country);
			call.AddParameter("password", password);
			call.AddParameter("accessLevel", accessLevel.ToString());
			call.AddParameter("accountLevel", accountLevel.ToString());
			return Result(Invoke(call, "Admin_User_Create"));
		}

		public string Admin_User_CreateActivateCode(string userName)
		{
			RestCall call = CreateCall(RestCallType.Post, null);
			call.AddParameter("userName", userName);
			return Result(Invoke(call, "Admin_User_CreateActivateCode"));
		}

		public bool Admin_User_ActivateUser(string userName, string activateCode)
		{
			RestCall call = CreateCall(RestCallType.Post, null);
			call.AddParameter("userName", userName);
			call.AddParameter("activateCode", activateCode);
			return Flag(Invoke(call, "Admin_User_ActivateUser"));
		}
		#endregion

		#region User create



		public IList<Country> Admin_Account_GetCountryList(string authCode)
		{
			List<Country> countries = new List<Country>();
			foreach (XPathNavigator country in Invoke(CreateCall(RestCallType.Get, authCode), "Admin_Account_GetCountryList").Select("country"))
			{
				countries.Add(Country.FromXml(country));
			}
			return countries;
		}

		public string Admin_Notify_SendActivateEmail(string userName, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("userName", userName);
			return Result(Invoke(call, "Admin_Notify_SendActivateEmail"));
		}

		public SigninToken Admin_User_GetSigninToken(string nonce, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("nonce", nonce);
			return SigninToken.FromXml(Invoke(call, "Admin_User_GetSigninToken").SelectSingleNode("signinToken"));
		}

		/// <summary>
		/// Returns the auth code the other calls take; userName may be the user name or the
		/// e-mail. A wrong user name or password gives AuthenticationException.
		/// </summary>
		public string Auth_GetCode(string userName, string password, PasswordEncryption encryptType)
		{
			RestCall call = CreateCall(RestCallType.Post, null);
			call.AddParameter("userName", userName);
			call.AddParameter("password", password);
			call.AddParameter("encryptType", encryptType.ToString());
			return Result(Invoke(call, "Auth_GetCode"));
		}

		public CheckCodeInfo Auth_CheckCode(string authCode)
		{
			return CheckCodeInfo.FromXml(Invoke(CreateCall(RestCallType.Get, authCode), "Auth_CheckCode").SelectSingleNode("authCode"));
		}

		#endregion

		private RestCall CreateCall(RestCallType type, string authCode)
		{
			RestCall call = _restApiProvider.CreateRestCall(type, _urlProvider);
			call.AddParameter("clientVersion", _clientVersion);
			if (authCode != null)
			{
				call.AddParameter("authCode", authCode);
			}
			return call;
		}

		private bool SetMediaSetOption(string operation, string mediaSetId, bool value, string authCode)
		{
			RestCall call = CreateCall(RestCallType.Post, authCode);
			call.AddParameter("mediaSetId", mediaSetId);
			call.AddParameter("value", value);
			return Flag(Invoke(call, operation));
		}

		private static XPathNavigator Invoke(RestCall call, string operation)
		{
			try
			{
				return call.Invoke(operation);
			}
			catch (RestNetworkException ex)
			{
				throw new NetworkException(ex.Message, ex);
			}
			catch (RestErrorException ex)
			{
				switch (ex.Code)
				{
					case "AuthenticationFailed":
						throw new AuthenticationException(ex.Message, ex);
					case "AccountExpired":
						throw new UserAccountExpiredException(ex.Message, ex);
					case "OverDiskLimit":
						throw new UserOverDiskLimitException(ex.Message, ex);
					case "InvalidVersion":
						throw new InvalidVersionException(ex.Message, ex);
				}
				ScreencastException.ErrorCode code;
				if (!Enum.TryParse(ex.Code, out code) || !Enum.IsDefined(code))
				{
					code = ScreencastException.ErrorCode.Unknown;
				}
				throw new ScreencastException(code, ex.Message, ex);
			}
		}

		/// <summary>The single value of an answer (its result element), "" when it has none.</summary>
		private static string Result(XPathNavigator answer)
		{
			XPathNavigator result = answer.SelectSingleNode("result");
			return result == null ? string.Empty : result.Value;
		}

		private static bool Flag(XPathNavigator answer)
		{
			return XmlConvert.ToBoolean(Result(answer));
		}
    }
}
