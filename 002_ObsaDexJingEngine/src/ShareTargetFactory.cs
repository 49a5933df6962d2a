/*
 * Abstract holder for a static CreateShareTarget, which returns null for any target type string.
 */
using ObsaDex.Jing.Publish;

namespace ObsaDex.Jing.Engine
{
	public abstract class ShareTargetFactory
	{
		protected ShareTargetFactory() {}

		public static IShareTarget CreateShareTarget(string targetType)
		{
			return null;
		}
	}
}
