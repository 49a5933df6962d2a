/*
 * A consent window. The checkbox is exposed as AllowUsageTracking, Details opens the details
 * window modally over this one, and Continue only closes the window, leaving the caller to read
 * the checkbox afterward.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// Interaction logic for UsageStatsPermission.xaml
	/// </summary>
	public partial class UsageStatsPermission : Window
	{
		public UsageStatsPermission()
		{
			InitializeComponent();
		}

		public UsageStatsPermission(Window owner)
		{
			Owner = owner;
			InitializeComponent();
		}

		public bool? AllowUsageTracking
		{
			// Nullable because a CheckBox can be indeterminate. Both accessors go straight to the
			// checkbox, so they work only after InitializeComponent has run.
			get { return _allowUsageTrackingCheckBox.IsChecked; }
			set { _allowUsageTrackingCheckBox.IsChecked = value; }
		}

		private void StartDrag(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				e.Handled = true;
				DragMove();
			}
		}

		private void OnDetailsClick(object sender, RoutedEventArgs e)
		{
			UsageStatsDetails details = new UsageStatsDetails(this);
			// Blocks until the details window, owned by this one, is closed.
			details.ShowDialog();
		}

		private void OnContinueClick(object sender, RoutedEventArgs args)
		{
			Close();
		}
	}
}
