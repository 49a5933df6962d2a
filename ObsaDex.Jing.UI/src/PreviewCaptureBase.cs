/*
 * Base window for previewing a capture and choosing what to do with it: share, embed, save to a
 * file or cancel. The button handlers only record the choice on the PreviewWindowHelper and close
 * the window. The saving and sharing happen in OnClosing, which passes the chosen target and
 * server media ID to the helper, stores the capture and then shares it. The helper's share and
 * history events are re-raised through this window's public delegates, and subclasses must supply
 * SaveDefaultShareTarget.
 */
namespace ObsaDex.Jing.UI
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using ObsaDex.Jing.Engine;

	public abstract class PreviewCaptureBase : Window
	{
		/// <summary>
		/// For file saves this holds the full path picked in PromptForSave; OnClosing hands it to
		/// the helper.
		/// </summary>
		protected string _mediaIdOnServer;

		/// <summary>
		/// Filled from the helper's events by the pass-through methods below, which skip raising
		/// them when these delegates are null.
		/// </summary>
		public EventHandler<CaptureEventArgs> ShareEvent;
		public EventHandler<CaptureEventArgs> AddToHistoryEvent;

		protected PreviewWindowHelper _pwh;
		protected IContentDocument _captureData;

		/// <summary>
		/// Remains SharingSite until a radio button or the save dialog changes it, and is copied to
		/// the helper in OnClosing.
		/// </summary>
		protected ShareTargetType _currentShareTarget = ShareTargetType.SharingSite;

		public PreviewCaptureBase()
		{
			// Keeps the window 20 pixels smaller than the primary screen in each direction.
			this.MaxWidth = SystemParameters.FullPrimaryScreenWidth - 20;
			this.MaxHeight = SystemParameters.FullPrimaryScreenHeight - 20;
			this._pwh = new PreviewWindowHelper();
			this._pwh.ShareEvent += new EventHandler<CaptureEventArgs>(this.SharePassThru);
			this._pwh.AddToHistoryEvent += new EventHandler<CaptureEventArgs>(this.AddToHistoryPassThru);
		}

		protected virtual void OnLoaded(object sender, RoutedEventArgs args)
		{
		}

		private void SharePassThru(object sender, CaptureEventArgs args)
		{
			if (ShareEvent != null)
			{
				ShareEvent(sender, args);
			}
		}

		private void AddToHistoryPassThru(object sender, CaptureEventArgs args)
		{
			if (AddToHistoryEvent != null)
			{
				AddToHistoryEvent(sender, args);
			}
		}

		public bool IsNewCapture
		{
			get { return this._pwh.IsNewCapture; }
			set { this._pwh.IsNewCapture = value; }
		}

		/// <summary>
		/// Only records Share as the return type; Close then triggers OnClosing, which does the
		/// actual sharing.
		/// </summary>
		public virtual void OnShareButtonClick(object sender, RoutedEventArgs args)
		{
			SaveDefaultShareTarget();
			this._pwh.ReturnType = CommunicationManager.ShareReturnType.Share;
			this.Close();
		}

		public virtual void OnEmbedButtonClick(object sender, RoutedEventArgs args)
		{
			SaveDefaultShareTarget();
			this._pwh.ReturnType = CommunicationManager.ShareReturnType.Embed;
			this.Close();
		}

		protected abstract void SaveDefaultShareTarget();

		/// <summary>
		/// OnClosing still runs after a cancel and passes the capture to the helper, which can read
		/// WasCancelled.
		/// </summary>
		public virtual void OnCancelButtonClick(object sender, RoutedEventArgs args)
		{
			this._pwh.WasCancelled = true;
			this.Close();
		}

		/// <summary>
		/// The target and ID must be set before SaveToDataStore, which takes the capture by ref, so
		/// ShareDocument receives whatever instance that call leaves. A ShareCanceledException
		/// keeps the window open and removes the capture from the document collection. The image
		/// reference is cleared in every case, including when the close was cancelled.
		/// </summary>
		public virtual void OnClosing(object sender, CancelEventArgs args) {
			this._pwh.ShareTarget = this._currentShareTarget;
			this._pwh.MediaIdOnServer = this._mediaIdOnServer;
			this._pwh.SaveToDataStore(ref this._captureData);
			try {
				this._pwh.ShareDocument(this._captureData);
			} catch (ShareCanceledException) {
				args.Cancel = true;
				Program.Instance.ContentDocumentCollection.Remove(this._captureData);
			}

            IImageDocument doc = this._captureData as IImageDocument;
			if (doc != null) {
				doc.Image = null;
			}
		}

		/// <summary>
		/// Expects the radio button's Tag to hold a ShareTargetType; a null Tag fails to unbox with
		/// NullReferenceException, which falls back to SharingSite.
		/// </summary>
		public virtual void OnOutputSelectionChange(object sender, EventArgs args)
		{
			RadioButton radio = sender as RadioButton;
			if (radio != null)
			{
				try
				{
					this._currentShareTarget = (ShareTargetType)radio.Tag;
				}
				catch (NullReferenceException)
				{
					this._currentShareTarget = ShareTargetType.SharingSite; ;
				}

			}
		}

		protected void PositionWindow()
		{
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}

		/// <summary>
		/// Lets the window be dragged by pressing anywhere that passes the mouse-down to it.
		/// </summary>
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			DragMove();
		}

		#region Tool tip functions
		/// <summary>
		/// Fills the tip from the button's Tag, used as a format string with the current target as
		/// {0}, and centres it over the button inside outputButtonArea. It keeps 5 pixels of margin
		/// on each side. For example, with an area 300 wide, a button centre at 280 and a tip 80
		/// wide, left is 240; 320 exceeds 295, so left becomes 215.
		/// </summary>
		protected void UpdateTooltip(Button button, TextBlock buttonTipTextBlock, StackPanel outputButtonArea)
		{
			buttonTipTextBlock.Text = string.Format(button.Tag as string, _currentShareTarget);
			// Resetting the margin and updating layout first makes DesiredSize reflect the new
			// text before it is used for positioning.
			buttonTipTextBlock.Margin = new Thickness(0, 0, 0, 0);
			buttonTipTextBlock.UpdateLayout();

			Point p = button.PointToScreen(new Point(button.ActualWidth / 2, 0));

			double left = outputButtonArea.PointFromScreen(p).X;
			left -= (buttonTipTextBlock.DesiredSize.Width / 2);

			if ((left + buttonTipTextBlock.DesiredSize.Width) > (outputButtonArea.ActualWidth - 5))
				left = outputButtonArea.ActualWidth - buttonTipTextBlock.DesiredSize.Width - 5;

			left = Math.Max(5, left);
			buttonTipTextBlock.Margin = new Thickness(left, 0, 0, 0);
		}
		#endregion

	    /// <summary>
	    /// Opens a save dialog in the last folder used, or the Desktop when that folder no longer
	    /// exists. On OK it switches the target to File, stores the full path as the media ID,
	    /// shows the bare file name in shareName, remembers the folder and closes with Share so
	    /// that OnClosing writes the file. Cancelling the dialog changes nothing.
	    /// </summary>
	    protected void PromptForSave(TextBox shareName,string defaultExt,string filter)
        {
            using (System.Windows.Forms.SaveFileDialog saveCaptureDialog = new System.Windows.Forms.SaveFileDialog())
            {
                // The credentials for the File target are expected to be a SaveCredentials.
                SaveCredentials credentials = Program.Instance.CommunicationManager.GetCredentials(ShareTargetType.File) as SaveCredentials;
                if (!Directory.Exists(credentials.LastDirectoryUsed))
                {
                    credentials.LastDirectoryUsed = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }
                saveCaptureDialog.InitialDirectory = credentials.LastDirectoryUsed;
                saveCaptureDialog.Title = TryFindResource("SaveFileDialogTitle") as string;
                saveCaptureDialog.DefaultExt = defaultExt;
                saveCaptureDialog.Filter = filter;
                saveCaptureDialog.FilterIndex = 0;
                saveCaptureDialog.FileName = shareName.Text;

                if (System.Windows.Forms.DialogResult.OK == saveCaptureDialog.ShowDialog())
                {
                    this._currentShareTarget = ShareTargetType.File;
                    this._mediaIdOnServer = saveCaptureDialog.FileName;

                    shareName.Text = Path.GetFileNameWithoutExtension(saveCaptureDialog.FileName);

                    // if they pick a new directory, let's remember it for next time...
                    credentials.LastDirectoryUsed = Path.GetDirectoryName(saveCaptureDialog.FileName) + "\\";

                    _pwh.ReturnType = CommunicationManager.ShareReturnType.Share;
                    this.Close();
                }
            }
        }
	}
}
