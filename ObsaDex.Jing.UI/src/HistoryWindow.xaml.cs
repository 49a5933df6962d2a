/*
 * Shows past captures from an IHistoryImpl in a borderless, top-rounded window that is hidden
 * instead of closed, so one instance is reused. The window's DataContext is the history collection
 * and the list binds to it directly, so grouping, sorting and filtering are all applied to that
 * collection's single default view and combine with one another. Opening goes to Program.Instance,
 * while sharing and deleting are raised as ShareEvent and DeleteEvent, which the constructor wires
 * to the impl's pass-through handlers. Window dragging, resizing and the rounded shape are done
 * through native window messages and GDI regions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using ObsaDex.Jing.Engine;
using ObsaDex.Win32Interop;
using System.Windows.Interop;
using System.Threading;

namespace ObsaDex.Jing.UI
{
    public partial class HistoryWindow : Window
    {
        #region private state
        /// <summary>
        /// Passed as the WM_SYSCOMMAND wParam in OnResize, so the system runs its own resize loop
        /// from the bottom-right corner.
        /// </summary>
        private const int SC_SIZE_BOTTOMRIGHT = 0xF008;
        private IHistoryImpl _historyImpl = null;
        /// <summary>
        /// -1 means no pending single-item double click; any other value is the list index recorded
        /// by the last such click.
        /// </summary>
        private int _lastDoubleClickedIndex = -1;
        #endregion

        #region public state
        /// <summary>
        /// Public delegate fields that the constructor subscribes; ShareDocument and Delete throw
        /// if they have been cleared to null.
        /// </summary>
        public EventHandler<HistoryItemEventArgs> ShareEvent = null;
        public EventHandler<DeleteItemEventArgs> DeleteEvent = null;
        #endregion

        #region Event Handlers

        public HistoryWindow(IHistoryImpl historyImpl)
        {
            _historyImpl = historyImpl;
            this.DataContext = _historyImpl.HistoryItems;
            InitializeComponent();

            ShareEvent += historyImpl.ShareEventPassThrough;
            DeleteEvent += historyImpl.DeleteEventPassThrough;

            // The tiles' buttons raise bubbling events that the list catches for the selection.
            _listBox.AddHandler(HistoryItemUI.ViewButtonClickEvent, new RoutedEventHandler(View));
            _listBox.AddHandler(HistoryItemUI.ShareButtonClickEvent, new RoutedEventHandler(Share));
            _listBox.AddHandler(HistoryItemUI.DeleteButtonClickEvent, new RoutedEventHandler(Delete));
            _listBox.AddHandler(HistoryItemUI.MultiDeleteButtonClickEvent, new RoutedEventHandler(Delete));

            // Groups exactly as the history groups its items.
            GroupViewItems("DateCreated");
            // Hidden rather than collapsed, so the bottom row keeps its layout whether or not the
            // upgrade offer shows.
            _goProExpander.Visibility = _historyImpl.ShowGoProExpander ? Visibility.Visible : Visibility.Hidden;
        }

        private void GroupViewItems(string itemAttribute)
        {
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(_historyImpl.HistoryItems);
            if (view != null)
            {
                // Cleared first so repeated calls do not add nested group levels.
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(new PropertyGroupDescription("DateCreated", new EmptyGroupingConverter()));
            }
        }

        private void SortViewItems(string itemAttribute)
        {
            ICollectionView view = System.Windows.Data.CollectionViewSource.GetDefaultView(_historyImpl.HistoryItems);
            if (view != null)
            {
                // Only one sort key stays active. Descending puts the newest or largest first:
                // items of 5 MB and 1 MB sort as 5 MB, then 1 MB.
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription(itemAttribute, ListSortDirection.Descending));
            }
        }

        public void OnLoaded(object sender, RoutedEventArgs args)
        {
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        public void OnClosing(object sender, CancelEventArgs args)
        {
            // Cancel so history window is not destroyed
            args.Cancel = true;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(this.Hide));
        }

        #endregion

        #region Sort Event Handlers
        private void OnSortChecked(object sender, RoutedEventArgs e)
        {
            string itemAttribute = string.Empty;
            if (sender == _dateRadioButton)
            {
                itemAttribute = "DateCreated";
            }
            else if (sender == _sizeRadioButton)
            {
                itemAttribute = "MediaFileSizeInBytes";
            }
            else
            {
                // Any other sender falls back to the date sort.
                itemAttribute = "DateCreated";
            }
           SortViewItems(itemAttribute);
        }
        #endregion

        #region Filter Event Handlers

        private void OnFilterChecked(object sender, RoutedEventArgs e)
        {
            // Sets the filter on the same default view that holds the sort and grouping, so a
            // filter change keeps them. A sender that matches none of the three buttons leaves the
            // current filter in place.
            ICollectionView view =
                System.Windows.Data.CollectionViewSource.GetDefaultView(_historyImpl.HistoryItems);
            if (view != null)
            {
                if (sender == _imageRadioButton)
                {
                    view.Filter = delegate(object o) { return (o is ImageHistoryItem); };
                }
                else if (sender == _videoRadioButton)
                {
                    // Videos are SWF and MP4 items; any other item type is hidden under this
                    // filter.
                    view.Filter = delegate(object o) { return ((o is SWFHistoryItem) || (o is MP4HistoryItem)); };
                }
                else if (sender == _imageAndVideoRadioButton)
                {
                    // A null filter shows every item again.
                    view.Filter = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the window shape as a union of two regions in scaled pixels. The rounded
        /// rectangle spans the title row plus 10, and the plain rectangle starts at the title row's
        /// bottom, so the rectangle covers the rounded lower corners and only the top corners stay
        /// rounded. At width 400 and a title row of 30, these are 0–400 by 0–40 and 0–400 by 30 to
        /// the full height.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The Window is rectangular and square. This makes the Window Rounded.
            // The round shape
            IntPtr roundedRegion = GDI32.CreateRoundRectRgn(0, 0,
                         (int)ScaleUI.UpScaleX(e.NewSize.Width),
                         (int)ScaleUI.UpScaleY(this._layoutArea.RowDefinitions[0].ActualHeight) + 10,
                         (int)ScaleUI.UpScaleX(16),
                         (int)ScaleUI.UpScaleY(16));

            // The square shape
            IntPtr content = GDI32.CreateRectRgn(0,
                                                 (int)ScaleUI.UpScaleY
                                                     (this._layoutArea.RowDefinitions[0].ActualHeight),
                                                 (int)ScaleUI.UpScaleX(e.NewSize.Width),
                                                 (int)ScaleUI.UpScaleY(e.NewSize.Height));
            // Combine the square shape parts with the round shape
            IntPtr dest = GDI32.CreateRectRgn(0, 0, 0, 0);
            GDI32.CombineRgn(dest, roundedRegion, content,
                             GDI32.CombineRgnStyles.RGN_OR);
            GDI32.DeleteObject(roundedRegion);
            GDI32.DeleteObject(content);

            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            // The last argument asks Windows to redraw the window right away in its new shape.
            User32.SetWindowRgn(wndHelper.Handle,
                                dest,
                                true);
        }

        #region WindowDragMove

        private void OnBeginDrag(object sender, MouseEventArgs e)
        {
            // DragMove needs the left button held, so other mouse moves are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
                DragMove();
            }
        }

        #endregion

        #region WindowResizing

        private void OnResize(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                WindowInteropHelper wndHelper = new WindowInteropHelper(this);
                // The system handles the resize, which then raises SizeChanged and reshapes the
                // window.
                User32.SendMessage(wndHelper.Handle, User32.WindowMessage.WM_SYSCOMMAND,
                                   (IntPtr) SC_SIZE_BOTTOMRIGHT, IntPtr.Zero);
            }
        }

        #endregion

        private void OnRequestNavigate(object sender, RoutedEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            if ((link != null) && (link.NavigateUri != null))
            {
                UtilityMethods.LaunchUri(link.NavigateUri);
            }
        }

        private void OnContentMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the index only for a double click on a single selected item; any other click
            // resets it to -1.
            if (e.ClickCount == 2 && _listBox.SelectedItems.Count == 1)
            {
                _lastDoubleClickedIndex = _listBox.SelectedIndex;
            }
            else
            {
                _lastDoubleClickedIndex = -1;
            }
        }

        private void OnThumbnailDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            // Opens only if the single selection is still the item recorded by the double click;
            // for example, index 3 recorded and SelectedIndex 3 opens it, while a multi-selection
            // does nothing.
            if (_listBox.SelectedItems.Count == 1 && 
                _lastDoubleClickedIndex == _listBox.SelectedIndex)
            {
                OpenEditor();
            }
        }

        private void View(object sender, RoutedEventArgs args)
        {
            OpenEditor();
        }

        private void OpenEditor()
        {
            // With several items selected, SelectedItem is the first of them; with none, this
            // gives null.
            IHistoryItem item = this._listBox.SelectedItem as IHistoryItem;
            Program.Instance.OpenExistingMedia(item);
        }

        private void Share(object sender, RoutedEventArgs args)
        {
            // Direct cast, so a selected object that is not an IHistoryItem throws here.
            IHistoryItem item = (IHistoryItem) this._listBox.SelectedItem;
            ShareDocument(item);
        }

        private void ShareDocument(IHistoryItem historyItem)
        {
            if (ShareEvent == null)
            {
                throw new ArgumentNullException("History::ShareEvent");
            }
            // If no share target (not uploaded to Screencast), do not attempt to share; open in editor
            if (historyItem.ShareTarget != null)
            {
                HistoryItemEventArgs args = new HistoryItemEventArgs(historyItem);
                ShareEvent(this, args);
            }
            else
            {
                Program.Instance.OpenExistingMedia(historyItem);
            }
        }

        private void Delete(object sender, RoutedEventArgs args)
        {
            if (DeleteEvent == null)
            {
                throw new ArgumentNullException("History::DeleteEvent");
            }
            
            var toastContent = new SimpleWarningToastContent();
            toastContent.MessageText = (string) TryFindResource("DeleteFromBinWarning");
            toastContent.FirstButtonText = (string)TryFindResource("ButtonDeleteCaptures");
            toastContent.SecondButtonText = (string)TryFindResource("ButtonDontDelete");

            string titleText = (string) TryFindResource("DeleteCaptureHeader");

            if (Toaster.ShowDialog(titleText, toastContent) == true)
            {
                // Copies the selection first, so the handlers get a fixed list while SelectedItems
                // changes as items leave the collection.
                List<IHistoryItem> deleteItems = new List<IHistoryItem>();
                foreach (IHistoryItem historyItem in this._listBox.SelectedItems)
                {
                    deleteItems.Add(historyItem);
                }
                // The event's sender is the control that raised Delete, not this window.
                DeleteEvent(sender, new DeleteItemEventArgs(deleteItems));
            }
        }

        #region WrapPanel

        private void OnDeselectAllItems(object sender, MouseButtonEventArgs e)
        {
            // Only a plain click clears the selection; with Ctrl or Shift held, the selection is
            // kept so it can be extended.
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                this._listBox.UnselectAll();
            }
        }
        #endregion

        private void OnUserWentPro(object sender, EventArgs args)
        {
            var instructions = new GoProInstructionsDialog();
            // Owned by this window so the dialog stays in front of the history window while it is
            // open.
            instructions.Owner = this;
            instructions.ShowDialog();
        }

        private void OnUserWantsToGoPro(object sender, EventArgs e)
        {
            UtilityMethods.OpenPurchasePageFor(ScreencastCredentials.MasterEmail);
        }

        private void OnUserDeclinedToGoPro(object sender, EventArgs e)
        {
            // Declining only folds the expander; ShowGoProExpander still decides whether it is
            // visible.
            _goProExpander.IsExpanded = false;
        }
    }
}
