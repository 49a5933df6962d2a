/*
 * Checks that preferences from FreeVersionImplFactory pass changes on to the LauncherSettings and
 * VideoRecorderSettings objects they are given, and that they raise the launcher events. It also
 * checks that LauncherSettings survives an XML save and load.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using ObsaDex.Jing.Engine;
using Xunit;

namespace Jing.Tests
{
	/// <summary>
	/// A KeyGesture cannot be made without WPF, so the capture hot key's own path (CaptureHotKey →
	/// SetCaptureHotKeyEvent) cannot run here; its WPF-free half, UnregisterCaptureKeyEvent, and the
	/// ShowLauncherEvent raised the same way are tested instead.
	/// </summary>
	public class LauncherPreferencesTests
	{
		private static IPreferencesImpl FreePreferences(LauncherSettings launcher, VideoRecorderSettings video)
		{
			// An empty button collection is passed in, since these tests need no buttons.
			return new FreeVersionImplFactory().CreatePreferencesImpl(launcher, video, new ObservableCollection<TargetButtonImpl>());
		}

		[Fact]
		public void PreferencesAskTheLauncherToHideAndToReleaseItsHotKey()
		{
			LauncherSettings launcher = new LauncherSettings();
			IPreferencesImpl prefs = FreePreferences(launcher, new VideoRecorderSettings());
			ShowLauncherEventArgs shown = null;
			bool released = false;
			// Handlers are attached before the calls so that both raised events are caught.
			prefs.ShowLauncherEvent += (s, e) => shown = e;
			prefs.UnregisterCaptureKeyEvent += (s, e) => released = true;

			prefs.ShowLauncher = false;
			prefs.UnregisterCaptureKey();

			Assert.False(shown.ShowLauncher);
			Assert.False(launcher.ShowLauncher);
			Assert.True(released);
		}

		[Fact]
		public void FreeVideoFormatReachesTheRecorderSettingsAsSwfOnly()
		{
			// The recorder starts at Mp4 and Mp4 is requested too, yet the free preferences must
			// store Swf.
			VideoRecorderSettings video = new VideoRecorderSettings { OutputFormat = OutputFormat.Mp4 };
			IPreferencesImpl prefs = FreePreferences(new LauncherSettings(), video);

			prefs.VideoFormat = OutputFormat.Mp4;
			prefs.EnableVideoHotKeys = false;

			Assert.Equal(OutputFormat.Swf, video.OutputFormat);
			Assert.False(video.UseVideoHotKeys);
		}

		[Fact]
		public void LauncherSettingsKeepTheDockPlaceAcrossSaveAndLoad()
		{
			LauncherSettings saved = new LauncherSettings { ScreenIndex = 1, DockAt = DockSite.Left, RelativeCenter = 0.25, ShowLauncher = false };
			StringWriter text = new StringWriter();
			// Disposing the writer flushes it, so the text is complete before it is read back.
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				saved.SaveSettings(writer);
			}

			LauncherSettings loaded = new LauncherSettings();
			// LoadSettings is given the LauncherSettings element that SaveSettings wrote as the
			// document root.
			loaded.LoadSettings(new XPathDocument(new StringReader(text.ToString())).CreateNavigator().SelectSingleNode("LauncherSettings"));

			Assert.Equal(1u, loaded.ScreenIndex);
			Assert.Equal(DockSite.Left, loaded.DockAt);
			Assert.Equal(0.25, loaded.RelativeCenter);
			Assert.False(loaded.ShowLauncher);
		}
	}
}
