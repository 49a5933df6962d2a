/*
 * Popup that shows caller-supplied content in a bordered bubble, grows it in with a scale
 * animation and fades it out after a set time. The constructors place the content and start a
 * quarter-second timer. Each tick compares the time since BubbleTipOpenTime with DisplayDuration
 * and calls BubbleClose once that time is reached. BubbleClose fades the content's opacity to zero
 * over one second, and the completed animation closes the popup. Hovering resets the clock and
 * shortens the window to two seconds, so the bubble stays while the mouse is on it and fades two
 * seconds after the mouse leaves.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using System.Windows.Threading;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Shows a BubbleTip on-screen (useful when tending to a user).
    /// </summary>
	public partial class BubbleTip : Popup
	{
        #region Private Variables
        /// <summary>
        /// Polls every quarter second; it is started when the bubble is created, stopped on the
        /// first tick after the popup is closed and while the fade runs, and started again when the
        /// mouse enters the fading bubble.
        /// </summary>
        DispatcherTimer FadeOutTimer;
        /// <summary>
        /// How long the bubble stays before fading; it starts at the constructor's value (10
        /// seconds by default) and is cut to 2 seconds once the mouse has been over the bubble.
        /// </summary>
        Duration DisplayDuration;
        /// <summary>
        /// Start of the current display window; reset to now on each tick that finds the mouse over
        /// the bubble.
        /// </summary>
        DateTime BubbleTipOpenTime;
        /// <summary>
        /// The fade-out storyboard, kept so the mouse-enter handler can stop and remove it.
        /// </summary>
        Storyboard OpacityAnimation; 
        #endregion

        #region Constructor
        /// <summary>
        /// (Default) method for creating a BubbleTip for on-screen User Assistance
        /// </summary>
        /// <param name="BubbleTipContent">The content to be included in the target placard,
        /// useful for displaying a message with text (e.g. "Confirm where your files get saved")
        /// and putting an image down by the target with an arrow pointing at it. Checkerboxes,
        /// text boxes, and anything else you want is good to go</param>
        public BubbleTip(UIElement BubbleTipContent)
        {
            InitializeComponent();
            CreateBubbleTip(BubbleTipContent);
            DisplayDuration = TimeSpan.FromSeconds(10);
            BubbleTipOpenTime = DateTime.Now;
        }

        /// <summary>
        /// Override to define the amount of time you would like your BubbleTip to show
        /// </summary>
        /// <param name="BubbleTipContent">The content to be included in the target placard,
        /// useful for displaying a message with text (e.g. "Confirm where your files get saved")
        /// and putting an image down by the target with an arrow pointing at it. Checkerboxes,
        /// text boxes, and anything else you want is good to go</param>
        /// <param name="Duration">Amount of time for which your BubbleTip will be shown. To
        /// stop it before it fades out, call BubbleTip.BubbleClose() whenever you want to fade
        /// to transparency. It will still call CloseFromAnimation, like the default.</param>
        public BubbleTip(UIElement BubbleTipContent, TimeSpan Duration)
        {
            InitializeComponent();
            DisplayDuration = Duration;
            CreateBubbleTip(BubbleTipContent);
            BubbleTipOpenTime = DateTime.Now;
        } 
        #endregion

        #region Private Methods
        /// <summary>
        /// Instantiate the target placard and defines its automated actions
        /// </summary>
        private void CreateBubbleTip(UIElement BubbleTipContent)
        {          
            // StaysOpen keeps the popup from closing on outside clicks; closing is left to the
            // timer, the fade and clicks on the bubble.
            this.StaysOpen = true;
            FadeOutTimer = new DispatcherTimer();
            FadeOutTimer.Interval = TimeSpan.FromSeconds(.25);
            FadeOutTimer.Tick += new EventHandler(FadeOutTimer_Tick);
            if (DisplayDuration != TimeSpan.FromSeconds(0))
            {
                FadeOutTimer.Start();
            }
            _bubbleTipContent.Child = BubbleTipContent;

            // When the Popup is clicked, close it
            _bubbleTipGrid.MouseLeftButtonUp += new MouseButtonEventHandler(CloseFromClick);
        }

        /// <summary>
        /// Closes the placard if the mouse has been long off (2s) the placard, mouse away.
        /// </summary>
        private void FadeOutTimer_Tick(object sender, EventArgs e)
        {
            DateTime Now = DateTime.Now;
            if (!this.IsOpen)
            {
                FadeOutTimer.Stop();
            }
            if (_bubbleTipGrid.IsMouseOver)
            {
                BubbleTipOpenTime = DateTime.Now;
                DisplayDuration = TimeSpan.FromSeconds(2);
            }
            // Example: with the default 10 seconds and no hover, this first passes on the tick at
            // or after 10 seconds. After a hover, it passes 2 seconds after the last tick that saw
            // the mouse.
            if (Now - BubbleTipOpenTime >= DisplayDuration)
            {
                BubbleClose();
            }
        }

        /// <summary>
        /// User interaction with the BubbleTip (clicking it closes it)
        /// </summary>
        public void CloseFromClick(object sender, MouseEventArgs e)
        {
            this.IsOpen = false;
        }

        /// <summary>
        /// After fade out is complete, closes the BubbleTip
        /// </summary>
        private void CloseFromAnimation(object sender, EventArgs e)
        {
            // The popup closes only when the opacity shows the fade has taken effect; at full
            // opacity it is kept open.
            if (_bubbleTipContent.Opacity < 1)
            {
                this.IsOpen = false;
            }
            else
            {
                this.IsOpen = true;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Defines the animation to open the BubbleTip
        /// </summary>
        public void BubbleOpen()
        {
            // Scaling around the centre (0.5, 0.5) makes the bubble grow from its middle. Both
            // scales start at 0, so the content is invisible at the moment the popup opens.
            ScaleTransform BubbleTipScale = new ScaleTransform();
            _bubbleTipContent.RenderTransform = BubbleTipScale;
            _bubbleTipContent.RenderTransformOrigin = new Point(.5, .5);
            BubbleTipScale.ScaleX = 0;
            BubbleTipScale.ScaleY = 0;

            this.IsOpen = true;

            DoubleAnimationUsingKeyFrames AnimationX = new DoubleAnimationUsingKeyFrames();
            DoubleAnimationUsingKeyFrames AnimationY = new DoubleAnimationUsingKeyFrames();
            TimeSpan segment1Time = TimeSpan.FromSeconds(.25);
            TimeSpan segment2Time = TimeSpan.FromSeconds(.35);

            // Each axis goes from 0 to 1.1 over 0.25 s, then back to 1 by 0.35 s, a slight
            // overshoot before it settles. The key splines, with every control point at 0.5, lie
            // on the straight diagonal, so each segment is linear.
            AnimationX.KeyFrames.Add(new SplineDoubleKeyFrame(
                0,
                KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0)),
                new KeySpline(.5, .5, .5, .5)));
            AnimationX.KeyFrames.Add(new SplineDoubleKeyFrame(
                1.1,
                KeyTime.FromTimeSpan(segment1Time),
                new KeySpline(.5, .5, .5, .5)));
            AnimationX.KeyFrames.Add(new SplineDoubleKeyFrame(
                1,
                KeyTime.FromTimeSpan(segment2Time),
                new KeySpline(.5, .5, .5, .5)));

            AnimationY.KeyFrames.Add(new SplineDoubleKeyFrame(
                0,
                KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0)),
                new KeySpline(.5, .5, .5, .5)));
            AnimationY.KeyFrames.Add(new SplineDoubleKeyFrame(
                1.1,
                KeyTime.FromTimeSpan(segment1Time),
                new KeySpline(.5, .5, .5, .5)));
            AnimationY.KeyFrames.Add(new SplineDoubleKeyFrame(
                1,
                KeyTime.FromTimeSpan(segment2Time),
                new KeySpline(.5, .5, .5, .5)));

            BubbleTipScale.BeginAnimation(ScaleTransform.ScaleXProperty, AnimationX);
            BubbleTipScale.BeginAnimation(ScaleTransform.ScaleYProperty, AnimationY);
        }

        /// <summary>
        /// Defines animation to close the BubbleTip
        /// </summary>
        public void BubbleClose()
        {
            // The fade is begun on the popup as a controllable storyboard. This lets the content
            // border's target name resolve in the popup's name scope, and lets the storyboard be
            // stopped later.
            OpacityAnimation = new Storyboard();
            DoubleAnimation CloseAnimation = new DoubleAnimation(0, new Duration(TimeSpan.FromSeconds(1)));
            Storyboard.SetTargetName(CloseAnimation, _bubbleTipContent.Name);
            Storyboard.SetTargetProperty(CloseAnimation, new PropertyPath(UIElement.OpacityProperty));
            CloseAnimation.Completed += new EventHandler(CloseFromAnimation);
            OpacityAnimation.Children.Add(CloseAnimation);
            OpacityAnimation.Begin(this, true);
            // The timer waits while the fade runs, so later ticks don't restart it.
            FadeOutTimer.Stop();
            // Entering the bubble during or after the fade stops and removes the storyboard. This
            // drops the animated opacity and shows the content fully again, and the handler then
            // starts a fresh two-second window.
            _bubbleTipGrid.MouseEnter -= new MouseEventHandler(BubbleTipGrid_MouseEnter);
            _bubbleTipGrid.MouseEnter += new MouseEventHandler(BubbleTipGrid_MouseEnter);
        }

        private void BubbleTipGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            OpacityAnimation.Stop(this);
            OpacityAnimation.Remove(this);
            OpacityAnimation = new Storyboard();
            BubbleTipOpenTime = DateTime.Now;
            DisplayDuration = TimeSpan.FromSeconds(2);
            FadeOutTimer.Start();
        }
        #endregion
    }
}
