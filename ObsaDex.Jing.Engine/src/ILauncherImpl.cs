/*
 * Holds the launcher's settings object, which callers may read or replace.
 */
namespace ObsaDex.Jing.Engine {
	public interface ILauncherImpl {
		LauncherSettings Settings { get; set; }
	}
}
