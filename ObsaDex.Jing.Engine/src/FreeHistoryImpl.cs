/*
 * The history panel's behaviour for the Free version, which always shows the Go Pro expander.
 */
using System.Windows.Controls;

namespace ObsaDex.Jing.Engine
{
	public class FreeHistoryImpl : HistoryImplBase
	{
		public FreeHistoryImpl()
		{
		}

		public override bool ShowGoProExpander
		{
			get
			{
				return true;
			}
		}
	}
}
