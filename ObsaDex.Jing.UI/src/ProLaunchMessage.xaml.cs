/*
 * Welcome shown once when the account has become Pro.
 */
using System.Windows;

namespace ObsaDex.Jing.UI
{
	public partial class ProLaunchMessage : StyledDialog
	{
		public ProLaunchMessage()
		{
			InitializeComponent();
		}

		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
