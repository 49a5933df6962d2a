/*
 * Stand-in for the Screencast media-hosting API that the engine's ScreencastApi calls through
 * RestCall: each IScreencastApi operation is a GET or POST of /screencast/api/<operation name>,
 * answered <rsp stat="ok">...</rsp> (a single value as <result>) or
 * <rsp stat="fail"><err code="..." msg="..."/></rsp>. Codes: AuthenticationFailed, AccountExpired,
 * OverDiskLimit, InvalidVersion (clientVersion below MinimumClientVersion), the sign-up refusals
 * InvalidUserName, UserNameInUse, EmailInUse, InvalidEmail, WeakPassword, and NotFound, InvalidData.
 * Users, auth codes, folders (media groups) and media sets live in memory, uploaded media under the
 * data directory; a set's default media is served at /screencast/media/<set id>/<file name>.
 * Configuration (e.g. --Screencast:MaxChunkSize=4): MaxChunkSize (1 MiB), DiskLimit per user
 * (2 GiB), AccountDays (accounts expire that long after sign-up; unset: never), MinimumClientVersion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;

namespace StubServices
{
	/// <summary>
	/// Each /screencast/api call is sent by reflection to the Operations method of the same name,
	/// so an unknown name answers 404. Every operation runs under one lock, after the clientVersion
	/// check. DoNotWrapExceptions lets a Refusal reach the catch in Answer unwrapped, where it
	/// becomes the stat="fail" response. Users, auth codes, folders and sets live only in memory
	/// and are gone when the server stops, while uploaded files stay in the data directory.
	/// </summary>
	public static class ScreencastService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
			Operations operations = new Operations(dataDirectory, app.Configuration);
			app.MapMethods("/screencast/api/{operation}", new[] { "GET", "POST" }, (HttpContext context, string operation) => operations.Answer(context, operation));
			app.MapGet("/screencast/media/{setId}/{fileName}", (string setId) => operations.Serve(setId));
		}

		private class Refusal : Exception
		{
			public Refusal(string code, string message) : base(message)
			{
				Code = code;
			}

			public string Code { get; private set; }
		}

		private class User
		{
			public string Id, Name, Email, Country, Password, AccessLevel, AccountLevel, ActivateCode;
			public bool Activated;
			public DateTime Created = DateTime.UtcNow;
		}

		private class Group
		{
			public string Id = NewId(), Title, Description, Access = "Public", Template, CustomizationGuid;
			public User Owner;
			public DateTime Created = DateTime.UtcNow;
			public List<MediaSet> Sets = new List<MediaSet>();
		}

		private class MediaSet
		{
			public string Id = NewId(), Title, Description, RdtLocation;
			public User Owner;
			public DateTime Created = DateTime.UtcNow;
			public Media DefaultMedia;
			public List<Media> Media = new List<Media>();
			public Dictionary<string, bool> Options = new Dictionary<string, bool>();
		}

		private class Media
		{
			public string Id = NewId(), FileName, Path;
			public long Length;
			public int Width, Height, Duration;
		}

		private class Request
		{
			private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

			public Request(HttpRequest request, IFormCollection form)
			{
				BaseUri = request.Scheme + "://" + request.Host + "/";
				IEnumerable<KeyValuePair<string, StringValues>> pairs = form == null ? request.Query : form.Concat(request.Query);
				foreach (KeyValuePair<string, StringValues> pair in pairs)
				{
					_parameters[pair.Key] = pair.Value.ToString();
				}
				Data = form?.Files["data"];
			}

			public string BaseUri { get; private set; }
			public IFormFile Data { get; private set; }

			public string this[string name]
			{
				get { return _parameters.TryGetValue(name, out string value) ? value : string.Empty; }
			}

			public long Number(string name)
			{
				return long.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : throw new Refusal("InvalidData", name + " is not a number");
			}
		}

		private static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>Every public instance method is the operation of its name.</summary>
		private class Operations
		{
			private readonly object _lock = new object();
			private readonly string _dataDirectory;
			private readonly int _maxChunkSize;
			private readonly long _diskLimit;
			private readonly double? _accountDays;
			private readonly Version _minimumClientVersion;
			private readonly List<User> _users = new List<User>();
			private readonly Dictionary<string, User> _authCodes = new Dictionary<string, User>();
			private readonly Dictionary<string, Group> _groups = new Dictionary<string, Group>();
			private readonly Dictionary<string, MediaSet> _sets = new Dictionary<string, MediaSet>();

			public Operations(string dataDirectory, IConfiguration configuration)
			{
				_dataDirectory = dataDirectory;
				_maxChunkSize = configuration.GetValue("Screencast:MaxChunkSize", 1 << 20);
				_diskLimit = configuration.GetValue("Screencast:DiskLimit", 2L << 30);
				_accountDays = configuration.GetValue<double?>("Screencast:AccountDays");
				_minimumClientVersion = Version.Parse(configuration.GetValue("Screencast:MinimumClientVersion", "1.0"));
			}

			internal async Task<IResult> Answer(HttpContext context, string operation)
			{
				MethodInfo method = GetType().GetMethod(operation, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (method == null)
				{
					return Results.NotFound();
				}
				Request request = new Request(context.Request, context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null);
				XElement rsp;
				try
				{
					lock (_lock)
					{
						if (!Version.TryParse(request["clientVersion"], out Version version) || version < _minimumClientVersion)
						{
							throw new Refusal("InvalidVersion", "This version of the program is no longer served");
						}
						object value = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, new object[] { request }, null);
						rsp = new XElement("rsp", new XAttribute("stat", "ok"), value is XElement || value is IEnumerable<XElement> ? value : new XElement("result", value));
					}
				}
				catch (Refusal refusal)
				{
					rsp = new XElement("rsp", new XAttribute("stat", "fail"), new XElement("err", new XAttribute("code", refusal.Code), new XAttribute("msg", refusal.Message)));
				}
				return Results.Content(rsp.ToString(), "text/xml", Encoding.UTF8);
			}

			internal IResult Serve(string setId)
			{
				Media media;
				lock (_lock)
				{
					media = _sets.TryGetValue(setId, out MediaSet set) ? Shown(set) : null;
				}
				if (media == null)
				{
					return Results.NotFound();
				}
				if (!new FileExtensionContentTypeProvider().TryGetContentType(media.FileName, out string contentType))
				{
					contentType = "application/octet-stream";
				}
				return Results.File(media.Path, contentType);
			}

			#region Auth and users

			public string Auth_GetCode(Request r)
			{
				User user = FindUser(r["userName"]);
				string sent = r["password"];
				bool matches = user != null && (r["encryptType"] == "Md5"
					? string.Equals(sent, Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(user.Password))), StringComparison.OrdinalIgnoreCase)
					: sent == user.Password);
				if (!matches)
				{
					throw new Refusal("AuthenticationFailed", "Wrong user name or password");
				}
				CheckExpiry(user);
				string code = NewId();
				_authCodes[code] = user;
				return code;
			}

			public XElement Auth_CheckCode(Request r)
			{
				bool valid = _authCodes.TryGetValue(r["authCode"], out User user) && !IsExpired(user);
				return new XElement("authCode", new XAttribute("userName", user?.Name ?? string.Empty), new XAttribute("isValid", valid));
			}

			public IEnumerable<XElement> Admin_Account_GetCountryList(Request r)
			{
				return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
					.Select(c => new RegionInfo(c.Name))
					.Where(region => region.ThreeLetterISORegionName.Length == 3)
					.GroupBy(region => region.ThreeLetterISORegionName)
					.Select(g => g.First())
					.OrderBy(region => region.EnglishName, StringComparer.Ordinal)
					.Select(region => new XElement("country", new XAttribute("code", region.ThreeLetterISORegionName), new XAttribute("name", region.EnglishName)))
					.ToList();
			}

			public string Admin_User_Create(Request r)
			{
				string name = r["userName"], email = r["email"], password = r["password"];
				if (!Regex.IsMatch(name, @"^[A-Za-z0-9][A-Za-z0-9_.-]{2,29}$"))
				{
					throw new Refusal("InvalidUserName", "User names have 3 to 30 letters, digits, '_', '.' or '-'");
				}
				if (_users.Any(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase)))
				{
					throw new Refusal("UserNameInUse", "That user name is taken");
				}
				if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
				{
					throw new Refusal("InvalidEmail", "That is not an e-mail address");
				}
				if (_users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
				{
					throw new Refusal("EmailInUse", "That e-mail address already has an account");
				}
				if (password.Length < 6 || string.Equals(password, name, StringComparison.OrdinalIgnoreCase))
				{
					throw new Refusal("WeakPassword", "Passwords have at least 6 characters and differ from the user name");
				}
				User user = new User { Id = NewId(), Name = name, Email = email, Country = r["country"], Password = password, AccessLevel = r["accessLevel"], AccountLevel = r["accountLevel"] };
				_users.Add(user);
				return user.Id;
			}

			public string Admin_User_CreateActivateCode(Request r)
			{
				User user = FindUser(r["userName"]) ?? throw new Refusal("NotFound", "No such user");
				user.ActivateCode = NewId();
				return user.ActivateCode;
			}

			public bool Admin_User_ActivateUser(Request r)
			{
				User user = FindUser(r["userName"]) ?? throw new Refusal("NotFound", "No such user");
				user.Activated |= user.ActivateCode != null && user.ActivateCode == r["activateCode"];
				return user.Activated;
			}

			/// <summary>"Sends" the mail by writing it under the data directory; answers the address.</summary>
			public string Admin_Notify_SendActivateEmail(Request r)
			{
				Authenticate(r);
				User user = FindUser(r["userName"]) ?? throw new Refusal("NotFound", "No such user");
				user.ActivateCode ??= NewId();
				File.WriteAllText(Path.Combine(_dataDirectory, "mail-" + user.Id + ".txt"), "To: " + user.Email + "\nActivation code: " + user.ActivateCode + "\n");
				return user.Email;
			}

			public XElement Admin_User_GetSigninToken(Request r)
			{
				Authenticate(r);
				return new XElement("signinToken", new XAttribute("token", NewId()), new XAttribute("expireDate", DateTime.UtcNow.AddMinutes(5)));
			}

			public XElement User_GetInfo(Request r)
			{
				User user = Account(r);
				return new XElement("user", new XAttribute("id", user.Id), new XAttribute("userName", user.Name), new XAttribute("email", user.Email), new XAttribute("createDate", user.Created));
			}

			#endregion

			#region Folders (media groups)

			public string MediaGroup_Create(Request r)
			{
				Group group = new Group { Owner = Authenticate(r), Title = r["title"], Description = r["description"] };
				_groups[group.Id] = group;
				return group.Id;
			}

			public IEnumerable<XElement> MediaGroup_GetList(Request r)
			{
				User account = Account(r);
				string setId = r["mediaSetId"], filter = r["filter"];
				IEnumerable<Group> groups = _groups.Values
					.Where(g => g.Owner == account && (setId.Length == 0 || g.Sets.Any(s => s.Id == setId)) && g.Title.Contains(filter, StringComparison.OrdinalIgnoreCase))
					.OrderBy(g => string.Equals(r["sortOrder"], "Title", StringComparison.OrdinalIgnoreCase) ? g.Title : string.Empty, StringComparer.OrdinalIgnoreCase)
					.ThenBy(g => g.Created)
					.Skip((int)r.Number("startValue"));
				long count = r.Number("numberToGet");
				return (count > 0 ? groups.Take((int)count) : groups).Select(g => new XElement("mediaGroup", new XAttribute("id", g.Id), new XAttribute("title", g.Title),
					new XAttribute("description", g.Description), new XAttribute("accessLevel", g.Access), new XAttribute("createDate", g.Created))).ToList();
			}

			public string MediaGroup_FindByUserAndTitle(Request r)
			{
				User account = Account(r);
				Group group = _groups.Values.FirstOrDefault(g => g.Owner == account && string.Equals(g.Title, r["title"], StringComparison.OrdinalIgnoreCase));
				return group == null ? string.Empty : group.Id;
			}

			public bool MediaGroup_SetAccess(Request r)
			{
				OwnGroup(r).Access = r["access"];
				return true;
			}

			public bool MediaGroup_AddMediaSet(Request r)
			{
				Group group = OwnGroup(r);
				MediaSet set = OwnSet(r, r["mediaSetId"]);
				if (!group.Sets.Contains(set))
				{
					group.Sets.Add(set);
				}
				return true;
			}

			public string Customization_MediaGroup_SetCustomizationGuidFromTemplate(Request r)
			{
				Group group = OwnGroup(r);
				group.Template = r["templateName"];
				group.CustomizationGuid = NewId();
				return group.CustomizationGuid;
			}

			#endregion

			#region Media sets and uploads

			public string MediaSet_Create(Request r)
			{
				MediaSet set = new MediaSet { Owner = Authenticate(r), Title = r["title"], Description = r["description"] };
				_sets[set.Id] = set;
				return set.Id;
			}

			public XElement MediaSet_GetInfo(Request r)
			{
				MediaSet set = OwnSet(r, r["setId"]);
				string groupId = r["groupId"];
				if (groupId.Length > 0 && !(_groups.TryGetValue(groupId, out Group group) && group.Sets.Contains(set)))
				{
					throw new Refusal("NotFound", "The media set is not in that folder");
				}
				return new XElement("mediaSet", new XAttribute("id", set.Id), new XAttribute("title", set.Title), new XAttribute("description", set.Description),
					new XAttribute("url", Url(r, set) ?? string.Empty), new XAttribute("createDate", set.Created));
			}

			public string MediaSet_GetUrl(Request r)
			{
				return Url(r, OwnSet(r, r["mediaSetId"])) ?? throw new Refusal("NotFound", "The media set holds no media");
			}

			/// <summary>Takes a media id or a media set id (its default media).</summary>
			public string Media_GetEmbedCode(Request r)
			{
				User owner = Authenticate(r);
				string id = r["mediaId"];
				MediaSet set = _sets.Values.FirstOrDefault(s => s.Owner == owner && (s.Id == id || s.Media.Any(m => m.Id == id))) ?? throw new Refusal("NotFound", "No such media");
				Media media = set.Media.FirstOrDefault(m => m.Id == id) ?? Shown(set) ?? throw new Refusal("NotFound", "The media set holds no media");
				return new XElement("iframe", new XAttribute("src", r.BaseUri + "screencast/media/" + set.Id + "/" + Uri.EscapeDataString(media.FileName)),
					new XAttribute("width", media.Width), new XAttribute("height", media.Height), new XAttribute("frameborder", 0), string.Empty).ToString();
			}

			public bool MediaSet_Delete(Request r)
			{
				MediaSet set = OwnSet(r, r["mediaId"]);
				foreach (Media media in set.Media)
				{
					File.Delete(media.Path);
				}
				foreach (Group group in _groups.Values)
				{
					group.Sets.Remove(set);
				}
				return _sets.Remove(set.Id);
			}

			public bool MediaSet_SetDefaultMedia(Request r)
			{
				MediaSet set = OwnSet(r, r["mediaSetId"]);
				Media media = set.Media.FirstOrDefault(m => m.Id == r["mediaId"]) ?? throw new Refusal("NotFound", "No such media in the set");
				media.FileName = r["fileName"].Length > 0 ? Path.GetFileName(r["fileName"]) : media.FileName;
				media.Width = (int)r.Number("width");
				media.Height = (int)r.Number("height");
				media.Duration = (int)r.Number("duration");
				set.DefaultMedia = media;
				return true;
			}

			public bool MediaSet_SetRdtData(Request r)
			{
				MediaSet set = OwnSet(r, r["mediaSetId"]);
				using (FileStream file = File.Create(Path.Combine(_dataDirectory, set.Id + ".rdt")))
				{
					(r.Data ?? throw new Refusal("InvalidData", "No data")).CopyTo(file);
				}
				set.RdtLocation = r["location"];
				return true;
			}

			public bool MediaSet_SetIsCommentEmailNotificationEnabled(Request r)
			{
				return SetOption(r, "isCommentEmailNotificationEnabled");
			}

			public bool MediaSet_SetIsCommentEnabled(Request r)
			{
				return SetOption(r, "isCommentEnabled");
			}

			public bool MediaSet_SetIsCommentVisible(Request r)
			{
				return SetOption(r, "isCommentVisible");
			}

			public int Upload_GetMaxChunkSize(Request r)
			{
				return _maxChunkSize;
			}

			public string Upload_BeginUpload(Request r)
			{
				MediaSet set = OwnSet(r, r["mediaSetId"]);
				long length = r.Number("dataLength");
				if (length < 0)
				{
					throw new Refusal("InvalidData", "dataLength is negative");
				}
				if (_sets.Values.Where(s => s.Owner == set.Owner).SelectMany(s => s.Media).Sum(m => m.Length) + length > _diskLimit)
				{
					throw new Refusal("OverDiskLimit", "The account is over its disk limit");
				}
				Media media = new Media { FileName = Path.GetFileName(r["fileName"]), Length = length, Width = (int)r.Number("width"), Height = (int)r.Number("height") };
				media.Path = Path.Combine(_dataDirectory, media.Id + Path.GetExtension(media.FileName));
				File.Create(media.Path).Dispose();
				set.Media.Add(media);
				return media.Id;
			}

			public long Upload_AppendData(Request r)
			{
				User owner = Authenticate(r);
				Media media = _sets.Values.Where(s => s.Owner == owner).SelectMany(s => s.Media).FirstOrDefault(m => m.Id == r["mediaId"]) ?? throw new Refusal("NotFound", "No such upload");
				long length = r.Number("dataLength"), offset = r.Number("offset");
				if (r.Data == null || r.Data.Length != length || offset < 0 || offset + length > media.Length)
				{
					throw new Refusal("InvalidData", "The chunk does not fit the upload");
				}
				using (FileStream file = new FileStream(media.Path, FileMode.Open, FileAccess.Write))
				{
					file.Position = offset;
					r.Data.CopyTo(file);
				}
				return length;
			}

			#endregion

			private User FindUser(string nameOrEmail)
			{
				return _users.FirstOrDefault(u => string.Equals(u.Name, nameOrEmail, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Email, nameOrEmail, StringComparison.OrdinalIgnoreCase));
			}

			private bool IsExpired(User user)
			{
				return _accountDays.HasValue && user.Created.AddDays(_accountDays.Value) <= DateTime.UtcNow;
			}

			private void CheckExpiry(User user)
			{
				if (IsExpired(user))
				{
					throw new Refusal("AccountExpired", "The account has expired");
				}
			}

			private User Authenticate(Request r)
			{
				User user = _authCodes.TryGetValue(r["authCode"], out User found) ? found : throw new Refusal("AuthenticationFailed", "Unknown auth code");
				CheckExpiry(user);
				return user;
			}

			/// <summary>The account named by accountId, or the caller's own when none is named.</summary>
			private User Account(Request r)
			{
				User caller = Authenticate(r);
				return r["accountId"].Length == 0 ? caller : FindUser(r["accountId"]) ?? throw new Refusal("NotFound", "No such user");
			}

			private Group OwnGroup(Request r)
			{
				User owner = Authenticate(r);
				return _groups.TryGetValue(r["mediaGroupId"], out Group group) && group.Owner == owner ? group : throw new Refusal("NotFound", "No such folder");
			}

			private MediaSet OwnSet(Request r, string setId)
			{
				User owner = Authenticate(r);
				return _sets.TryGetValue(setId, out MediaSet set) && set.Owner == owner ? set : throw new Refusal("NotFound", "No such media set");
			}

			private bool SetOption(Request r, string name)
			{
				OwnSet(r, r["mediaSetId"]).Options[name] = r["value"] == "true";
				return true;
			}

			/// <summary>The media a set's URL serves: its default media, else its first.</summary>
			private static Media Shown(MediaSet set)
			{
				return set.DefaultMedia ?? set.Media.FirstOrDefault();
			}

			private static string Url(Request r, MediaSet set)
			{
				Media media = Shown(set);
				return media == null ? null : r.BaseUri + "screencast/media/" + set.Id + "/" + Uri.EscapeDataString(media.FileName);
			}
		}
	}
}
