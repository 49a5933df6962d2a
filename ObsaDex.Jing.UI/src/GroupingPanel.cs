/*
 * Lays out its children in a single vertical stack and serves as its own scrolling surface for a
 * ScrollViewer. Measuring sums the child heights and keeps the widest child width as the extent.
 * Arranging places the children one under another, shifted by the current scroll offset. All
 * scroll state lives in one ScrollData instance, and whenever the viewport or extent changes the
 * offset is rescaled and clamped. Registered nested panels receive every new offset and the scroll
 * flags, and a deferred pass unlinks them once they leave this panel's subtree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ObsaDex.Jing.UI
{
    public class GroupingPanel : Panel, IScrollInfo, IOuterScrollingPanel
    {
        /// <summary>
        /// Parameterless delegate types, used to queue the nested-panel cleanup and the re-measure
        /// on the dispatcher.
        /// </summary>
        private delegate void CleanupNestedPanelsDelegate();
        private delegate void InvalidateLayoutDelegate();

        /// <summary>
        /// Holds all scroll state. Extent is the full content size, Viewport is the visible size
        /// and Offset is the top-left scroll position, all in layout units.
        /// </summary>
        private class ScrollData
        {
            internal ScrollViewer ScrollOwner;
            internal bool CanHScroll;
            internal bool CanVScroll;
            internal Size Extent = new Size(0, 0);
            internal Size Viewport = new Size(0, 0);
            internal Vector Offset;

            /// <summary>
            /// Clear resets only the sizes and the offset; it keeps ScrollOwner and the two scroll
            /// flags.
            /// </summary>
            internal void Clear()
            {
                Extent = Viewport = new Size(0, 0);
                Offset = new Vector();
            }
        }

        private ScrollData _scrollData = new ScrollData();
        /// <summary>
        /// Panels registered through AddNestedPanel that mirror this panel's offsets. Each entry
        /// appears at most once.
        /// </summary>
        private List<INestedScrollingPanel> _nestedPanels = new List<INestedScrollingPanel>();

        public GroupingPanel()
        {
        }

        /// <summary>
        /// True only while a ScrollViewer owns the panel. Measure and arrange skip all scroll
        /// bookkeeping otherwise.
        /// </summary>
        public bool IsScrolling
        {
            get { return (_scrollData.ScrollOwner != null); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (IsScrolling)
            {
                // The viewport is refreshed before the children are measured, so any rescaling of
                // the offset uses the old extent with the new viewport.
                RefreshViewportScrollData(availableSize);
            }

            Size extent = new Size(0, 0);

            Size childConstraint = availableSize;
            // Children get unlimited height because the stack grows downward. They get unlimited
            // width only while horizontal scrolling is on; otherwise they are limited to the
            // available width.
            childConstraint.Height = double.PositiveInfinity;

            if (IsScrolling && CanHorizontallyScroll)
            {
                childConstraint.Width = double.PositiveInfinity;
            }

            UIElementCollection children = InternalChildren;
            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];

                if (child == null) continue;

                child.Measure(childConstraint);
                Size desiredSize = child.DesiredSize;

                // Example: children that want 100x20 and 150x40 give an extent of 150x60.
                extent.Width = Math.Max(desiredSize.Width, extent.Width);
                extent.Height += desiredSize.Height;
            }

            if (IsScrolling)
            {
                RefreshExtentScrollData(extent);

                // When scrolling, the full extent is stored for the scroll bars, but the panel
                // asks for no more than the available size. With 120x50 available, the example
                // above returns 120x50.
                extent.Width = Math.Min(availableSize.Width, extent.Width);
                extent.Height = Math.Min(availableSize.Height, extent.Height);
            }

            return extent;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElementCollection children = InternalChildren;

            // pos tracks the rectangle of the last placed child. Starting it at the negative
            // offset shifts every child up and left by the scroll amount.
            Rect pos = new Rect(new Point(0, 0), new Size());
            if (IsScrolling)
            {
                pos.X += -1.0 * _scrollData.Offset.X;
                pos.Y += -1.0 * _scrollData.Offset.Y;
            }

            for (int i = 0; i < children.Count; i++)
            {
                UIElement child = children[i];

                if (child == null) continue;

                // Each child starts at the previous child's bottom. With offset Y 30 and child
                // heights 20 and 40, the children get tops of -30 and -10.
                Point topLeft = new Point(pos.Left, pos.Top + pos.Size.Height);
                Size childSize = new Size();
                // Each child is at least as wide as the panel, and a wider child keeps its desired
                // width so it can be scrolled horizontally.
                childSize.Width = Math.Max(finalSize.Width, child.DesiredSize.Width);
                childSize.Height = child.DesiredSize.Height;

                Rect finalChildRect = new Rect(topLeft, childSize);
                child.Arrange(finalChildRect);

                pos.X = finalChildRect.Left;
                pos.Y = finalChildRect.Top;
                pos.Size = finalChildRect.Size;
            }

            return finalSize;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // Only removals need cleanup. The check is queued at Background priority, so it runs
            // after the current dispatcher work rather than inside this callback.
            if (visualRemoved != null)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new CleanupNestedPanelsDelegate(OnCleanupNestedPanels));
            }
        }

        private void OnCleanupNestedPanels()
        {
            // Panels are collected first and removed in a second loop, because removing from
            // _nestedPanels inside its own foreach would throw.
            List<INestedScrollingPanel> removeList = new List<INestedScrollingPanel>();

            foreach (INestedScrollingPanel nestedPanel in _nestedPanels)
            {
                if (!IsAncestorOf(nestedPanel as DependencyObject))
                {
                    removeList.Add(nestedPanel);
                }
            }

            foreach (INestedScrollingPanel nestedPanel in removeList)
            {
                // Both links are cleared, so the removed panel keeps no reference to this panel or
                // to its ScrollViewer.
                nestedPanel.OuterPanel = null;
                nestedPanel.ScrollOwner = null;

                _nestedPanels.Remove(nestedPanel);
            }

            removeList.Clear();
        }

        private void RefreshViewportScrollData(Size viewport)
        {
            if (IsScrolling)
            {
                bool invalidate = false;
                invalidate |= (_scrollData.Viewport != viewport);

                if (invalidate)
                {
                    // The offset keeps its relative position within the scrollable range. With
                    // extent height 300, old viewport 100 and offset 100, the scale is 0.5; a new
                    // viewport of 200 gives (300-200)*0.5 = 50. When the old extent equals the old
                    // viewport, the division yields NaN or an infinite value, which
                    // ValidateInputOffset turns into a value inside the range.
                    double yScale = _scrollData.Offset.Y / (_scrollData.Extent.Height - _scrollData.Viewport.Height);
                    double yScaledOffset = (_scrollData.Extent.Height - viewport.Height) * yScale;
                    double xScale = _scrollData.Offset.X / (_scrollData.Extent.Width - _scrollData.Viewport.Width);
                    double xScaledOffset = (_scrollData.Extent.Width - viewport.Width) * xScale;

                    _scrollData.Offset.Y = ValidateInputOffset(yScaledOffset, _scrollData.Extent.Height, viewport.Height);
                    _scrollData.Offset.X = ValidateInputOffset(xScaledOffset, _scrollData.Extent.Width, viewport.Width);
                    _scrollData.Viewport = viewport;
                }

                // The ScrollViewer is told to re-read the scroll info on every call, even when the
                // viewport did not change.
                if (_scrollData.ScrollOwner != null)
                {
                    _scrollData.ScrollOwner.InvalidateScrollInfo();
                }
            }
        }

        private void RefreshExtentScrollData(Size extent)
        {
            if (IsScrolling)
            {
                bool invalidate = false;
                invalidate |= (_scrollData.Extent != extent);

                if (invalidate)
                {
                    // This uses the same rescaling as the viewport refresh, but against the new
                    // extent. With extent height 300, viewport 100 and offset 100, the scale is
                    // 0.5; a new extent of 500 moves the offset to (500-100)*0.5 = 200.
                    double yScale = _scrollData.Offset.Y / (_scrollData.Extent.Height - _scrollData.Viewport.Height);
                    double yScaledOffset = (extent.Height - _scrollData.Viewport.Height) * yScale;
                    double xScale = _scrollData.Offset.X / (_scrollData.Extent.Width - _scrollData.Viewport.Width);
                    double xScaledOffset = (extent.Width - _scrollData.Viewport.Width) * xScale;

                    _scrollData.Offset.Y = ValidateInputOffset(yScaledOffset, extent.Height, _scrollData.Viewport.Height);
                    _scrollData.Offset.X = ValidateInputOffset(xScaledOffset, extent.Width, _scrollData.Viewport.Width);
                    _scrollData.Extent = extent;
                    // Unlike the viewport refresh, this notifies the ScrollViewer only when the
                    // extent actually changed.
                    if (_scrollData.ScrollOwner != null)
                    {
                        _scrollData.ScrollOwner.InvalidateScrollInfo();
                    }
                }
            }
        }

        /// <summary>
        /// Clamps an offset into [0, extent - viewport]. With extent 200 and viewport 50, 180
        /// becomes 150 and -5 becomes 0. A NaN offset, or a viewport at least as large as the
        /// extent, always gives 0.
        /// </summary>
        private static double ValidateInputOffset(double offset, double extentHeightOrWidth, double viewportHeightOrWidth)
        {
            if (double.IsNaN(offset))
            {
                offset = 0.0;
            }

            if ((offset < 0.0) || (viewportHeightOrWidth >= extentHeightOrWidth))
            {
                offset = 0.0;
            }
            else if (offset >= (extentHeightOrWidth - viewportHeightOrWidth))
            {
                offset = extentHeightOrWidth - viewportHeightOrWidth;
            }

            return offset;
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool CanHorizontallyScroll
        {
            get { return _scrollData.CanHScroll; }
            set
            {
                // A change re-measures because the horizontal flag decides the width constraint
                // passed to the children.
                if (_scrollData.CanHScroll != value)
                {
                    _scrollData.CanHScroll = value;
                    InvalidateMeasure();
                }
            }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool CanVerticallyScroll
        {
            get { return _scrollData.CanVScroll; }
            set
            {
                if (_scrollData.CanVScroll != value)
                {
                    _scrollData.CanVScroll = value;
                    InvalidateMeasure();
                }
            }
        }

        public double ExtentHeight
        {
            get { return _scrollData.Extent.Height; }
        }

        public double ExtentWidth
        {
            get { return _scrollData.Extent.Width; }
        }

        public double HorizontalOffset
        {
            get { return _scrollData.Offset.X; }
        }

        /// <summary>
        /// Line scrolling moves by a fixed 10 units, and the setter clamps the result.
        /// </summary>
        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + 10.0);
        }

        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - 10.0);
        }

        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + 10.0);
        }

        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - 10.0);
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            Rect visibleRect = new Rect();

            // Returns Rect.Empty without scrolling for a null visual, for the panel itself or for
            // a visual outside its subtree. Without a scroll owner, the rectangle comes back
            // unchanged.
            if ((visual == null) || (visual == this) || !IsAncestorOf(visual))
            {
                visibleRect = Rect.Empty;
            }
            else if (!IsScrolling)
            {
                visibleRect = rectangle;
            }
            else
            {
                // The rectangle is mapped into this panel's coordinates. In those coordinates the
                // viewport always sits at (0,0), because arrange already shifted the children by
                // the offset.
                GeneralTransform xform = visual.TransformToAncestor(this);
                visibleRect = xform.TransformBounds(rectangle);

                Rect viewRect = new Rect(0, 0, _scrollData.Viewport.Width, _scrollData.Viewport.Height);

                // A rectangle that is already fully visible needs no scrolling and yields
                // Rect.Empty.
                if (viewRect.Contains(visibleRect))
                {
                    visibleRect = Rect.Empty;
                }
                else
                {
                    double newVerticalOffset = _scrollData.Offset.Y;

                    if (visibleRect.Top < viewRect.Top)
                    {
                        // A target above the view scrolls by its distance above the top. A target
                        // below scrolls by how far its bottom passes the viewport bottom: offset
                        // 100, viewport height 200 and target bottom 250 give a new offset of 150.
                        newVerticalOffset = _scrollData.Offset.Y + visibleRect.Top;
                    }
                    else if (visibleRect.Bottom > viewRect.Bottom)
                    {
                        newVerticalOffset = _scrollData.Offset.Y + (visibleRect.Bottom - viewRect.Bottom);
                    }

                    double newHorizontalOffset = _scrollData.Offset.X;

                    if (visibleRect.Left < viewRect.Left)
                    {
                        newHorizontalOffset = _scrollData.Offset.X + visibleRect.Left;
                    }
                    else if (visibleRect.Right > viewRect.Right)
                    {
                        newHorizontalOffset = _scrollData.Offset.X + (visibleRect.Right - viewRect.Right);
                    }

                    SetVerticalOffset(newVerticalOffset);
                    SetHorizontalOffset(newHorizontalOffset);
                }
            }

            // In the scrolling case, the returned rectangle is in panel coordinates taken before
            // the new offsets are applied.
            return visibleRect;
        }

        public void MouseWheelDown()
        {
            // Wheel scrolling uses the value of SystemParameters.WheelScrollLines directly as the
            // distance to move.
            SetVerticalOffset(VerticalOffset + SystemParameters.WheelScrollLines);
        }

        public void MouseWheelLeft()
        {
            SetHorizontalOffset(_scrollData.Offset.X - SystemParameters.WheelScrollLines);
        }

        public void MouseWheelRight()
        {
            SetHorizontalOffset(HorizontalOffset + SystemParameters.WheelScrollLines);
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - SystemParameters.WheelScrollLines);
        }

        public void PageDown()
        {
            // Page scrolling moves by one viewport size on that axis, and the setter clamps the
            // result.
            SetVerticalOffset(_scrollData.Offset.Y + _scrollData.Viewport.Height);
        }

        public void PageLeft()
        {
            SetHorizontalOffset(_scrollData.Offset.X - _scrollData.Viewport.Width);
        }

        public void PageRight()
        {
            SetHorizontalOffset(_scrollData.Offset.X + _scrollData.Viewport.Width);
        }

        public void PageUp()
        {
            SetVerticalOffset(_scrollData.Offset.Y - _scrollData.Viewport.Height);
        }

        public ScrollViewer ScrollOwner
        {
            get { return _scrollData.ScrollOwner; }
            set
            {
                if (_scrollData.ScrollOwner != value)
                {
                    // Attaching or detaching a ScrollViewer changes IsScrolling, so the sizes and
                    // offset are reset and the re-measure rebuilds them.
                    _scrollData.ScrollOwner = value;
                    _scrollData.Clear();
                    InvalidateMeasure();
                }
            }
        }

        public void SetHorizontalOffset(double offset)
        {
            offset = ValidateInputOffset(offset, _scrollData.Extent.Width, _scrollData.Viewport.Width);
            // Changes smaller than 0.1 units are ignored, so repeated calls with the same offset
            // do not propagate again.
            if (Math.Abs(_scrollData.Offset.X - offset) >= 0.1)
            {
                _scrollData.Offset.X = offset;

                // Every nested panel that scrolls horizontally receives the same clamped offset,
                // which keeps those panels aligned with this one.
                foreach (INestedScrollingPanel nestedPanel in _nestedPanels)
                {
                    if (nestedPanel.CanHorizontallyScroll)
                    {
                        nestedPanel.SetHorizontalOffset(offset);
                    }
                }

                // The re-measure is queued at Background priority instead of running immediately.
                // Arrange reads _scrollData.Offset, so the children move when that layout pass
                // runs.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new InvalidateLayoutDelegate(OnInvalidateLayout));
            }
        }

        private void OnInvalidateLayout()
        {
            InvalidateMeasure();
        }

        public void SetVerticalOffset(double offset)
        {
            offset = ValidateInputOffset(offset, _scrollData.Extent.Height, _scrollData.Viewport.Height);
            if (Math.Abs(_scrollData.Offset.Y - offset) >= 0.1)
            {
                _scrollData.Offset.Y = offset;

                // Vertical offsets reach only the nested panels whose CanVerticallyScroll is set.
                foreach (INestedScrollingPanel nestedPanel in _nestedPanels)
                {
                    if (nestedPanel.CanVerticallyScroll)
                    {
                        nestedPanel.SetVerticalOffset(offset);
                    }
                }

                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new InvalidateLayoutDelegate(OnInvalidateLayout));
            }
        }

        public double VerticalOffset
        {
            get { return _scrollData.Offset.Y; }
        }

        public double ViewportHeight
        {
            get { return _scrollData.Viewport.Height; }
        }

        public double ViewportWidth
        {
            get { return _scrollData.Viewport.Width; }
        }

        public Size EstimatedViewport
        {
            get { return _scrollData.Viewport; }
        }

        /// <summary>
        /// These explicit IOuterScrollingPanel members return the same values as the public ones.
        /// </summary>
        double IOuterScrollingPanel.VerticalOffset
        {
            get { return _scrollData.Offset.Y; }
        }

        ScrollViewer IOuterScrollingPanel.ScrollOwner
        {
            get { return _scrollData.ScrollOwner; }
        }

        public void AddNestedPanel(INestedScrollingPanel nestedPanel)
        {
            // Null panels and panels that are already registered are ignored. The scroll flags are
            // copied once, when the panel is added.
            if ((nestedPanel != null) && !_nestedPanels.Contains(nestedPanel))
            {
                nestedPanel.CanHorizontallyScroll = CanHorizontallyScroll;
                nestedPanel.CanVerticallyScroll = CanVerticallyScroll;

                _nestedPanels.Add(nestedPanel);
            }
        }
    }
}
