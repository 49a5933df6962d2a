/*
 * Reports the left and top coordinates of the virtual screen spanning all monitors.
 */
namespace ObsaDex.Jing.Engine {
	public interface IJingSystemParameters {
		double VirtualScreenLeft();
		double VirtualScreenTop();
	}
}
