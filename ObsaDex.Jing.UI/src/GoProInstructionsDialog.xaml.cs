/*
 * Tells how to go Pro: buy on the purchase page, then restart so the account check unlocks Pro.
 */
using System.Windows;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class GoProInstructionsDialog : StyledDialog
	{
		public GoProInstructionsDialog()
		{
			InitializeComponent();
		}

		private void OnPurchasePageClick(object sender, RoutedEventArgs e)
		{
			UtilityMethods.OpenPurchasePageFor(ScreencastCredentials.MasterEmail);
		}

		private void OnOkClick(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
