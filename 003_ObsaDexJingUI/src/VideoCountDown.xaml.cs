/*
 * A window that positions itself over a rectangle, shows a microphone status and raises
 * CountDownCompleteEvent when it closes. Its storyboard starts on load and closes the window when
 * it completes. Because the event is raised from Closed, any close fires it, not only the
 * storyboard finishing. Whenever the window is activated, it hands activation to the given
 * VideoControls.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for VideoCountDown.xaml
    /// </summary>
    public partial class VideoCountDown : Window
    {
        public VideoCountDown(VideoControls videoControls)
        {
            _videoControls = videoControls;
            
            InitializeComponent();

            Activated += VideoCountDown_Activated;
        }

        private VideoControls _videoControls;

        /// <summary>
        /// Passes focus back to the toolbar so it keeps activation while this window is shown.
        /// </summary>
        void VideoCountDown_Activated(object sender, EventArgs e)
        {
            _videoControls.Activate();
        }

        #region Events
        
        public delegate void CountDownCompleteEventDelegate(Object sender, EventArgs e);
        public event CountDownCompleteEventDelegate CountDownCompleteEvent;
        #endregion

        internal void SetDisplayRect(Rectangle rectangle)
        {
            Left = rectangle.Left;
            Top = rectangle.Top;
            Width = rectangle.Width;
            Height = rectangle.Height;
        }

        private void OnCountDownCompleted(Object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Raised from Closed, so listeners learn of both a finished countdown and a close by any
        /// other path.
        /// </summary>
        private void OnClosed(Object sender, EventArgs e)
        {
            if(CountDownCompleteEvent != null)
            {
                CountDownCompleteEvent(this, null);
            }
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
