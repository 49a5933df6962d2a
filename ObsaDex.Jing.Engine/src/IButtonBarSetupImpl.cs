/*
 * Presenter of the button-bar setup window: new, edit, delete and reorder the target buttons.
 */
namespace ObsaDex.Jing.Engine {
	public interface IButtonBarSetupImpl {
		void MoveButton(int from, int to);
		void Delete(TargetButtonImpl targetButton);
		void Edit(TargetButtonImpl targetButton);
		void New();
	}
}
