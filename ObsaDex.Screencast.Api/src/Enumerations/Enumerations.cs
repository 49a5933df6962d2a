/*
 * Stand in for the API library's enumerations: a folder's privacy (the folder list turns embed
 * codes off for CustomFolder and StaticFolder) and the levels Admin_User_Create sets on a new
 * account. Names are the strings the service sends.
 */
namespace ObsaDex.Screencast.Api.Enumerations
{
	public enum PrivacyLevel
	{
		Public,
		Private,
		CustomFolder,
		StaticFolder
	}

	public enum AccountAccessLevel
	{
		User,
		Admin
	}

	public enum AccountLevel
	{
		Free,
		Pro
	}
}
