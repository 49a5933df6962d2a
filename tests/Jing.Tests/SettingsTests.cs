/*
 * Checks that the settings file written by ProgramImpl carries buttons, recorder options, flags
 * and the master login across a restart without storing passwords in plain text. It also checks
 * that settings from a newer version are refused, that an unreadable cipher drops the saved button
 * list, and that the Office button is appended to a saved list. Start builds a program around a
 * Warnings recorder and loads; WriteSettingsWithFtpButton writes a hand-made file holding one FTP
 * button. Warnings records the corrupt-settings and newer-version warnings, but throws on an
 * unknown problem so an unexpected failure fails the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI;
using Xunit;

namespace Jing.Tests
{
	/// <summary>Tests that write the one settings file share this collection.</summary>
	[Collection("Settings file")]
	public class SettingsTests
	{
		/// <summary>
		/// Records which warning dialog the program would have shown instead of showing it.
		/// </summary>
		private class Warnings : IUserWarningDlgs
		{
			public Exception Corrupt;
			public bool NeedLatestVersion;
			public void ShowNeedToGetLatestVersion() { NeedLatestVersion = true; }
			public void ShowSettingsCorrupt(Exception ex) { Corrupt = ex; }
			public void ShowUnknownSettingsProblem(Exception ex) { throw new Exception("Unknown settings problem", ex); }
		}

		/// <summary>
		/// AddOfficeButtonAsDefault is set before Load, so it already applies while the saved list
		/// is read.
		/// </summary>
		private static ProgramImpl Start(Warnings warnings, bool officeButton = false)
		{
			ProgramImpl program = new ProgramImpl(null, warnings);
			program.AddOfficeButtonAsDefault = officeButton;
			program.Load();
			return program;
		}

		/// <summary>
		/// The credentials XML is inserted inside the ShareTarget element as given; every other
		/// element is at Version 1.
		/// </summary>
		private static void WriteSettingsWithFtpButton(string ftpCredentials)
		{
			File.WriteAllText(ProgramImpl.SettingsFile, "<JingSettings Version='1'><CommunicationManager Version='1'>"
				+ "<TargetButton Name='FTP' IconKey='FtpIcon'><ShareTarget Type='FtpTarget'>" + ftpCredentials
				+ "</ShareTarget></TargetButton></CommunicationManager></JingSettings>");
		}

		[Fact]
		public void SettingsSurviveARestart()
		{
			// With no settings file, the first start has only the default buttons and counts as
			// startup one.
			File.Delete(ProgramImpl.SettingsFile);
			ProgramImpl first = Start(new Warnings());
			FtpCredentials ftp = new FtpCredentials { ServerToConnectTo = "ftp.example.org", PortToConnectTo = 2121, LoginToAttempt = "ann", PasswordToAttempt = "ftp-secret", RememberPassword = true };
			first.PreviewWindowImpl.TargetButtonList.Add(new TargetButtonImpl("My FTP", FtpTarget.DefaultIconKey, new FtpTarget { Credentials = ftp }));
			first.VideoRecorderSettings.Mute = true;
			first.VideoRecorderSettings.OutputFormat = OutputFormat.Mp4;
			first.AllowUsageTracking = false;
			first.HasSeenWebCamMessage = true;
			// The master login is static; it is cleared before the second start so the later
			// assertion shows it was reloaded from the file.
			ScreencastCredentials.MasterEmail = "ann@example.org";
			ScreencastCredentials.MasterAuthCode = "master-code";
			first.Save();

			ScreencastCredentials.MasterAuthCode = string.Empty;
			ProgramImpl second = Start(new Warnings());

			// The three default buttons come first, followed by the one added above.
			Assert.Equal(new[] { "Screencast", "Save", "Copy", "My FTP" }, second.PreviewWindowImpl.TargetButtonList.Select(b => b.ButtonName));
			Assert.Equal(first.PreviewWindowImpl.TargetButtonList, second.PreviewWindowImpl.TargetButtonList);
			// The FTP password is restored even though the raw text is not in the file.
			Assert.Equal("ftp-secret", ((FtpCredentials)second.PreviewWindowImpl.TargetButtonList[3].ShareTarget.Credentials).PasswordToAttempt);
			Assert.True(second.VideoRecorderSettings.Mute);
			Assert.Equal(OutputFormat.Mp4, second.VideoRecorderSettings.OutputFormat);
			Assert.False(second.AllowUsageTracking);
			Assert.True(second.HasSeenWebCamMessage);
			// Two loads of the same file, so the startup count is 2.
			Assert.Equal(2u, second.StartupCount);
			Assert.True(second.CommMgr.HasJingAccount);
			Assert.Equal("master-code", ScreencastCredentials.MasterAuthCode);
			string saved = File.ReadAllText(ProgramImpl.SettingsFile);
			// Both secrets come back after loading, yet neither appears as written text in the
			// file.
			Assert.DoesNotContain("ftp-secret", saved);
			Assert.DoesNotContain("master-code", saved);
		}

		[Fact]
		public void CredentialsRoundTripWithoutThePasswordInPlainText()
		{
			// Saved alone, without a program, to check the credentials' own XML.
			YouTubeCredentials creds = new YouTubeCredentials { LoginToAttempt = "ann", PasswordToAttempt = "yt-secret", ShareReturnType = ShareReturnType.None };
			StringBuilder xml = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(xml))
			{
				creds.SaveSettings(writer);
			}
			Assert.DoesNotContain("yt-secret", xml.ToString());

			YouTubeCredentials loaded = new YouTubeCredentials();
			// SaveSettings wrote a YouTubeCredentials root element, which is the node handed to
			// LoadSettings.
			loaded.LoadSettings(new XPathDocument(new StringReader(xml.ToString())).CreateNavigator().SelectSingleNode("YouTubeCredentials"));
			Assert.Equal(creds, loaded);
		}

		[Fact]
		public void SettingsOfAFutureVersionAreRefused()
		{
			// Version 2 is higher than the Version 1 used everywhere else, so loading throws and
			// the newer-version warning is raised first.
			WriteSettingsWithFtpButton("<FtpCredentials Version='2'/>");
			Warnings warnings = new Warnings();
			Assert.Throws<FutureVersionException>(() => Start(warnings));
			Assert.True(warnings.NeedLatestVersion);
		}

		[Fact]
		public void ABadCipherIsReportedAsCorruptSettingsAndTheDefaultButtonsAreKept()
		{
			// The 'AAAA' password does not decrypt; the test expects BadCipherException, and the
			// valid "My Copy" button is dropped along with the FTP one.
			File.WriteAllText(ProgramImpl.SettingsFile, "<JingSettings Version='1'><CommunicationManager Version='1'>"
				+ "<TargetButton Name='My Copy' IconKey='CopyIcon'><ShareTarget Type='CopyTarget'><CopyCredentials Version='1'/></ShareTarget></TargetButton>"
				+ "<TargetButton Name='FTP' IconKey='FtpIcon'><ShareTarget Type='FtpTarget'><FtpCredentials Version='1' Password='AAAA'/></ShareTarget></TargetButton>"
				+ "</CommunicationManager></JingSettings>");
			Warnings warnings = new Warnings();
			ProgramImpl program = Start(warnings);
			Assert.IsType<BadCipherException>(warnings.Corrupt);
			// Only the defaults remain, so the whole saved list was discarded.
			Assert.Equal(new[] { "Screencast", "Save", "Copy" }, program.PreviewWindowImpl.TargetButtonList.Select(b => b.ButtonName));
		}

		[Fact]
		public void TheOfficeButtonJoinsASavedList()
		{
			// The saved list has no Office button; with officeButton true it is appended after
			// "FTP", and BloopButtons is turned on.
			WriteSettingsWithFtpButton("<FtpCredentials Version='1'/>");
			ProgramImpl program = Start(new Warnings(), officeButton: true);
			Assert.Equal(new[] { "FTP", "Office" }, program.PreviewWindowImpl.TargetButtonList.Select(b => b.ButtonName));
			Assert.True(program.PreviewWindowImpl.BloopButtons);
		}
	}
}
