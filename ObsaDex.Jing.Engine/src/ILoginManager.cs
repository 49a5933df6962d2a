/*
 * Asks the user for each share service's login details, filling the passed credentials, or the
 * Flickr target itself, and returns a bool.
 */
namespace ObsaDex.Jing.Engine {
	public interface ILoginManager {
		bool PromptForScreencastCredentials(ScreencastCredentials creds);
		bool PromptForSaveCredentials(SaveCredentials creds);
		bool PromptForFlickrCredentials(FlickrTarget target);
		bool PromptForFtpCredentials(FtpCredentials creds);
		bool PromptForYouTubeCredentials(YouTubeCredentials creds);
	}
}
