/*
 * Settings UI for one share target: fills fields from credentials, shows or hides, and builds a
 * target from its input.
 */
namespace ObsaDex.Jing.Engine {
	public interface ISettingsPanel {
		string DefaultTargetButtonName { get; }
		string DefaultTargetButtonIconKey { get; }

		void InitCredentialFields(IShareCredentials creds);

		void Show();
		void Hide();
		IShareTarget CreateShareTargetFromCredentialsUI();
	}
}
