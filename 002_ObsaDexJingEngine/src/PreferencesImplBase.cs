/*
 * Backs the preferences window over the launcher settings, the video recorder settings and the
 * target-button list.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ObsaDex.Jing.Engine
{
	public abstract class PreferencesImplBase : IPreferencesImpl
	{
		protected LauncherSettings _launcherSettings;
		protected VideoRecorderSettings _videoSettings;
		protected ObservableCollection<TargetButtonImpl> _targetButtonList;

		public event EventHandler<ShowLauncherEventArgs> ShowLauncherEvent;
		public event EventHandler<EventArgs> UnregisterCaptureKeyEvent;
		public event EventHandler<SetCaptureKeyArgs> SetCaptureHotKeyEvent;

		internal void Initialize(LauncherSettings launcherSettings, VideoRecorderSettings videoSettings, ObservableCollection<TargetButtonImpl> targetButtonList)
		{
			_launcherSettings = launcherSettings;
			_videoSettings = videoSettings;
			_targetButtonList = targetButtonList;
		}

		public bool ShowLauncher
		{
			get { return false; }
			set { }
		}

		public bool EnableVideoHotKeys
		{
			get { return false; }
			set { }
		}

		public virtual ImageSource GetLogoSource()
		{
			return null;
		}

		public virtual Visibility GetGoProVisibility()
		{
			return Visibility.Collapsed;
		}

		public virtual void SetUpVideoFormatOptions(ComboBoxItem swfItem, ComboBoxItem mp4Item)
		{
		}

		public ObservableCollection<TargetButtonImpl> TargetButtonList
		{
			get { return _targetButtonList; }
		}

		public bool LaunchOnStartup
		{
			get { return false; }
			set { }
		}

		public virtual OutputFormat VideoFormat
		{
			set { }
		}

		public KeyGesture CaptureHotKey
		{
			get { return null; }
			set { }
		}

		public void UnregisterCaptureKey()
		{
		}
	}
}
