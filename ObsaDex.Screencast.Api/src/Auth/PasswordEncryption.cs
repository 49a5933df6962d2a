/*
 * Stands in for the API library's choice of how Auth_GetCode sends the password.
 */
namespace ObsaDex.Screencast.Api.Auth
{
	public enum PasswordEncryption
	{
		None,
		Md5
	}
}
