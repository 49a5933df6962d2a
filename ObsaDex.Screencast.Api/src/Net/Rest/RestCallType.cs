/*
 * Names the HTTP method a REST call uses: GET or POST.
 */
namespace ObsaDex.Net.Rest
{
	public enum RestCallType
	{
		Get,
		Post
	}
}
