/*
 * Downloads a file over HTTP with progress, for the update checker.
 */
namespace ObsaDex.Jing.Engine
{
	public class WrappedWebClient
	{
		public WrappedWebClient()
		{
		}
	}
}
