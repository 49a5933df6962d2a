/*
 * Makes a blank share target from the type name a saved target carries (ShareTargetBase.Save).
 */
namespace ObsaDex.Jing.Engine
{
	public abstract class ShareTargetFactory
	{
		protected ShareTargetFactory() {}

		/// <returns>A new target, or null for a name this version does not know</returns>
		public static IShareTarget CreateShareTarget(string targetType)
		{
			switch (targetType)
			{
				case "ScreencastTarget": return new ScreencastTarget();
				case "SaveTarget": return new SaveTarget();
				case "CopyTarget": return new CopyTarget();
				case "FtpTarget": return new FtpTarget();
				case "FlickrTarget": return new FlickrTarget();
				case "YouTubeTarget": return new YouTubeTarget();
				case "OfficeTarget": return new OfficeTarget();
				default: return null;
			}
		}
	}
}
