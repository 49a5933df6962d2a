using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace ObsaDex.Jing.Engine
{
	public class FreePreferencesImpl : PreferencesImplBase
	{
		#region Properties
		/// <summary>
		/// The Free version records SWF only, whatever is chosen.
		/// </summary>
		public override OutputFormat VideoFormat
		{
			set
			{
				base.VideoFormat = OutputFormat.Swf;
			}
		}
		#endregion

		#region Methods
		public override ImageSource GetLogoSource()
		{
			return new BitmapImage(new Uri("pack://application:,,,/Jing;component/Resources/JingLogo.png"));
		}

		public override Visibility GetGoProVisibility()
		{
			return Visibility.Visible;
		}

		/// <summary>
		/// Selects SWF and disables MPEG-4.
		/// </summary>
		public override void SetUpVideoFormatOptions(ComboBoxItem swfItem, ComboBoxItem mp4Item)
		{
			mp4Item.IsEnabled = false;
			swfItem.IsSelected = true;
		}
		#endregion
	}
}
