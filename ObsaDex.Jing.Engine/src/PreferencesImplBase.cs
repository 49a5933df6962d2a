/*
 * Backs the preferences window over the launcher settings, the video recorder settings and the
 * target-button list. Changing the capture hot key or the launcher's visibility raises an event that
 * Program passes on to the launcher window; launch on startup is a Run value in the registry.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace ObsaDex.Jing.Engine
{
	public abstract class PreferencesImplBase : IPreferencesImpl
	{
		private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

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
			get { return _launcherSettings.ShowLauncher; }
			set
			{
				_launcherSettings.ShowLauncher = value;
				if (ShowLauncherEvent != null)
				{
					ShowLauncherEvent(this, new ShowLauncherEventArgs(value));
				}
			}
		}

		public bool EnableVideoHotKeys
		{
			get { return _videoSettings.UseVideoHotKeys; }
			set { _videoSettings.UseVideoHotKeys = value; }
		}

		public virtual ImageSource GetLogoSource()
		{
			return new BitmapImage(new Uri("pack://application:,,,/Jing;component/Resources/JingLogoPro.png"));
		}

		public virtual Visibility GetGoProVisibility()
		{
			return Visibility.Collapsed;
		}

		/// <summary>
		/// Selects the item of the current output format.
		/// </summary>
		public virtual void SetUpVideoFormatOptions(ComboBoxItem swfItem, ComboBoxItem mp4Item)
		{
			if (_videoSettings.OutputFormat == OutputFormat.Mp4)
			{
				mp4Item.IsSelected = true;
			}
			else
			{
				swfItem.IsSelected = true;
			}
		}

		public ObservableCollection<TargetButtonImpl> TargetButtonList
		{
			get { return _targetButtonList; }
		}

		/// <summary>
		/// The program's value under the current user's Run key (Windows only).
		/// </summary>
		public bool LaunchOnStartup
		{
			get
			{
				if (!OperatingSystem.IsWindows())
				{
					return false;
				}
				using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(RunKeyPath))
				{
					return runKey != null && runKey.GetValue(JingDefines.ProductName) != null;
				}
			}
			set
			{
				if (!OperatingSystem.IsWindows())
				{
					return;
				}
				using (RegistryKey runKey = Registry.CurrentUser.CreateSubKey(RunKeyPath))
				{
					if (value)
					{
						runKey.SetValue(JingDefines.ProductName, "\"" + Environment.ProcessPath + "\"");
					}
					else
					{
						runKey.DeleteValue(JingDefines.ProductName, false);
					}
				}
			}
		}

		public virtual OutputFormat VideoFormat
		{
			set { _videoSettings.OutputFormat = value; }
		}

		/// <summary>
		/// Keeps the new hot key in the launcher settings and asks for it to be registered.
		/// </summary>
		public KeyGesture CaptureHotKey
		{
			get { return _launcherSettings.CaptureHotKey; }
			set
			{
				HotKeyGesture hotKey = new HotKeyGesture(value.Key, value.Modifiers);
				_launcherSettings.CaptureHotKey = hotKey;
				if (SetCaptureHotKeyEvent != null)
				{
					SetCaptureHotKeyEvent(this, new SetCaptureKeyArgs(hotKey));
				}
			}
		}

		/// <summary>
		/// Asks for the capture hot key to be released while the preferences window records a new one.
		/// </summary>
		public void UnregisterCaptureKey()
		{
			if (UnregisterCaptureKeyEvent != null)
			{
				UnregisterCaptureKeyEvent(this, EventArgs.Empty);
			}
		}
	}
}
