/*
 * A nearly transparent window laid over the webcam picture, which is a native window and so takes
 * no WPF mouse input: it catches the mouse and keys there and SelectionWindow handles them as its
 * own. Its place, size and visibility come from the selection view model.
 */
using System.Windows;

namespace ObsaDex.Jing.UI
{
	public partial class WebCamEventOverlay : Window
	{
		public WebCamEventOverlay()
		{
			InitializeComponent();
		}
	}
}
