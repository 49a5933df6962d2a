/*
 * The dialog that creates or edits one target button.
 */
namespace ObsaDex.Jing.Engine {
	public interface IEditTargetButtonDlg {
		bool? ShowDialog();
		bool? DialogResult { get; }
		TargetButtonImpl TargetButton { get; }
	}
}
