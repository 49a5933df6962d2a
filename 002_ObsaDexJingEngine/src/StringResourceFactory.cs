/*
 * Static lookup for resource strings that delegates to a swappable IStringResourceFactory. The
 * static constructor installs StringResourceFactoryImpl_Dummy, and the write-only StringFactory
 * setter takes a replacement but has an empty body. Every lookup returns an empty string.
 */
namespace ObsaDex.Jing.Engine
{
	public static class StringResourceFactory
	{
		public static IStringResourceFactory StringFactory { set {} }
		private static IStringResourceFactory _stringFactory;

        static StringResourceFactory()
        {
            _stringFactory = new StringResourceFactoryImpl_Dummy();
        }

		public static string GetResourceString( string keyValue )
		{
            return string.Empty;
		}
	}

    public class StringResourceFactoryImpl_Dummy : IStringResourceFactory
    {
        public string GetResourceString( string keyValue ) 
        {
            return string.Empty;
        }
    }
}
