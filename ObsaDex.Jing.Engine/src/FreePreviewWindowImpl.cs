/*
 * The preview window's behaviour for the Free version, always showing the Go Pro UI.
 */
using System.Windows.Controls;
using System.Windows;

namespace ObsaDex.Jing.Engine
{
	public class FreePreviewWindowImpl : PreviewWindowImplBase
	{
		public override bool ShowGoProUIs
		{
			get
			{
				return true;
			}
		}
	}
}
