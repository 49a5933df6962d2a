/*
 * Fills a ToastBase window with caller content and fades it out when its display timer fires:
 * OnSetContent swaps the panel into the lower grid row, HideTimerTick plays the _fadeOutSB
 * storyboard and FadeOutCompleted then hides the window, while the close button closes it
 * outright.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace ObsaDex.Jing.UI
{
    /// <summary>
    /// Interaction logic for Toast.xaml
    /// </summary>
    public partial class Toast : ToastBase
    {
        public Toast()
        {
            InitializeComponent();
        }

        public bool HasCloseButton
        {
            // Hidden rather than Collapsed keeps the Auto title row at its height, so the content
            // does not shift up when the button is removed.
            set { _closeButton.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        protected override void HideTimerTick(object sender, EventArgs e)
        {
            var senderTimer = sender as DispatcherTimer;

            if (senderTimer != null)
            {
                senderTimer.Stop();
            }

            // If no _fadeOutSB resource is found, nothing here hides the toast and it stays on
            // screen.
            var fadeOutStoryboard = (Storyboard)TryFindResource("_fadeOutSB");
            if (fadeOutStoryboard != null)
            {
                fadeOutStoryboard.Completed += FadeOutCompleted;
            
                BeginStoryboard(fadeOutStoryboard);
            }
        }

        protected override void OnSetContent(Panel content)
        {
            base.OnSetContent(content);

            _contentGrid.Children.Clear();
            _contentGrid.Children.Add(content);
        }

        void OnDragTitleBar(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        void OnCloseToast(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void FadeOutCompleted(object sender, EventArgs e)
        {
            Hide();
        }
    }
}
