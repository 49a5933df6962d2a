using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Gives the engine the program's resource strings.
	/// </summary>
	public class StringResourceFactoryImpl : IStringResourceFactory
	{
		public string GetResourceString(string keyValue)
		{
			return App.GetResourceString(keyValue);
		}
	}
}
