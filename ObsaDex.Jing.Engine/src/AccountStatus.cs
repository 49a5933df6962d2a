/*
 * The account's status: Free, Pro (a purchase younger than its term), Expired (the term has passed)
 * or Kicked (the purchase was refunded).
 */
namespace ObsaDex.Jing.Engine
{
	public enum AccountStatus
	{
		Free,
		Pro,
		Expired,
		Kicked
	}

	public delegate void AccountStatusChangedDelegate(object sender, AccountStatusChangedArgs args);
}
