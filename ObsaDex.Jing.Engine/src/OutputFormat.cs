/*
 * Selects the video output format, MP4 or SWF, as set through IPreferencesImpl.VideoFormat.
 */
namespace ObsaDex.Jing.Engine {
	public enum OutputFormat {
		Mp4,
		Swf
	}
}
