/*
 * Shows upload or download progress in a toast window and lets the user cancel. An Init method
 * sets the title, the cancel button and the bar mode. UpdateProgress then moves the bar and, when
 * the file size is known, writes a "done / total" text built by BytesToReadable. Cancelling
 * switches the window to its cancelling state before asking Program.Instance.CancelProgress to
 * stop, and StayOpen keeps the window visible through timer ticks.
 */
using System;
using System.Windows;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : ToastBase
    {
        /// <summary>
        /// The total shown after the slash, set only when a non-zero FileLength is given.
        /// </summary>
        string _readableFileLength;
        bool _stayOpen = false;

        #region Constructors
        /// <summary>
        /// Constructor. Initializes new <see cref="ProgressWindow"/> instance.
        /// </summary>
        public ProgressWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Sets the length of the file being uploaded.
        /// </summary>
        /// <value>The file's length.</value>
        public long FileLength
        {
            set
            {
                // Zero means the size is unknown, so the bar only animates and no byte text is
                // written.
                if (value == 0)
                {
                    _progressBar.IsIndeterminate = true;
                }
                else
                {
                    _progressBar.IsIndeterminate = false;
                    long count = value;
                    // Rounds up to a whole kilobyte and always adds one, so 1500 becomes 2048 and
                    // an exact 2048 becomes 3072. The maximum therefore always exceeds the byte
                    // count.
                    count = ((count / 1024) + 1) * 1024;
                    _progressBar.Maximum = count;

                    _readableFileLength = BytesToReadable(count);
                }

            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes progress for the uploader.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="fileLength">The length of file being uploaded.</param>
        /// <param name="enableCancel">Determines whether the cancel button is enabled.</param>
        public void InitUploadProgress(string fileName, long fileLength, bool enableCancel)
        {
            this.Title = string.Format((string)TryFindResource("UploadingHeader"), fileName);
            _cancelButton.Content = (string)TryFindResource("CancelUpload");
            _cancelButton.Visibility = (enableCancel) ? Visibility.Visible : Visibility.Collapsed;
            // FileLength is set before UpdateProgress(0) so the bar mode and total text are ready
            // for the first update.
            FileLength = fileLength;
            UpdateProgress(0);
        }

        /// <summary>
        /// Initializes progress for the downloader.
        /// </summary>
        /// <param name="version">The text version of the file being downloaded.</param>
        public void InitDownloadProgress(string version)
        {
            this.Title = string.Format((string)TryFindResource("DownloadingUpdateHeader"), version);
            _cancelButton.Content = (string)TryFindResource("CancelDownload");
            _cancelButton.Visibility = Visibility.Visible;
            // Downloads use an indeterminate bar, so UpdateProgress sets the value but writes no
            // byte text.
            _progressBar.IsIndeterminate = true;
            UpdateProgress(0);
        }

        /// <summary>
        /// Initializes progress for the uploader cancelling process.
        /// </summary>
        public void InitCancelingProgress()
        {
            this.Title = (string)TryFindResource("Canceling");
            // Collapsing the cancel button keeps a second cancel from being requested while this
            // one runs.
            _cancelButton.Visibility = Visibility.Collapsed;
            _progressBar.IsIndeterminate = true;
            _progressInfoText.Text = String.Empty;
        }

        #region Number formatting

        public string BytesToReadable(long bytes)
        {

            ulong myBytes = (ulong)bytes;
            string myReadableFormat;

            // Values under 1024 bytes show as "0 KB", and kilobytes are whole numbers from integer
            // division.
            if (myBytes < 1024)
                myReadableFormat = "0 KB";
            else if (myBytes < 1048576)
                myReadableFormat = (myBytes / 1024) + " KB";
            else if (myBytes < 1073741824)
                myReadableFormat = (float)(myBytes * 100 / 1048576) / 100 + " MB";
            else
                myReadableFormat = (float)(myBytes * 100 / 1073741824) / 100 + " GB";

            return myReadableFormat;
        }


        #endregion
        /// <summary>
        /// Updates the progress control with new byte value.
        /// </summary>
        /// <param name="KilobytesUploaded">The number of kilobytes uploaded.</param>
        public void UpdateProgress(int KilobytesUploaded)
        {
            // Converts kilobytes to bytes, so 5 becomes 5120, and passes the result to the byte
            // overload.
            long bytesForProgress = (uint)(KilobytesUploaded * 1024);
            UpdateProgress(bytesForProgress);
        }

        public void UpdateProgress(long BytesUploaded)
        {
            _progressBar.Value = BytesUploaded;
            // The text is written only when the file size is known; indeterminate progress leaves
            // the existing text unchanged.
            if (!_progressBar.IsIndeterminate)
            {
                _progressInfoText.Text = BytesToReadable(BytesUploaded) + " / " + _readableFileLength;
            }

        }
        #endregion

        #region Events
        void OnCancelBtnClick(object sender, RoutedEventArgs args)
        {
            // The window shows its cancelling state before the cancel request goes out.
            InitCancelingProgress();
            Program.Instance.CancelProgress();
        }
        #endregion

        /// <summary>
        /// Gets or sets whether this should stay open when the timer should cause it
        /// to hide. This is useful for things like reporting an error and we don't want to 
        /// overwrite the text, but also showing the progress window.
        /// </summary>
        /// <value><see langword="true"/> if window should stay open; otherwise <see langword="false"/>.</value>
        public bool StayOpen
        {
            get { return _stayOpen; }
            set { _stayOpen = value; }
        }

        /// <summary>
        /// Hides the window when the display timer elapses, unless it should stay open.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void HideTimerTick(object sender, EventArgs e)
        {
            // The timer keeps running while StayOpen is true, so each later tick checks again and
            // hides the window once StayOpen turns false.
            if (!_stayOpen)
                Hide();
        }
    }
}
