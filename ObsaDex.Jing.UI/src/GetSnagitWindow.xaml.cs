/*
 * Shown when Edit finds no usable Snagit editor: offers its download page.
 */
using System.Windows;

namespace ObsaDex.Jing.UI
{
	public partial class GetSnagitWindow : StyledDialog
	{
		public GetSnagitWindow()
		{
			InitializeComponent();
		}

		private void OnDownloadClick(object sender, RoutedEventArgs e)
		{
			UtilityMethods.LaunchUri(App.GetResourceString("SnagitDownloadURL"));
			DialogResult = true;
		}
	}
}
