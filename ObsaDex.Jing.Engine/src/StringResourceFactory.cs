/*
 * Static lookup for resource strings that delegates to a swappable IStringResourceFactory. The
 * static constructor installs StringResourceFactoryImpl_Dummy, whose lookups return an empty
 * string, until the program sets its own factory.
 */
namespace ObsaDex.Jing.Engine
{
	public static class StringResourceFactory
	{
		public static IStringResourceFactory StringFactory { set { _stringFactory = value; } }
		private static IStringResourceFactory _stringFactory;

        static StringResourceFactory()
        {
            _stringFactory = new StringResourceFactoryImpl_Dummy();
        }

		public static string GetResourceString( string keyValue )
		{
            return _stringFactory.GetResourceString( keyValue );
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
