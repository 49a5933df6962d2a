/*
 * Lets the user edit the output folder and the link and embed text templates held by a
 * FileCredentials object. The stored templates use positional placeholders {0}, {1} and {2}, while
 * the text boxes show the readable tokens [filename], [width] and [height]; ReplaceStrings
 * converts in either direction. OnLoad fills the boxes from the credentials, so Credentials must
 * be set before the window loads. OK validates the folder, converts the tokens back and writes
 * everything into that same credentials object, while Cancel leaves it untouched.
 */
namespace ObsaDex.Jing.UI {
	using System;
	using System.IO;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;

	using ObsaDex.Jing.Engine;

	/// <summary>
	/// Interaction logic for FileOuputSettings.xaml
	/// </summary>
	public partial class FileOuputSettings : Window {
		private FileCredentials _credentials;

		/// <summary>
		/// The setter casts with as, so any IShareCredentials that is not a FileCredentials is
		/// stored as null.
		/// </summary>
		public IShareCredentials Credentials {
			get { return this._credentials; }
			set {
				this._credentials = value as FileCredentials;
			}
		}

		/// <summary>
		/// Parallel arrays: the token at index i pairs with the placeholder at the same index, and
		/// ReplaceStrings requires the two lengths to match.
		/// </summary>
		static String[] shareTokensArray = { "[filename]", "[width]", "[height]" };
		static String[] replaceTokensArray = { "{0}", "{1}", "{2}" };

		private void OnLoad(object sender, System.Windows.RoutedEventArgs args) {
			this.TargetDirectory.Text = this._credentials.OutputDirectory;
			// Shows stored placeholders as tokens, for example "{0} ({1}x{2})" appears as
			// "[filename] ([width]x[height])".
			this._urlTemplateTextBox.Text = this.ReplaceStrings(this._credentials.UrlShareText, replaceTokensArray, shareTokensArray);
			this._embedTemplateImagesTextBox.Text = this.ReplaceStrings(this._credentials.EmbedShareText[ContentType.Image], replaceTokensArray, shareTokensArray);
			this._embedTemplateVideosTextBox.Text = this.ReplaceStrings(this._credentials.EmbedShareText[ContentType.Video], replaceTokensArray, shareTokensArray);
		}

		public FileOuputSettings()
		{
			this.InitializeComponent();
		}

		private void OnBrowseForDirectory(object sender, RoutedEventArgs e) {
			System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
			if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				this.TargetDirectory.Text = fbd.SelectedPath;
			}
		}

		private void StartDrag(object sender, System.Windows.Input.MouseEventArgs e) {
			DragMove();
		}

		private void OnOkButtonClick(object sender, System.Windows.RoutedEventArgs e) {
			// An empty or missing folder shows the error text and returns without setting
			// DialogResult, so the dialog stays open and none of the fields are written back.
			if (String.IsNullOrEmpty(this.TargetDirectory.Text) || !Directory.Exists(this.TargetDirectory.Text)) {
				this._errorText.Visibility = System.Windows.Visibility.Visible;
				this.TargetDirectory.Focus();
				return; // don't close the window!
			} else {
				// Appending a separator before GetDirectoryName leaves the folder itself as the
				// result, for example "C:\Caps" becomes "C:\Caps\" and then "C:\Caps", and the
				// final append makes the stored value end with a separator.
				this._credentials.OutputDirectory = Path.GetDirectoryName(this.TargetDirectory.Text + Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			}

			// Reverses the OnLoad conversion, so typed tokens are stored as {0}, {1} and {2}
			// again.
			this._credentials.UrlShareText = this.ReplaceStrings(this._urlTemplateTextBox.Text, shareTokensArray, replaceTokensArray);
			this._credentials.EmbedShareText[ContentType.Image] = this.ReplaceStrings(this._embedTemplateImagesTextBox.Text, shareTokensArray, replaceTokensArray);
			this._credentials.EmbedShareText[ContentType.Video] = this.ReplaceStrings(this._embedTemplateVideosTextBox.Text, shareTokensArray, replaceTokensArray);
			this.DialogResult = true;
		}

		/// <summary>
		/// Applies each pair in array order on one StringBuilder, so a later pair sees the output
		/// of earlier ones; unequal array lengths throw ArgumentException.
		/// </summary>
		private string ReplaceStrings(string sourceString, string[] lookFor, string[] replaceWith) {

			if (lookFor.Length != replaceWith.Length) {
				throw new ArgumentException();
			}

			StringBuilder modifiedString = new StringBuilder(sourceString);
			for (int i = 0; i < lookFor.Length; i++) {
				modifiedString = modifiedString.Replace(lookFor[i], replaceWith[i]);
			}

			return modifiedString.ToString();
		}

		private void OnCancelButtonClick(object sender, System.Windows.RoutedEventArgs e) {
			this.DialogResult = false;
		}

		/// <summary>
		/// Opens the hyperlink's absolute URI through Program.LaunchUrlOrFile, doing nothing when
		/// the sender is not a Hyperlink or has no target.
		/// </summary>
		void OnRequestNavigate(object sender, RoutedEventArgs e)
		{
			Hyperlink link = sender as Hyperlink;
			if (link != null && link.NavigateUri != null)
			{
				Program.LaunchUrlOrFile(link.NavigateUri.AbsoluteUri);
			}
		}
	}
}
