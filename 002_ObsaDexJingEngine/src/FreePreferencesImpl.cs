using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ObsaDex.Jing.Engine
{
	public class FreePreferencesImpl : PreferencesImplBase
	{
		#region Properties
		public override OutputFormat VideoFormat
		{
			set
			{
			}
		}
		#endregion

		#region Methods
		public override ImageSource GetLogoSource()
		{
			return null;
		}

		public override Visibility GetGoProVisibility()
		{
			return Visibility.Visible;
		}

		public override void SetUpVideoFormatOptions(ComboBoxItem swfItem, ComboBoxItem mp4Item)
		{
			
		}
		#endregion
	}
}
