/*
 * The edit-target-button dialog as its presenter sees it: the button name and icon, the target
 * list selection and one settings panel a target.
 */
namespace ObsaDex.Jing.Engine {
	public interface IEtbd_UI {
		bool? DialogResult { set; }
		string ButtonName { get; set; }
		void SetPreviewButtonIcon(string iconKey);
		void SelectButtonName();
		void SelectScreencastListBoxItem();
		void SelectYouTubeListBoxItem();
		void SelectSaveListBoxItem();
		void SelectCopyListBoxItem();
		void SelectFtpListBoxItem();
		void SelectFlickrListBoxItem();
		void SelectOfficeListBoxItem();
		ISettingsPanel ScreencastPanel { get; }
		ISettingsPanel YouTubePanel { get; }
		ISettingsPanel SavePanel { get; }
		ISettingsPanel CopyPanel { get; }
		ISettingsPanel FtpPanel { get; }
		ISettingsPanel FlickrPanel { get; }
		ISettingsPanel OfficePanel { get; }
	}
}
