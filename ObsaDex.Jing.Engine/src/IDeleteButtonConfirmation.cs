/*
 * Asks the user to confirm the delete of a target button.
 */
namespace ObsaDex.Jing.Engine {
	public interface IDeleteButtonConfirmation {
		bool? ShowDialog();
	}
}
