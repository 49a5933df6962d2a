/*
 * Upgrade offer shown on the third start of a free account. Upgrading opens the purchase page,
 * "already upgraded" shows the instructions, and either answer or declining closes the window.
 */
using System;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	public partial class GoProStartupDialog : StyledDialog
	{
		public GoProStartupDialog()
		{
			InitializeComponent();
		}

		private void OnUserWantsToGoPro(object sender, EventArgs e)
		{
			UtilityMethods.OpenPurchasePageFor(ScreencastCredentials.MasterEmail);
			DialogResult = true;
		}

		private void OnUserAlreadyWentPro(object sender, EventArgs e)
		{
			GoProInstructionsDialog instructions = new GoProInstructionsDialog { Owner = this };
			instructions.ShowDialog();
			DialogResult = true;
		}

		private void OnUserDeclinedToGoPro(object sender, EventArgs e)
		{
			DialogResult = false;
		}
	}
}
