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
			ProPreviewWindowImpl impl = new ProPreviewWindowImpl();
			// The factory is given through a property, not the constructor, so it is assigned here
			// before the preview implementation is handed back.
			impl.PreviewWindowFactory = previewWindowFactory;
			return impl;
		}

		public IPreferencesImpl CreatePreferencesImpl(LauncherSettings launcherSettings, VideoRecorderSettings videoSettings, ObservableCollection<TargetButtonImpl> targetButtonList)
		{
			ProPreferencesImpl impl = new ProPreferencesImpl();
			// Initialize runs before the object is returned, so callers always get preferences
			// already bound to these settings and this button list.
			impl.Initialize(launcherSettings, videoSettings, targetButtonList);
			return impl;
		}

		public IHistoryImpl CreateHistoryImpl()
		{
			return new ProHistoryImpl();
		}

		public ILauncherImpl CreateLauncherImpl()
		{
			// Unlike the other three methods, this one returns LauncherImpl, not a Pro-prefixed
			// type.
			return new LauncherImpl();
		}
	}
}
