/*
 * Reports the engine's settings problems to the user: a settings version it cannot read gets a
 * plain styled message box, while corrupt or unknown trouble gets a warning that also carries the
 * exception.
 */
using System;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	/// The warnings the engine shows while loading the settings.
	/// </summary>
	public class UserWarningDlgs : IUserWarningDlgs
	{
		public void ShowNeedToGetLatestVersion()
		{
			StyledMessageBox.Show(App.GetResourceString("SettingsVersionError"), App.GetResourceString("NoticeHeader"));
		}

		public void ShowSettingsCorrupt(Exception ex)
		{
			new WarningWithDetails(App.GetResourceString("SettingsCorrupt"), ex).ShowDialog();
		}

		public void ShowUnknownSettingsProblem(Exception ex)
		{
			new WarningWithDetails(App.GetResourceString("GeneralUnknownException"), ex).ShowDialog();
		}
	}
}
