/*
 * Creates the implementations of the Pro version.
 */
using System.Collections.ObjectModel;

namespace ObsaDex.Jing.Engine
{
	public class ProVersionImplFactory : IImplFactory
	{
		public IPreviewWindowImpl CreatePreviewImpl(IPreviewWindowFactory previewWindowFactory)
		{
			return null;
		}

		public IPreferencesImpl CreatePreferencesImpl(LauncherSettings launcherSettings, VideoRecorderSettings videoSettings, ObservableCollection<TargetButtonImpl> targetButtonList)
		{
			return null;
		}

		public IHistoryImpl CreateHistoryImpl()
		{
			return null;
		}

		public ILauncherImpl CreateLauncherImpl()
		{
			return null;
		}
	}
}
