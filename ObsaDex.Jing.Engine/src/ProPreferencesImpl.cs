/*
 * Preferences of a Pro account: MPEG-4 may be chosen as the video format, and the Go Pro offers
 * stay hidden (the base's visibility).
 */
using System.Windows.Controls;

namespace ObsaDex.Jing.Engine
{
	public class ProPreferencesImpl : PreferencesImplBase
	{
		public override OutputFormat VideoFormat
		{
			set
			{
				_videoSettings.OutputFormat = value;
			}
		}

		public override void SetUpVideoFormatOptions(ComboBoxItem swfItem, ComboBoxItem mp4Item)
		{
			swfItem.IsEnabled = true;
			mp4Item.IsEnabled = true;
			swfItem.IsSelected = _videoSettings.OutputFormat == OutputFormat.Swf;
			mp4Item.IsSelected = _videoSettings.OutputFormat == OutputFormat.Mp4;
		}
	}
}
