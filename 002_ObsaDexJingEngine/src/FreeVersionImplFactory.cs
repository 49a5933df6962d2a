using System.Collections.ObjectModel;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.Engine
{
	public class FreeVersionImplFactory : IImplFactory
	{
		public FreeVersionImplFactory()
		{
		}
 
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
