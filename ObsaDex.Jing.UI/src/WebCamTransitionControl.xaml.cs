/*
 * Hosts the view model's webcam element over the selection. The view model's TransitionToWebCam
 * shows it and TransitionToScreen hides it again, so the screen shows through.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObsaDex.Jing.UI
{
	public partial class WebCamTransitionControl : UserControl
	{
		public WebCamTransitionControl()
		{
			InitializeComponent();
		}

		public void TransitionToWebCamWithRefresh()
		{
			Visibility = Visibility.Visible;
			UpdateLayout();
		}

		public void TransitionToScreen()
		{
			Visibility = Visibility.Collapsed;
		}
	}
}
