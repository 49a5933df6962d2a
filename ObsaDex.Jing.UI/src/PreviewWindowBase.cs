/*
 * Serves as the base for capture preview windows. It mirrors the shared list of share-target
 * buttons, filtered to targets that support the capture's content type, and rebuilds the mirror
 * whenever that list changes while the window is open. Clicking a target records it on the helper,
 * and the window closes only if the target's PreUpload returns true. Closing saves the item and
 * asks the helper to share it; a ShareCanceledException cancels the close and raises
 * RemoveFromHistoryEvent. The helper's share and history events are re-raised as this window's own
 * events. The constructor attaches OnLoaded, OnClosing and OnClosed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObsaDex.Jing.Engine;
using ObsaDex.Jing.UI.Utilities;

namespace ObsaDex.Jing.UI
{
    public abstract class PreviewWindowBase : Window, IPreviewWindow
    {
        /// <summary>
        /// RefreshTargetButtonList shows only targets whose ShareTarget supports this type.
        /// </summary>
        protected ContentType _contentType;
        protected string _mediaIdOnServer;
        protected PreviewWindowHelper _previewWindowHelper;
        protected IPreviewWindowImpl _previewWindowImpl;
        /// <summary>
        /// Passed by ref to SaveToDataStore, so the helper may replace the instance before it is
        /// shared.
        /// </summary>
        protected IHistoryItem _captureData;

        #region constructor

        public PreviewWindowBase(
            IPreviewWindowImpl previewWindowImpl,
            IHistoryItem historyItem)
        {
            _captureData = historyItem;
            _previewWindowImpl = previewWindowImpl;
            // The shared list keeps a reference to this window until OnClosed removes the handler.
            _previewWindowImpl.TargetButtonList.CollectionChanged += OnTargetButtonListCollectionChanged;

            // We don't want the preview to be so wide that the buttom panel gets off the screen so ensure it's less then the screen width.
            MaxWidth = SystemParameters.FullPrimaryScreenWidth - 20;

            // let's not let it be too high though either
            MaxHeight = SystemParameters.FullPrimaryScreenHeight - 20;
            // The helper's share and history events are forwarded through the pass-through methods
            // below.
            _previewWindowHelper = new PreviewWindowHelper();
            _previewWindowHelper.ShareEvent += new EventHandler<HistoryItemEventArgs>(SharePassThru);
            _previewWindowHelper.AddToHistoryEvent += new EventHandler<HistoryItemEventArgs>(AddToHistoryPassThru);
            Loaded += OnLoaded;
            Closing += OnClosing;
            Closed += OnClosed;
        }
        #endregion

        protected virtual void OnLoaded(object sender, RoutedEventArgs args)
        {
            RefreshTargetButtonList();
            // BloopButtons is one-shot: it is reset after the first animated reveal, so later
            // loads show the buttons without it.
            if (_previewWindowImpl.BloopButtons)
            {
                AnimateCollection.SequentiallyGrow(TargetButtonList, TimeSpan.FromSeconds(0.25),
                    TimeSpan.FromSeconds(0.35), 0.15, ShowUpdatedButtonsPopUp);
                _previewWindowImpl.BloopButtons = false;
            }

        }

        private void ShowUpdatedButtonsPopUp(object sender, EventArgs e)
        {
            // TryFindResource returns null when the resource is missing, leaving the text empty.
            UIElement contentElement = new TextBlock()
            {
                Text = TryFindResource("UpdateTargetButtons") as string,
                Foreground = Brushes.Black
            };
            BubbleTip bubbleTip = new BubbleTip(contentElement, TimeSpan.FromSeconds(4));
            // The bubble points at the last target button in the list.
            bubbleTip.PlacementTarget = TargetButtonList[TargetButtonList.Count - 1];
            bubbleTip.BubbleOpen();
        }

        private void RefreshTargetButtonList()
        {
            // Rebuilds from scratch, so removals and reorders in the shared list are picked up.
            TargetButtonList.Clear();
            foreach (TargetButtonImpl buttonImpl in _previewWindowImpl.TargetButtonList)
            {
                if (buttonImpl.ShareTarget.SupportsFormat(_contentType))
                {
                    // Each window gets a clone of every implementation, so for example 5 shared
                    // targets with 3 supporting PNG yield 3 buttons.
                    TargetButtonUI button = new TargetButtonUI(buttonImpl.Clone());
                    button.Click += OnTargetButtonClick;
                    TargetButtonList.Add(button);
                }
            }
            // UpdateSize needs ActualWidth and ActualHeight after the new buttons have been
            // measured.
            UpdateLayout(); // Force an update so the next statement will run correctly.
            UpdateSize(new Size(ActualWidth, ActualHeight));
        }

        private void OnTargetButtonListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RefreshTargetButtonList();
        }

        protected virtual void OnTargetButtonClick(object sender, RoutedEventArgs e)
        {
            // tell the button to start sharing.
            TargetButtonUI clickedButton = sender as TargetButtonUI;
            TargetButtonImpl impl = clickedButton.Impl;
            // Recorded before PreUpload so that the share run by OnClosing uses this target.
            _previewWindowHelper.TargetButtonSelected = impl;
            // A false result keeps the preview open while the target waits for user input.
            if (impl.ShareTarget.PreUpload(this, _captureData.ContentDocument))
            {
                // Close the Preview only if the target UI is no longer waiting for user input.
                // This is important to allow targets to block on user input.
                this.Close();
            }
        }

        protected abstract void UpdateSize(Size NewSize);

        #region IPreviewWindow Members

        /// <summary>
        /// Re-raises the helper's share event as this window's ShareEvent, and throws if nobody has
        /// subscribed.
        /// </summary>
        private void SharePassThru(object sender, HistoryItemEventArgs args)
        {
            if (ShareEvent == null)
            {
                throw new ArgumentNullException("PreviewWindowBase::ShareEvent");
            }
            ShareEvent(sender, args);
        }

        /// <summary>
        /// Re-raises the helper's history event as AddToHistoryEvent, with the same rule that a
        /// subscriber must exist.
        /// </summary>
        private void AddToHistoryPassThru(object sender, HistoryItemEventArgs args)
        {
            if (AddToHistoryEvent == null)
            {
                throw new ArgumentNullException("PreviewWindowBase::AddToHistoryEvent");
            }
            AddToHistoryEvent(sender, args);
        }

        public void ShowPreview()
        {
            Show();
        }

        public event EventHandler<HistoryItemEventArgs> ShareEvent;
        public event EventHandler<HistoryItemEventArgs> AddToHistoryEvent;
        public event EventHandler<HistoryItemEventArgs> RemoveFromHistoryEvent;

        public bool IsNewCapture
        {
            get
            {
                return _previewWindowHelper.IsNewCapture;
            }
            set
            {
                _previewWindowHelper.IsNewCapture = value;
            }
        }

        #endregion

        protected void OnCancelButtonClick(object sender, RoutedEventArgs args)
        {
            // Set before Close so the save and share steps in OnClosing can see the cancellation.
            _previewWindowHelper.WasCancelled = true;
            this.Close();
        }


        protected void OnConfigButtonClick(object sender, RoutedEventArgs e)
        {
            // Edits the same shared list, so changes made in the dialog reach this window through
            // the CollectionChanged handler.
            ButtonBarSetup setup = new ButtonBarSetup(_previewWindowImpl.TargetButtonList);
            setup.ShowDialog();
        }

        protected abstract UIElementCollection TargetButtonList { get; }
        protected abstract TextBox GetTitleTextBox();
        protected virtual void OnClosing(object sender, System.ComponentModel.CancelEventArgs args)
        {
            // The item is saved before the share attempt, so it is kept even when sharing is
            // cancelled.
            _previewWindowHelper.SaveToDataStore(ref _captureData);

            try
            {
                _previewWindowHelper.ShareDocument(_captureData);
            }
            catch (ShareCanceledException)
            {
                // This means: Don't close the window.
                args.Cancel = true;

                // We specifically do not remove IsVisible = false because the user may have intended to sync
                // the data by logging in. We, therefore do not want to lose this data.
                if (RemoveFromHistoryEvent == null)
                {
                    throw new ArgumentNullException("PreviewWindowBase::RemoveFromHistoryEvent");
                }
                RemoveFromHistoryEvent(this, new HistoryItemEventArgs(_captureData));
            }
        }

        /// <summary>
        /// Without this the shared list would keep calling into a closed window.
        /// </summary>
        protected virtual void OnClosed(object sender, EventArgs args)
        {
            // Remove the event handler so we don't get notified when other windows update the
            // TargetButtonList
            _previewWindowImpl.TargetButtonList.CollectionChanged -= OnTargetButtonListCollectionChanged;
        }

        protected void PositionWindow()
        {
            // Takes effect only when the window is first shown, so call it before ShowPreview.
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Any left press that reaches the window starts a drag of the window.
            base.OnMouseLeftButtonDown(e);

            // Allow the window to be moved.
            DragMove();
        }

        /// <summary>
        /// Centres the tip text over the button's middle, then keeps it at least 5 units inside
        /// both edges of the button area. For example, in a 400-wide area with the button centre at
        /// 380 and a 100-wide tip, the left edge is 330; because 430 exceeds 395 it moves to 295. A
        /// centre at 50 with a 200-wide tip gives -50, which clamps to 5.
        /// </summary>
        protected void UpdateTooltip(Button button, String text, TextBlock buttonTipTextBlock, StackPanel outputButtonArea)
        {
            buttonTipTextBlock.Text = text;

            // make sure we calc with correct width
            buttonTipTextBlock.Margin = new Thickness(0, 0, 0, 0);
            buttonTipTextBlock.UpdateLayout();

            // we will be anchored top center at the middle of the button in screen coords
            Point point = button.PointToScreen(new Point(button.ActualWidth / 2, 0));

            // move the left edge of the tooltip so that it the middle of the tooltip is above the middle of the button
            double leftEdge = outputButtonArea.PointFromScreen(point).X;
            leftEdge -= buttonTipTextBlock.DesiredSize.Width / 2;

            // now if the right edge is over hang the parent, bump it over so it doesn't
            if (leftEdge + buttonTipTextBlock.DesiredSize.Width > outputButtonArea.ActualWidth - 5)
            {
                leftEdge = outputButtonArea.ActualWidth - buttonTipTextBlock.DesiredSize.Width - 5;
            }

            // now make sure the left edge is not over hanging parent
            leftEdge = Math.Max(5, leftEdge);

            // update the margin
            buttonTipTextBlock.Margin = new Thickness(leftEdge, 0, 0, 0);
        }

        /// <summary>
        /// Returns true only when the user confirms the dialog. In that case the title box gets the
        /// chosen file name without its extension, and creds.SaveDirectory gets the chosen folder
        /// with a trailing backslash.
        /// </summary>
        public bool OpenSaveAsDialog(SaveCredentials creds, IContentDocument document)
        {
            bool result = false;
            TextBox titleTextBox = GetTitleTextBox();
            using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                // A saved folder that no longer exists is replaced by the Desktop and written back
                // into creds.
                if (!System.IO.Directory.Exists(creds.SaveDirectory))
                {
                    creds.SaveDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                string directory = creds.SaveDirectory;
                // The suggested name comes from the title with unsafe characters replaced by "_",
                // plus the document's extension. That path is made unique within the folder, and
                // the extension is then removed because DefaultExt adds it.
                string fileSafeString = FilenameValidation.GetFileSafeString(titleTextBox.Text, "_");
                string fileExtension = document.MediaFileExtension;
                string suggestedFileName = fileSafeString + fileExtension;
                string fullPath = System.IO.Path.Combine(directory, suggestedFileName);
                string uniqueFileName = PathUtilities.GetUniqueName(fullPath);
                saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(uniqueFileName);
                saveFileDialog.InitialDirectory = creds.SaveDirectory;
                saveFileDialog.Title = TryFindResource("SaveFileDialogTitle") as string;
                saveFileDialog.DefaultExt = document.MediaFileExtension;
                saveFileDialog.Filter = GetSaveDialogFilter(document.MediaFileExtension);
                saveFileDialog.FilterIndex = 0;
                if (System.Windows.Forms.DialogResult.OK == saveFileDialog.ShowDialog())
                {
                    titleTextBox.Text = System.IO.Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                    creds.SaveDirectory = System.IO.Path.GetDirectoryName(saveFileDialog.FileName) + "\\";
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Only .png, .swf and .mp4 have a filter; any other extension yields an empty string.
        /// </summary>
        private string GetSaveDialogFilter(string mediaFileExtension)
        {
            string filter = "";
            if (mediaFileExtension.Equals(".png"))
            {
                filter = "PNG Image Files (*.png)|*.png";
            }
            else if (mediaFileExtension.Equals(".swf"))
            {
                filter = "SWF Files (*.swf)|*.swf";
            }
            else if (mediaFileExtension.Equals(".mp4"))
            {
                filter = "MP4 Files (*.mp4)|*.mp4";
            }
            return filter;
        }

        /// <summary>
        /// Fixes the box at its current width, capped at 300, so for example 420 becomes 300 and
        /// 180 stays 180. Left alignment then stops a long title from widening the box.
        /// </summary>
        protected void SetTitleTextBoxWidth(TextBox titleTextBox)
        {
            // get the current size of the title box.
            double desiredWidth = titleTextBox.ActualWidth;

            // set its limit to 300.
            if (desiredWidth > 300)
            {
                desiredWidth = 300;
            }

            // Set the width of the control to be the correct size.
            titleTextBox.Width = desiredWidth;

            // Flip its alignment from stretching to align left
            // so that the control will not expand with a long filename.
            titleTextBox.HorizontalAlignment = HorizontalAlignment.Left;
        }
    }
}
