/*
 * Creates the platform implementations for preview, preferences, history and launcher; preferences
 * also receive launcher settings, video settings and the target-button list.
 */
using System.Collections.ObjectModel;

namespace ObsaDex.Jing.Engine {
	public interface IImplFactory {
		IPreviewWindowImpl CreatePreviewImpl(IPreviewWindowFactory previewWindowFactory);
		IPreferencesImpl CreatePreferencesImpl(LauncherSettings launcherSettings, VideoRecorderSettings videoSettings, ObservableCollection<TargetButtonImpl> targetButtonList);
		IHistoryImpl CreateHistoryImpl();
		ILauncherImpl CreateLauncherImpl();
	}
}
