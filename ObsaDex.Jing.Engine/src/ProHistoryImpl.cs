/*
 * History of a Pro account: no Go Pro offer.
 */
namespace ObsaDex.Jing.Engine
{
	public class ProHistoryImpl : HistoryImplBase
	{
		public override bool ShowGoProExpander
		{
			get
			{
				return false;
			}
		}
	}
}
