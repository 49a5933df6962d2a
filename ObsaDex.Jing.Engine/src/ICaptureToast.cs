/*
 * A toast that tells the user where a capture went; share targets and history items fill it in.
 */
namespace ObsaDex.Jing.Engine {
	public interface ICaptureToast {
		string Title { get; set; }
		string NotifyText { set; }
		string URL { set; }
	}
}
