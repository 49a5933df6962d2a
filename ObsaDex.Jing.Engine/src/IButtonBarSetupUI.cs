/*
 * The button-bar setup window as its presenter sees it: it opens the edit and delete dialogs.
 */
namespace ObsaDex.Jing.Engine {
	public interface IButtonBarSetupUI {
		IEditTargetButtonDlg CreateEditTargetButtonDlg(TargetButtonImpl targetButton);
		IDeleteButtonConfirmation CreateDeleteButtonConfirmation();
		bool CanAddButton { set; }
	}
}
