/*
 * Exercises the button-bar setup logic with in-memory fakes in place of its windows and settings
 * panels. SetupUI hands the setup code a Dialog whose ShowDialog runs the test's scripted User
 * action, so each test drives the dialog by selecting list items and then calling SaveClicked or
 * CancelClicked on the Etbd_Impl. That implementation answers through the dialog's DialogResult
 * and TargetButton. The fake Panels record visibility and the credentials passed in. SetupUI.User
 * must be set before New or Edit, because each Dialog copies it when it is created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObsaDex.Jing.Engine;
using Xunit;

namespace Jing.Tests
{
	public class ButtonSetupTests
	{
		/// <summary>
		/// Records what the dialog implementation does to a panel: Show and Hide flip Visible, and
		/// InitCredentialFields keeps the credentials given. The default name is Name and the icon
		/// key is Name plus "Icon", so "Ftp" gives "FtpIcon". CreateShareTargetFromCredentialsUI
		/// hands back Target as set, which is null for the YouTube, Save, Flickr and Office panels.
		/// </summary>
		private class Panel : ISettingsPanel
		{
			public string Name;
			public bool Visible;
			public IShareTarget Target;
			public IShareCredentials Creds;
			public string DefaultTargetButtonName { get { return Name; } }
			public string DefaultTargetButtonIconKey { get { return Name + "Icon"; } }
			public void InitCredentialFields(IShareCredentials creds) { Creds = creds; }
			public void Show() { Visible = true; }
			public void Hide() { Visible = false; }
			public IShareTarget CreateShareTargetFromCredentialsUI() { return Target; }
		}

		/// <summary>
		/// Acts like EditTargetButtonDlg: selecting a list item reports the click, and showing runs
		/// the user's actions.
		/// </summary>
		private class Dialog : IEditTargetButtonDlg, IEtbd_UI
		{
			public readonly Etbd_Impl Impl = new Etbd_Impl();
			public Action<Dialog> User;
			public string Icon;
			private bool? _result;

			/// <summary>
			/// The null check picks the InitUI overload: a new button starts from the Screencast
			/// panel, while an existing button is passed on so its own target's panel can be
			/// opened.
			/// </summary>
			public Dialog(TargetButtonImpl button, Action<Dialog> user)
			{
				User = user;
				if (button == null)
				{
					Impl.InitUI(this, ScreencastPanel);
				}
				else
				{
					Impl.InitUI(this, ScreencastPanel, button);
				}
			}

			/// <summary>
			/// Runs the script synchronously, then returns whatever the implementation set; if the
			/// script neither saves nor cancels, the result stays null.
			/// </summary>
			public bool? ShowDialog() { User(this); return _result; }
			/// <summary>
			/// The two interfaces split one value: the implementation writes the result through
			/// IEtbd_UI and the setup code reads it through IEditTargetButtonDlg, both backed by
			/// _result.
			/// </summary>
			bool? IEditTargetButtonDlg.DialogResult { get { return _result; } }
			bool? IEtbd_UI.DialogResult { set { _result = value; } }
			public TargetButtonImpl TargetButton { get { return Impl.TargetButton; } }
			public string ButtonName { get; set; }
			public void SetPreviewButtonIcon(string iconKey) { Icon = iconKey; }
			public void SelectButtonName() { }
			public void SelectScreencastListBoxItem() { Impl.ClickedTargetOption(ScreencastPanel); }
			public void SelectYouTubeListBoxItem() { Impl.ClickedTargetOption(YouTubePanel); }
			public void SelectSaveListBoxItem() { Impl.ClickedTargetOption(SavePanel); }
			public void SelectCopyListBoxItem() { Impl.ClickedTargetOption(CopyPanel); }
			public void SelectFtpListBoxItem() { Impl.ClickedTargetOption(FtpPanel); }
			public void SelectFlickrListBoxItem() { Impl.ClickedTargetOption(FlickrPanel); }
			public void SelectOfficeListBoxItem() { Impl.ClickedTargetOption(OfficePanel); }
			public ISettingsPanel ScreencastPanel { get; } = new Panel { Name = "Screencast", Target = new ScreencastTarget() };
			public ISettingsPanel YouTubePanel { get; } = new Panel { Name = "YouTube" };
			public ISettingsPanel SavePanel { get; } = new Panel { Name = "Save" };
			public ISettingsPanel CopyPanel { get; } = new Panel { Name = "Copy", Target = new CopyTarget() };
			public ISettingsPanel FtpPanel { get; } = new Panel { Name = "Ftp", Target = new FtpTarget() };
			public ISettingsPanel FlickrPanel { get; } = new Panel { Name = "Flickr" };
			public ISettingsPanel OfficePanel { get; } = new Panel { Name = "Office" };
		}

		/// <summary>
		/// Plays both the setup window and the delete confirmation. ShowDialog answers the
		/// confirmation with ConfirmDelete, which starts false, so deletes are refused until a test
		/// sets it. CanAdd keeps the last value the setup code pushed. LastDialog lets a test
		/// inspect the dialog after New or Edit returns.
		/// </summary>
		private class SetupUI : IButtonBarSetupUI, IDeleteButtonConfirmation
		{
			public Action<Dialog> User;
			public bool ConfirmDelete;
			public bool CanAdd;
			public Dialog LastDialog;

			public IEditTargetButtonDlg CreateEditTargetButtonDlg(TargetButtonImpl targetButton)
			{
				return LastDialog = new Dialog(targetButton, User);
			}

			public IDeleteButtonConfirmation CreateDeleteButtonConfirmation() { return this; }
			public bool? ShowDialog() { return ConfirmDelete; }
			public bool CanAddButton { set { CanAdd = value; } }
		}

		/// <summary>
		/// Every button gets a copy target and the same icon, and names may repeat, so tests can
		/// tell buttons apart only by reference.
		/// </summary>
		private static ObservableCollection<TargetButtonImpl> Buttons(params string[] names)
		{
			ObservableCollection<TargetButtonImpl> list = new ObservableCollection<TargetButtonImpl>();
			foreach (string name in names)
			{
				list.Add(new TargetButtonImpl(name, "CopyIcon", new CopyTarget()));
			}
			return list;
		}

		[Fact]
		public void NewButtonsAreAddedUpToTheMaximum()
		{
			// Six buttons leave room for more. The first New saves an Ftp button as the seventh,
			// taking the panel's default name, icon and exact target object. The second New saves
			// the Screencast defaults, reaching eight, after which CanAdd goes false.
			ObservableCollection<TargetButtonImpl> list = Buttons("1", "2", "3", "4", "5", "6");
			SetupUI ui = new SetupUI();
			ButtonBarSetupImpl setup = new ButtonBarSetupImpl(ui, list);
			Assert.True(ui.CanAdd);

			ui.User = d => { d.SelectFtpListBoxItem(); d.Impl.SaveClicked(); };
			setup.New();
			TargetButtonImpl added = list[6];
			Assert.Equal("Ftp", added.ButtonName);
			Assert.Equal("FtpIcon", added.IconKey);
			Assert.Same(ui.LastDialog.FtpPanel.CreateShareTargetFromCredentialsUI(), added.ShareTarget);
			Assert.True(ui.CanAdd);

			ui.User = d => d.Impl.SaveClicked();
			setup.New();
			Assert.Equal(8, list.Count);
			Assert.False(ui.CanAdd);
		}

		/// <summary>
		/// Each panel's credentials are compared with those of a freshly made target of the same
		/// kind: first the starting Screencast panel, then the Ftp panel once it is selected.
		/// </summary>
		[Fact]
		public void ANewButtonsPanelsStartFromTheirTargetsDefaultCredentials()
		{
			ObservableCollection<TargetButtonImpl> list = Buttons();
			SetupUI ui = new SetupUI();
			ui.User = d =>
			{
				Assert.Equal(new ScreencastTarget().Credentials, ((Panel)d.ScreencastPanel).Creds);
				d.SelectFtpListBoxItem();
				Assert.Equal(new FtpTarget().Credentials, ((Panel)d.FtpPanel).Creds);
				d.Impl.SaveClicked();
			};
			new ButtonBarSetupImpl(ui, list).New();
			Assert.IsType<FtpTarget>(Assert.Single(list).ShareTarget);
		}

		/// <summary>
		/// The Save panel has no target to give, so saving yields no TargetButton and the list
		/// keeps its one button.
		/// </summary>
		[Fact]
		public void APanelThatRefusesItsInputKeepsTheDialogOpen()
		{
			ObservableCollection<TargetButtonImpl> list = Buttons("1");
			SetupUI ui = new SetupUI();
			ui.User = d => { d.SelectSaveListBoxItem(); d.Impl.SaveClicked(); };
			new ButtonBarSetupImpl(ui, list).New();
			Assert.Null(ui.LastDialog.TargetButton);
			Assert.Single(list);
		}

		[Fact]
		public void EditReplacesTheButtonInPlaceAndACancelledEditChangesNothing()
		{
			ObservableCollection<TargetButtonImpl> list = Buttons("1", "2");
			// An FTP button is placed between two copy buttons, and the snapshot keeps the
			// original objects to compare by reference.
			list.Insert(1, new TargetButtonImpl("My server", "FtpIcon", new FtpTarget()));
			TargetButtonImpl[] before = new TargetButtonImpl[3];
			list.CopyTo(before, 0);
			SetupUI ui = new SetupUI();
			ButtonBarSetupImpl setup = new ButtonBarSetupImpl(ui, list);

			// The rename and the switch to Copy are both dropped on cancel, and the list must hold
			// the very same three objects.
			ui.User = d => { d.ButtonName = "Changed"; d.SelectCopyListBoxItem(); d.Impl.CancelClicked(); };
			setup.Edit(list[1]);
			Assert.Null(ui.LastDialog.TargetButton);
			Assert.Equal<TargetButtonImpl>(before, list, ReferenceEqualityComparer.Instance);

			// After saving, index 1 holds the dialog's new button object in place of the old one.
			// It keeps the name "My server" but takes the Copy icon and target, and the FTP panel
			// ends up hidden.
			ui.User = d => { d.SelectCopyListBoxItem(); d.Impl.SaveClicked(); };
			setup.Edit(list[1]);
			Panel ftp = (Panel)ui.LastDialog.FtpPanel;
			Assert.False(ftp.Visible);
			Assert.Equal<TargetButtonImpl>(new[] { before[0], ui.LastDialog.TargetButton, before[2] }, list, ReferenceEqualityComparer.Instance);
			Assert.Equal("My server", list[1].ButtonName);
			Assert.Equal("CopyIcon", list[1].IconKey);
			Assert.IsType<CopyTarget>(list[1].ShareTarget);
		}

		[Fact]
		public void EditingOpensThePanelOfTheButtonsTarget()
		{
			// No script is given because only the constructor and a selection run, and ShowDialog
			// is never called.
			Dialog dialog = new Dialog(new TargetButtonImpl("Ftp", "FtpIcon", new FtpTarget()), null);
			Assert.True(((Panel)dialog.FtpPanel).Visible);
			Assert.False(((Panel)dialog.ScreencastPanel).Visible);

			// This button's name equals the Ftp panel's default, and here the test expects the
			// name to follow the newly picked Flickr target.
			dialog.SelectFlickrListBoxItem();
			Assert.Equal("Flickr", dialog.ButtonName);
		}

		[Fact]
		public void DeleteAsksFirstAndRemovesThatVeryButtonAfterAMove()
		{
			// Nine buttons, already over the eight-button limit, with two named "Same" so that
			// removal by name would remove the wrong one.
			ObservableCollection<TargetButtonImpl> list = Buttons("Same", "2", "3", "4", "5", "6", "7", "8", "Same");
			TargetButtonImpl first = list[0];
			TargetButtonImpl last = list[8];
			SetupUI ui = new SetupUI();
			ButtonBarSetupImpl setup = new ButtonBarSetupImpl(ui, list);
			Assert.False(ui.CanAdd);

			// Moving index 8 to index 1 shifts the other buttons, so the old index of last no
			// longer points at it.
			setup.MoveButton(8, 1);
			Assert.Same(last, list[1]);

			// ConfirmDelete is still false, so the refused confirmation leaves all nine buttons.
			setup.Delete(last);
			Assert.Equal(9, list.Count);

			ui.ConfirmDelete = true;
			setup.Delete(last);
			Assert.Same(first, list[0]);
			Assert.DoesNotContain<TargetButtonImpl>(last, list, ReferenceEqualityComparer.Instance);
			Assert.False(ui.CanAdd);

			// Going from eight buttons to seven makes room again, so CanAdd turns true.
			setup.Delete(list[3]);
			Assert.True(ui.CanAdd);
		}

		[Fact]
		public void TheNameFollowsTheTargetUntilTheUserTypesOne()
		{
			// With no button, the dialog starts on the Screencast panel and takes its name.
			Dialog dialog = new Dialog(null, null);
			Assert.Equal("Screencast", dialog.ButtonName);
			Assert.True(((Panel)dialog.ScreencastPanel).Visible);

			dialog.SelectFtpListBoxItem();
			Assert.Equal("Ftp", dialog.ButtonName);
			Assert.Equal("FtpIcon", dialog.Icon);
			Assert.False(((Panel)dialog.ScreencastPanel).Visible);

			// Once the name is marked as typed by the user, later target changes keep "Mine" but
			// still update the icon.
			dialog.Impl.TargetButtonNameWasDirtied();
			dialog.ButtonName = "Mine";
			dialog.SelectCopyListBoxItem();
			Assert.Equal("Mine", dialog.ButtonName);
			Assert.Equal("CopyIcon", dialog.Icon);
		}
	}
}
