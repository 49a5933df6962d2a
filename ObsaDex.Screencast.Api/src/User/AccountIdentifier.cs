/*
 * Stands in for the API library's way of naming the account that User_GetInfo and
 * MediaGroup_GetList ask about; the engine sends UserName as a parameter.
 */
namespace ObsaDex.Screencast.Api.User
{
	public class AccountIdentifier
	{
		public AccountIdentifier( string userName )
		{
			UserName = userName;
		}

		public string UserName { get; private set; }

		public override string ToString()
		{
			return UserName;
		}
	}
}
