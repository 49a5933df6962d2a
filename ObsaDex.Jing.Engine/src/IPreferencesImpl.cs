/*
 * Backs the preferences screen: launcher visibility, video hot keys, launch on startup, video
 * output format, capture hot key and the target-button list. Its events let listeners show the
 * launcher, drop the capture key or register a new one.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ObsaDex.Jing.Engine {
	public interface IPreferencesImpl {
		event EventHandler<ShowLauncherEventArgs> ShowLauncherEvent;

		event EventHandler<EventArgs> UnregisterCaptureKeyEvent;
		event EventHandler<SetCaptureKeyArgs> SetCaptureHotKeyEvent;

		bool ShowLauncher { get; set; }
		bool EnableVideoHotKeys { get; set; }
		ImageSource GetLogoSource();
		Visibility GetGoProVisibility();
		/// <summary>
		/// Receives the SWF and MP4 combo box items so the implementation can set them up.
		/// </summary>
		void SetUpVideoFormatOptions(ComboBoxItem swfItem, ComboBoxItem mp4Item);
		ObservableCollection<TargetButtonImpl> TargetButtonList { get; }
		bool LaunchOnStartup { get; set; }
		/// <summary>
		/// Write-only: the chosen format can be set here but not read back.
		/// </summary>
		OutputFormat VideoFormat { set; }
		KeyGesture CaptureHotKey { get; set; }

		void UnregisterCaptureKey();
	}
}
