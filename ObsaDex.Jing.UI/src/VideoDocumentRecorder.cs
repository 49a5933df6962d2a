/*
 * Extends SWFRecorder so a recording is tied to a VideoDocument built from a cropped screen
 * selection, and the mute setting is kept in VideoRecorderSettings. Start(selection) must run
 * first, because it creates the document and the on-screen video controls. StartRecording then
 * applies mute and starts the base recorder. Base events copy the output file name back into the
 * document when recording stops. On errors, they stop or abort the recording and show a warning
 * toast.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using SWFRecorder;

using ObsaDex.Jing.Engine;
using System.Windows.Threading;
using SWF = SWFRecorder;

namespace ObsaDex.Jing.UI
{
    public class VideoDocumentRecorder : SWF.SWFRecorder
    {
        #region Properties

        ObsaDex.Jing.Engine.VideoDocument _videoDocument;
        public ObsaDex.Jing.Engine.VideoDocument VideoDocument
        {
            get { return _videoDocument; }
        }

        VideoControls _videoControls;

        VideoRecorderSettings _settings;
        public VideoRecorderSettings VideoRecorderSettings
        {
            get { return _settings; }
        }
        #endregion
        #region Constructors

        // Creates a new VideoDocumentRecorder which will output files to <tempDirectory> using <settings>.
        public VideoDocumentRecorder(string tempDirectory, VideoRecorderSettings settings)
            : base(tempDirectory, TimeSpan.FromMinutes(5))
        {
            // The same settings object is kept, not copied, so mute changes made through MuteAudio
            // reach the caller's settings.
            _settings = settings;
            StoppedRecording += OnStoppedRecording;
            base.ErrorOccured += OnErrorOccured;
        }
        #endregion

        #region Starting the recording
        public void StartRecording()
        {
            // This calls the base method directly, so the stored setting is applied without being
            // written back.
            base.MuteAudio(VideoRecorderSettings.Mute);
            // VideoDocument is null until Start(selection) has run.
            this.Start(this.VideoDocument.MediaIdInDataStore);
        }

		public void Start(RichSelection selection)
		{
            // The casts truncate fractional coordinates, so a left edge of 10.7 crops from pixel
            // 10.
            System.Windows.Int32Rect viewingRectangle = new System.Windows.Int32Rect((int)selection.SelectedClientArea.Left, (int)selection.SelectedClientArea.Top, (int)selection.SelectedClientArea.Width, (int)selection.SelectedClientArea.Height);
            System.Windows.Media.Imaging.CroppedBitmap selectedArea = new System.Windows.Media.Imaging.CroppedBitmap(selection.DesktopCapture, viewingRectangle);
			_videoDocument = new ObsaDex.Jing.Engine.VideoDocument(selectedArea);
			_videoControls = new VideoControls(this);
			// Cancelling or restarting the countdown is passed on to Program.Instance.
			_videoControls.CountDownCanceledEvent += new VideoControls.CountDownCanceledEventDelegate(Program.Instance.RecordingCanceled);
			_videoControls.CountDownRestartedEvent += new VideoControls.CountDownRestartedEventDelegate(Program.Instance.RecordingRestarted);
			_videoControls.Show();
		}
        public override void MuteAudio(bool mute)
        {
            // The choice is stored in the settings before it reaches the recorder, so later
            // StartRecording calls reuse it.
            _settings.Mute = mute;
            base.MuteAudio(mute);
        }
        #endregion
        #region Event handlers
        private void OnStoppedRecording(object sender, EventArgs e)
        {
            VideoDocument.FullPathToMediaFile = FileName;
        }

        private void OnErrorOccured(object sender, EventArgs e)
        {
            // Error events whose arguments are not RecorderErrorEventArgs are ignored.
            var errorArg = e as RecorderErrorEventArgs;
            if (errorArg != null)
            {
                if (errorArg.Error == RecorderError.CannotCreateOutputFile)
                {
                    // The stop and the dialog are queued on the WPF application dispatcher,
                    // because they touch windows. An output-file failure calls Stop; every other
                    // error calls Abort.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate { this.Stop(); HandleError(RecorderError.CannotCreateOutputFile); });
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate { this.Abort(); HandleError(errorArg.Error); });
                }
            }
        }

        /// <summary>
        /// Handle a recording error an display a warning dialog to the user.
        /// </summary>
        private void HandleError(RecorderError recorderError)
        {
            SimpleWarningToastContent toastContent = new SimpleWarningToastContent();
            // CannotCreateOutputFile gets its own message. Any other error gets a generic text
            // followed by the error's enum name, in the form "text: ErrorName".
            switch (recorderError)
            {
                // Show the max swf length error
                case RecorderError.CannotCreateOutputFile:
                    toastContent.MessageText = App.GetResourceString("VideoRecordMaxSWFLength");
                    break;
                // Show a general warning for unknow error cases
                default:
                    var unknownErrorText = App.GetResourceString("VideoRecordUnknownError");
                    toastContent.MessageText = String.Format("{0}: {1}", unknownErrorText, recorderError.ToString());
                    break;
            }

            toastContent.FirstButtonText = App.GetResourceString("ButtonOk");

            // Hide the video controls
            _videoControls.Close();

            // Show a warning dialog
            Toaster.ShowDialog(App.GetResourceString("WarningHeader"), toastContent);
        }
        #endregion
    }
}
