/*
 * Shows a credits window that the user can drag with the left mouse button and close with a
 * button, and whose hyperlinks open through UtilityMethods.LaunchUri.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace ObsaDex.Jing.UI
{
	public partial class Credits : Window
	{
		public Credits()
		{
			InitializeComponent();
		}

		void StartDrag(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				// This line prevents click-thru.
				e.Handled = true;  

				DragMove();
			}
		}

		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void OnRequestNavigate(object sender, RoutedEventArgs e)
		{
			Hyperlink hyperlink = sender as Hyperlink;

			if (hyperlink != null && hyperlink.NavigateUri != null)
			{
				UtilityMethods.LaunchUri(hyperlink.NavigateUri.ToString());
			}
		}
	}
}
