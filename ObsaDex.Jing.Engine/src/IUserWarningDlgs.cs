/*
 * Shows warnings about an outdated version or broken settings, the latter two given the exception.
 */
using System;

namespace ObsaDex.Jing.Engine {
	public interface IUserWarningDlgs {
		void ShowNeedToGetLatestVersion();
		void ShowSettingsCorrupt(Exception ex);
		void ShowUnknownSettingsProblem(Exception ex);
	}
}
