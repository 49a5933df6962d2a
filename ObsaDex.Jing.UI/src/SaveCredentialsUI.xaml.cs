/*
 * Settings panel for a save destination: it loads stored save credentials into its combo boxes and
 * text boxes, and reads them back out into a new save target. The host calls InitCredentialFields
 * to fill the controls and CreateShareTargetFromCredentialsUI to build the result. _saveDirectory
 * carries the chosen custom folder between the two, set either from the stored credentials or from
 * the folder dialog opened by the Other item. The custom directory item stays hidden until a
 * folder is chosen, and then shows a shortened name of that folder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ObsaDex.Jing.Engine;

namespace ObsaDex.Jing.UI
{
	/// <summary>
	///<para> Credentials UI for Save targets, used for specifying location and behavior of save.</para>
	/// </summary>
	public partial class SaveCredentialsUI : UserControl, ISettingsPanel
	{
		/// <summary>
		/// Full path of the custom folder; the combo item shows only a shortened display name, so
		/// the real path is kept here for saving.
		/// </summary>
		private string _saveDirectory;

		public SaveCredentialsUI()
		{
			InitializeComponent();
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (PathClipboardResultOption.IsSelected)
			{
				CustomTextStackPanel.Height = 0;
			}
			else
			{
				CustomTextStackPanel.Height = CustomTextStackPanel.ActualHeight;
			}
		}

		#region ISettingsPanel Members
		public string DefaultTargetButtonName
		{
			get { return SaveTarget.DefaultButtonName; }
		}
		public string DefaultTargetButtonIconKey
		{
			get { return "SaveIcon"; }
		}
		public void InitCredentialFields(IShareCredentials icreds)
		{
			SaveCredentials creds = icreds as SaveCredentials;
			if (creds.AlwaysPromptOnSave)
			{
				AskDirectoryOption.IsSelected = true;
			}
			else
			{
				// Trailing separators are stripped so the desktop comparison below still matches;
				// a stored desktop path ending in a separator selects the Desktop item, not a
				// custom one.
				_saveDirectory = (string.IsNullOrEmpty(creds.SaveDirectory))
									? string.Empty
									: creds.SaveDirectory.TrimEnd(new char[] { System.IO.Path.DirectorySeparatorChar });

				if (string.IsNullOrEmpty(_saveDirectory) ||
					_saveDirectory.Equals(
						System.IO.Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory))))
				{
					DesktopDirectoryOption.IsSelected = true;
				}
				else
				{
					// An empty display name falls back to the Desktop item rather than showing a
					// blank custom item.
					string displayDirectory = PathUtilities.GetDisplayDirectory(_saveDirectory);

					if (!string.IsNullOrEmpty(displayDirectory))
					{
						SelectCustomDirectoryOption(displayDirectory);
					}
					else
					{
						DesktopDirectoryOption.IsSelected = true;
					}
				}
			}

			if (creds.UseCustomReturnText)
			{
				CustomClipboardResultOption.IsSelected = true;
			}
			else
			{
				PathClipboardResultOption.IsSelected = true;
			}

			_imageCustomReturnTextBox.Text = CustomTemplateStringUtl.PrepTemplateTextForUI(creds.ImageCustomTextToReturn);
			_videoCustomReturnTextBox.Text = CustomTemplateStringUtl.PrepTemplateTextForUI(creds.VideoCustomTextToReturn);
		}
		public void Show()
		{
			Visibility = Visibility.Visible;
		}
		public void Hide()
		{
			Visibility = Visibility.Collapsed;
		}
		#endregion

		public IShareTarget CreateShareTargetFromCredentialsUI()
		{
			IShareTarget target = null;
			SaveCredentials creds = new SaveCredentials();
			if (DestinationComboBox.SelectedItem == AskDirectoryOption)
			{
				creds.AlwaysPromptOnSave = true;
			}
			else
			{
				creds.AlwaysPromptOnSave = false;

				if (DestinationComboBox.SelectedItem == DesktopDirectoryOption)
				{
					// The desktop path is looked up when the target is built, not taken from the
					// loaded credentials.
					creds.SaveDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
				}
				else if (DestinationComboBox.SelectedItem == CustomDirectoryOption)
				{
					creds.SaveDirectory = _saveDirectory;
				}
			}
			// The custom templates are copied only when custom text is chosen; otherwise they are
			// left unset on the new credentials.
			if (PathClipboardResultOption.IsSelected)
			{
				creds.UseCustomReturnText = false;
			}
			else
			{
				creds.UseCustomReturnText = true;
				creds.ImageCustomTextToReturn = CustomTemplateStringUtl.PrepTemplateTextForSaving(_imageCustomReturnTextBox.Text);
				creds.VideoCustomTextToReturn = CustomTemplateStringUtl.PrepTemplateTextForSaving(_videoCustomReturnTextBox.Text);
			}
			target = new SaveTarget();
			target.Credentials = creds;
			return target;
		}

		#region user interaction events
		private void DestinationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (DestinationComboBox.SelectedItem == OtherDirectoryOption)
			{
				System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// Picking the desktop folder maps back to the Desktop item, so it is not
					// stored as a custom folder. The nested selection change does not reopen the
					// dialog, because the new item is not Other.
					if (dlg.SelectedPath == Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory))
					{
						DestinationComboBox.SelectedItem = DesktopDirectoryOption;
					}
					else
					{
						_saveDirectory = dlg.SelectedPath;
						SelectCustomDirectoryOption(PathUtilities.GetDisplayDirectory(_saveDirectory));
					}
				}
				else
				{
					// Cancelling the dialog falls back to the first item, Ask every time.
					DestinationComboBox.SelectedIndex = 0;
				}
				dlg.Dispose();
			}
		}

		private void SelectCustomDirectoryOption(string displayDirectory)
		{
			// Any directory name longer than this will eat up too much of the combobox
			const int MaxLength = 30;

			// Example: a 40-character name becomes its first 27 characters plus three dots, 30
			// characters in all.
			if (displayDirectory.Length > MaxLength)
			{
				displayDirectory = displayDirectory.Substring(0, MaxLength - 3) + "...";
			}

			CustomDirectoryOption.Content = displayDirectory;
			CustomDirectoryOption.Visibility = Visibility.Visible;
			CustomDirectoryOption.IsSelected = true;
		}
		private void OnRequestNavigate(object sender, RoutedEventArgs e)
		{
			Hyperlink hlink = sender as Hyperlink;
			if ((hlink != null) && (hlink.NavigateUri != null))
			{
				UtilityMethods.LaunchUri(hlink.NavigateUri);
			}
		}

		#endregion
	}
}
