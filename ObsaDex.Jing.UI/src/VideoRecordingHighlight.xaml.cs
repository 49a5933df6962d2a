/*
 * A window framing the recorded rectangle. On load it counts down 3, 2, 1 and raises
 * CountDownCompleteEvent; then the frame pulses for as long as the recording runs, and Pause and
 * Resume stop and restart that pulse. The event is raised by the count-down alone, not by Closed:
 * VideoControls closes this window when the recording ends and would otherwise start a new
 * capture. Whenever the window is activated, it hands activation to the given VideoControls. The
 * view model's webcam picture sits in the lower right corner and its initialising message under the count.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for VideoRecordingHighlight.xaml
    /// </summary>
    public partial class VideoRecordingHighlight : Window
    {
        public VideoRecordingHighlight(VideoControls videoControls)
        {
            _videoControls = videoControls;
            
            InitializeComponent();

            Activated += VideoRecordingHighlight_Activated;
        }

        private VideoControls _videoControls;

        /// <summary>
        /// Passes focus back to the toolbar so it keeps activation while this window is shown.
        /// </summary>
        void VideoRecordingHighlight_Activated(object sender, EventArgs e)
        {
            _videoControls.Activate();
        }

        #region Events
        
        public delegate void CountDownCompleteEventDelegate(Object sender, EventArgs e);
        public event CountDownCompleteEventDelegate CountDownCompleteEvent;
        #endregion

        /// <summary>
        /// The window is one frame width larger on every side, so the frame lies outside the
        /// recorded rectangle.
        /// </summary>
        internal void SetDisplayRect(Rectangle rectangle)
        {
            double frame = _highlightFrame.BorderThickness.Left;
            Left = rectangle.Left - frame;
            Top = rectangle.Top - frame;
            Width = rectangle.Width + 2 * frame;
            Height = rectangle.Height + 2 * frame;
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            ((Storyboard)FindResource("CountDownStoryboard")).Begin(this);
        }

        private void OnCountDownCompleted(Object sender, EventArgs e)
        {
            _countDownNumber.Visibility = Visibility.Collapsed;
            HighlightStoryboard.Begin(this, true);

            if(CountDownCompleteEvent != null)
            {
                CountDownCompleteEvent(this, null);
            }
        }

        private Storyboard HighlightStoryboard
        {
            get { return (Storyboard)FindResource("HighlightStoryboard"); }
        }

        public void Pause()
        {
            HighlightStoryboard.Pause(this);
        }

        public void Resume()
        {
            HighlightStoryboard.Resume(this);
        }

        public void SetMuteStatus(string status, System.Windows.Media.Color muteColor)
        {
            _muteStatus.Text = status;
            var brush = new SolidColorBrush();
            brush.Color = muteColor;
            _muteStatus.Foreground = brush;
        }
    }
}
