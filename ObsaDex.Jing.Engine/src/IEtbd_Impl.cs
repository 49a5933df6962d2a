/*
 * Presenter of the edit-target-button dialog.
 */
namespace ObsaDex.Jing.Engine {
	/// <summary>
	/// The two InitUI overloads differ only in the target button passed in, and TargetButton
	/// returns the button the presenter holds.
	/// </summary>
	public interface IEtbd_Impl {
		void InitUI(IEtbd_UI ui, ISettingsPanel initialPanel);
		void InitUI(IEtbd_UI ui, ISettingsPanel initialPanel, TargetButtonImpl targetButton);
		void TargetButtonNameWasDirtied();
		void ClickedTargetOption(ISettingsPanel panel);
		void SaveClicked();
		void CancelClicked();
		TargetButtonImpl TargetButton { get; }
	}
}
