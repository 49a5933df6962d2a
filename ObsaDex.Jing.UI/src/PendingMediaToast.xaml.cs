/*
 * Toast content that offers to reopen the captures whose media IDs are listed in the pending list
 * of UpdateSettings. Either button ends in CloseToast, which empties and saves that list, so the
 * offer is made only once, and then closes the hosting window found by climbing the logical tree.
 */
namespace ObsaDex.Jing.UI
{
	using System.Windows;
	using System.Windows.Controls;
	using ObsaDex.Jing.Engine;

	public partial class PendingMediaToast : Grid
	{
		public PendingMediaToast()
			: base()
		{
			this.InitializeComponent();
		}

		protected void CloseToast()
		{
			// Clearing and saving happen before the close, even on cancel, so declined captures
			// are not offered again.
			Program.Instance.Settings.UpdateSettings.MediaToOpen.Clear();
			Program.Instance.Settings.SaveSettings();
			Window window = FindContainingWindow(this);
			if (window != null)
			{
				if (window.IsLoaded)
					window.Close();
			}
		}

		void CancelClicked(object sender, RoutedEventArgs e)
		{
			this.CloseToast();
		}

		/// <summary>
		/// Compares each pending ID with every loaded document; IDs that match no document are
		/// silently dropped when CloseToast clears the list.
		/// </summary>
		protected void OpenClicked(object sender, RoutedEventArgs e)
		{
			foreach (string mediaID in Program.Instance.Settings.UpdateSettings.MediaToOpen)
			{
				foreach (IContentDocument contentDoc in Program.Instance.ContentDocumentCollection)
				{
					if (contentDoc.MediaIdInDataStore == mediaID)
						Program.Instance.OpenExistingMedia(contentDoc);
				}
			}
			this.CloseToast();
		}

		/// <summary>
		/// Climbs the logical tree recursively and returns null when it reaches the root without
		/// finding a Window.
		/// </summary>
		static private Window FindContainingWindow(DependencyObject element)
		{
			DependencyObject parent = LogicalTreeHelper.GetParent(element);
			if (parent == null)
				return null;
			if (parent is Window)
				return (Window)parent;
			return FindContainingWindow(parent);
		}
	}
}
