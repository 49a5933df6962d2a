/*
 * A draggable information window whose two buttons both just close it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for UsageStatsDetails.xaml
	/// </summary>
	public partial class UsageStatsDetails : Window
	{
		public UsageStatsDetails()
		{
			InitializeComponent();
		}

		public UsageStatsDetails(Window owner)
		{
			// Owner is set before the layout is built.
			Owner = owner;
			InitializeComponent();
		}

		private void StartDrag(object sender, MouseEventArgs e)
		{
			// DragMove requires the left button to be down, hence the check. Marking the event
			// handled stops it from bubbling further.
			if(e.LeftButton == MouseButtonState.Pressed)
			{
				e.Handled = true;
				DragMove();
			}
		}

		private void OnCloseClick(object sender, RoutedEventArgs args)
		{
			Close();
		}
	}
}
