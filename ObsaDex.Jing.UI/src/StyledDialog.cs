/*
 * Gives the app's dialogs a shared look and behaviour. The constructor merges the window style
 * dictionary and applies StyledDialogStyle. On load, it fetches the template's CloseButton and
 * TitleBar parts, wires the title bar for dragging and sets up the close button. Every size change
 * rebuilds the window region: a rounded rectangle over the top 52 units joined with a plain
 * rectangle below, so only the top corners end up rounded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using ObsaDex.Win32Interop;

namespace ObsaDex.Jing.UI
{
    public class StyledDialog : Window
    {
        /// <summary>
        /// Write-only. If the close button is already loaded, its visibility and Click hookup
        /// change at once; otherwise the stored flag is applied by OnLoaded.
        /// </summary>
        protected bool HasCloseButton
        {
            set
            {
                _hasCloseButton = value;
                if (_closeButton != null && _closeButton.IsLoaded)
                {
                    UpdateCloseButton();
                }
            }
        }

        private bool _hasCloseButton = true;
        private Button _closeButton;
        private UIElement _titlebar;

        public StyledDialog()
        {
            ResourceDictionary windowStyles = new ResourceDictionary();
            // Merged before the style lookup below, because TryFindResource can only find
            // StyledDialogStyle once this dictionary is present.
            windowStyles.Source = new Uri("/Jing;component/WindowResources/WindowStyles.xaml", UriKind.Relative);
            Resources.MergedDictionaries.Add(windowStyles);

            this.Style = TryFindResource("StyledDialogStyle") as Style;
            this.Loaded += OnLoaded;
            this.SizeChanged += OnSizeChanged;
        }

        protected virtual void OnLoaded(object sender, RoutedEventArgs args)
        {
            // Template parts exist only after the template is applied, which is why lookup waits
            // for Loaded; the template must define both names.
            _closeButton = Template.FindName("CloseButton", this) as Button;
            _titlebar = Template.FindName("TitleBar", this) as UIElement;
            _titlebar.MouseDown += StartDrag;
            UpdateCloseButton();
        }

        private void UpdateCloseButton()
        {
            if (_hasCloseButton)
            {
                _closeButton.Visibility = Visibility.Visible;
                _closeButton.Click += OnCloseButtonClick;
            }
            else
            {
                _closeButton.Visibility = Visibility.Collapsed;
                _closeButton.Click -= OnCloseButtonClick;
            }
        }

        public void StartDrag(object sender, MouseEventArgs args)
        {
            // DragMove requires the left button to be down, so other buttons are ignored; marking
            // the event handled stops the press from going further.
            if (args.LeftButton == MouseButtonState.Pressed)
            {
                args.Handled = true;
                this.DragMove();
            }
        }

        protected virtual void OnCloseButtonClick(object sender, RoutedEventArgs args)
        {
            Close();
        }

        protected virtual void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizes are device-independent and are upscaled to pixels for GDI. For example, at
            // scale 1.0 a 300x200 window gives a rounded region 0,0 to 301,52 with 16x16 corners,
            // and a rectangle 0,26 to 300,200. The rectangle covers the rounded region's bottom
            // corners.
            IntPtr titleBarRegion = GDI32.CreateRoundRectRgn(0, 0, (int)(ScaleUI.UpScaleX(e.NewSize.Width + 1.0)), (int)ScaleUI.UpScaleY(52.0), (int)ScaleUI.UpScaleX(16.0), (int)ScaleUI.UpScaleY(16.0));
            IntPtr remainingRegion = GDI32.CreateRectRgn(0, (int)ScaleUI.UpScaleY(26.0), (int)ScaleUI.UpScaleX(e.NewSize.Width), (int)ScaleUI.UpScaleY(e.NewSize.Height));
            // Empty destination region; CombineRgn writes the union of the two regions into it.
            IntPtr compositeRegion = GDI32.CreateRectRgn(0, 0, 0, 0);

            GDI32.CombineRgn(compositeRegion, titleBarRegion, remainingRegion, GDI32.CombineRgnStyles.RGN_OR);
            GDI32.DeleteObject(titleBarRegion);
            GDI32.DeleteObject(remainingRegion);

            var window = new WindowInteropHelper(this);
            User32.SetWindowRgn(window.Handle, compositeRegion, true);
        }
    }
}
