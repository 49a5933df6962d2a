/*
 * Builds the Free version's preview, preferences, history and launcher implementations, a new
 * instance on each call. The preview implementation gets the given window factory, and the
 * preferences implementation is initialised with the launcher settings, video settings and button
 * list before it is returned.
 */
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
			FreePreviewWindowImpl impl = new FreePreviewWindowImpl();
			impl.PreviewWindowFactory = previewWindowFactory;
			return impl;
		}

		public IPreferencesImpl CreatePreferencesImpl(LauncherSettings launcherSettings, VideoRecorderSettings videoSettings, ObservableCollection<TargetButtonImpl> targetButtonList)
		{
			FreePreferencesImpl impl = new FreePreferencesImpl();
			impl.Initialize(launcherSettings, videoSettings, targetButtonList);
			return impl;
		}

		public IHistoryImpl CreateHistoryImpl()
		{
			return new FreeHistoryImpl();
		}

		public ILauncherImpl CreateLauncherImpl()
		{
			return new LauncherImpl();
		}
	}
}
