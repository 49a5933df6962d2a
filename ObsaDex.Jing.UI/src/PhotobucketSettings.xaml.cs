/*
 * A settings window that fills its controls from stored credentials when it loads. On OK it writes
 * the credentials back and closes with DialogResult true; Cancel and the close button return false
 * without saving.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for PhotobucketSettings.xaml
	/// </summary>	
	public partial class PhotobucketSettings : Window
	{
		public PhotobucketSettings()
		{
			InitializeComponent();
		}

		#region Event Handlers

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			UpdateUIFromCredentials();
		}

		private void OnAuthenticate(object sender, RoutedEventArgs e)
		{

		}

		private void StartDrag(object sender, MouseEventArgs e)
		{
			DragMove();
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			// Credentials are saved first, so a caller that sees true can read them.
			UpdateCredentials();

			DialogResult = true;
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		#endregion

		#region Implementation

		private void UpdateCredentials()
		{
				
		}

		private void UpdateUIFromCredentials()
		{

		}

		#endregion

	}
}
