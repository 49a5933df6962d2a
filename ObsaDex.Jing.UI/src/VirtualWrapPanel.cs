/*
 * Lays out items in fixed-size cells, filling each row left to right and wrapping to a new row. In
 * virtualizing mode it creates containers only for the rows the current viewport covers. Measure
 * first refreshes _scrollData (extent, viewport, vertical offset), either from its own
 * ScrollViewer or, when nested, from an outer scrolling panel found up the visual tree. The
 * visible item range is then derived from that offset and measured, and arrange places each
 * realized child by its item index. Only vertical scrolling is implemented; offset changes go
 * through SetVerticalOffset, which clamps the value and schedules a new measure.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Automation.Peers;

namespace ObsaDex.Jing.UI
{
	public class VirtualWrapPanel : VirtualizingPanel, INestedScrollingPanel, IScrollInfo
    {
		#region CTORS

		public VirtualWrapPanel()
		{
		}

		#endregion CTORS

		#region PUBLIC PROPERTIES

		[TypeConverter(typeof(LengthConverter))]
        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        [TypeConverter(typeof(LengthConverter))]
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
			set { SetValue(ItemWidthProperty, value); }
		}

		#endregion PUBLIC PROPERTIES

		#region DEPENDENCY PROPERTIES

		/// <summary>
		/// Both sizes default to 150 and changing either forces a new measure, since every row and
		/// column calculation divides by them.
		/// </summary>
		public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(
			"ItemHeight",
			typeof(double),
			typeof(VirtualWrapPanel),
			new FrameworkPropertyMetadata(150.0, FrameworkPropertyMetadataOptions.AffectsMeasure),
			new ValidateValueCallback(IsWidthHeightValid));

		public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
			"ItemWidth",
			typeof(double),
			typeof(VirtualWrapPanel),
			new FrameworkPropertyMetadata(150.0, FrameworkPropertyMetadataOptions.AffectsMeasure),
			new ValidateValueCallback(IsWidthHeightValid));

		/// <summary>
		/// Accepts NaN or any finite value of zero or more; the property system rejects negative
		/// numbers and positive infinity, so setting ItemWidth to -1 fails.
		/// </summary>
		private static Boolean IsWidthHeightValid(Object value)
		{
			Double height = (Double)value;
			return ((Double.IsNaN(height)) || ((height >= 0.0d) && !Double.IsPositiveInfinity(height)));   
		}

		#endregion DEPENDENCY PROPERTIES

		#region IS VIRTUALIZING

		bool IsVirtualizing
		{
			get
			{
				// Force the InternalChildren property to be instantiated because 
				// it's initialization creates the generator  as a by-product.
				UIElementCollection children = this.InternalChildren;           
				return ItemContainerGenerator != null;
			}
		}

		/// <summary>
		/// Counts the generator's items when virtualizing (inside a group, that group's items),
		/// because then only some items have child containers; otherwise every item is a child.
		/// </summary>
		int ItemCount
		{
			get
			{
				int count = 0;

				if (IsVirtualizing)
				{
					count = ((ItemContainerGenerator)ItemContainerGenerator).Items.Count;
				}
				else
				{
					count = InternalChildren.Count;
				}
				
				return count;
			}
		}

		#endregion IS VIRTUALIZING

		#region METHOD OVERRIDES

		/// <summary>
		/// Only registers with an outer scrolling panel when no ScrollViewer already owns this
		/// panel.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			if (!IsScrolling)
			{
				FindOuterScrollingPanel(this);
			}
			base.OnInitialized(e);
		}

		/// <summary>
		/// Scroll data must be refreshed before measuring because the virtualizing pass reads the
		/// viewport and offset to pick which items to realize; the returned size is the extent
		/// stored in _scrollData, not availableSize.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			RefreshScrollData(availableSize);

			if (IsVirtualizing)
			{
				MeasureOverrideVirtualizing(availableSize);
			}
			else
			{
				MeasureOverrideNormal(availableSize);
			}

			return _scrollData.Extent;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (IsVirtualizing)
			{
				ArrangeVirtualizing(finalSize);
			}
			else
			{
				ArrangeNormal(finalSize);
			}

			return finalSize;       
		}

		/// <summary>
		/// Drops the realized children at the affected generator position; add and reset actions
		/// leave the children untouched here.
		/// </summary>
		protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
		{
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Move:
					RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
					break;
			}
		}

		// walks up the visual tree until it finds something that is an IOuterScrollingPanel
		private void FindOuterScrollingPanel(Visual childVisual)
		{
			// The search stops at the first ancestor implementing IOuterScrollingPanel and does
			// nothing if the root is reached without one.
			Visual parent = VisualTreeHelper.GetParent(childVisual) as Visual;
			if (parent != null)
			{
				var parentAsOuterPanel = parent as IOuterScrollingPanel;
				if (parentAsOuterPanel != null)
				{
					_outerPanel = parentAsOuterPanel;
					if (_outerPanel != null)
					{
						_outerPanel.AddNestedPanel(this);
					}
					return;
				}
				else
				{
					FindOuterScrollingPanel(parent);
				}
			}
		}
				
		#endregion METHOD OVERRIDES

		#region MEASURE

		/// <summary>
		/// Every child gets the same fixed cell size regardless of availableSize; placement happens
		/// in ArrangeNormal.
		/// </summary>
		private void MeasureOverrideNormal(Size availableSize)
		{
			var itemSize = new Size();

			itemSize.Width  = ItemWidth;
			itemSize.Height = ItemHeight;

			foreach (UIElement child in InternalChildren)
			{
				child.Measure(itemSize);
			}
		}

		private void MeasureOverrideVirtualizing(Size availableSize)
		{
			var visibleRange = GetVisibleItemRange();
			IItemContainerGenerator generator = ItemContainerGenerator;

			// An Offset of 0 means the first visible item already has a realized child at Index;
			// otherwise it falls after that child, so its container belongs at Index + 1.
			GeneratorPosition startPos = generator.GeneratorPositionFromIndex(visibleRange.FirstVisibleItemIndex);
			int childIndex = (startPos.Offset == 0) ? startPos.Index : startPos.Index + 1;

			var itemSize = new Size(ItemWidth, ItemHeight);

			// Passing true lets generation start on an already realized first item instead of
			// skipping it.
			using (IDisposable disp = generator.StartAt(startPos, GeneratorDirection.Forward, true))
			{
				for (int i = visibleRange.FirstVisibleItemIndex; i <= visibleRange.LastVisibleItemIndex; ++i, ++childIndex)
				{
					bool newlyRealized = false;
					UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
					if (child == null)
					{
						// end of children
						break;
					}

					// Only fresh containers are inserted into the children and prepared; ones
					// already realized are in place and are just measured.
					if (newlyRealized)
					{
						if (childIndex >= InternalChildren.Count)
						{
							AddInternalChild(child);
						}
						else
						{
							InsertInternalChild(childIndex, child);
						}

						generator.PrepareItemContainer(child);
					}

					child.Measure(itemSize);
				}
			}

			VirtualizeItems(visibleRange);
		}

		#endregion MEASURE

		#region ARRANGE

		private void ArrangeNormal(Size finalSize)
		{
			// Cells are placed by child position: with 4 items per row, child 9 goes to row 2,
			// column 1, shifted up by the current vertical offset.
			int itemsPerRow = ItemsPerRow(finalSize);

			double topOffset = 0 - VerticalOffset;

			for (int i = 0; i < InternalChildren.Count; ++i)
			{
				UIElement child = InternalChildren[i];

				if (child != null)
				{
					int row    = i / itemsPerRow;
					int column = i % itemsPerRow;

					var childRect = new Rect(column * ItemWidth, row * ItemHeight + topOffset, ItemWidth, ItemHeight);
					child.Arrange(childRect);
				}
			}
		}

		private void ArrangeVirtualizing(Size finalSize)
		{
			int itemsPerRow = ItemsPerRow(finalSize);

			double topOffset = 0 - VerticalOffset;

			for (int i = 0; i < InternalChildren.Count; ++i)
			{
				UIElement child = InternalChildren[i];
				IItemContainerGenerator generator = ItemContainerGenerator;

				if (child != null)
				{
					// Children are a sparse subset, so the item index, not the child index,
					// decides the cell; if the first child is item 8 with 4 per row, it lands at
					// row 2, column 0.
					int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));

					int row    = itemIndex / itemsPerRow;
					int column = itemIndex % itemsPerRow;

					double x = column * ItemWidth;
					double y = row * ItemHeight;
					// When nested in an outer panel the offset is not subtracted here, so that
					// panel handles scrolling the content.
					y += (_outerPanel != null) ? 0 : topOffset;

					var childRect = new Rect(x, y, ItemWidth, ItemHeight);
					child.Arrange(childRect);
				}
			}
		}

		private void VirtualizeItems(VisibleItemRange visibleRange)
		{
			UIElementCollection children = InternalChildren;
			IItemContainerGenerator generator = ItemContainerGenerator;

			// Walking backwards keeps the indexes of children not yet visited valid while later
			// ones are removed.
			for (int i = children.Count - 1; i >= 0; --i)
			{
				var childGeneratorPosition = new GeneratorPosition(i, 0);
				int itemIndex = generator.IndexFromGeneratorPosition(childGeneratorPosition);

				// The generator's container and the child are removed together so generator
				// positions stay in step with InternalChildren.
				if (itemIndex < visibleRange.FirstVisibleItemIndex || itemIndex > visibleRange.LastVisibleItemIndex)
				{
					generator.Remove(childGeneratorPosition, 1);
					RemoveInternalChildRange(i, 1);
				}
			}
		}

		private VisibleItemRange GetVisibleItemRange()
		{
			int itemsPerRow = ItemsPerRow(_scrollData.Viewport);

			// Rounds the top down to a whole row: with 150-high items and 4 per row, an offset of
			// 400 gives row 2, so the first index is 8.
			int visibleRangeFirstIndex = (int)(Math.Floor(_scrollData.Offset.Y / ItemHeight) * itemsPerRow);

			// If this is the last row, only load the correct amount of remaining items and not a full (Column*Row) collection of items.
			int visibleRangeLastIndex = (int)(Math.Ceiling((_scrollData.Offset.Y + _scrollData.Viewport.Height) / ItemHeight) * itemsPerRow) - 1;
			 
			// Continuing that example with a 300-high viewport, ceil(700/150) = 5 rows gives a
			// last index of 19; with only 15 items it is clamped to 14, and with no items to -1,
			// so the measure loop runs zero times.
			ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
			if (itemsControl != null)
			{
				int count = ItemCount;
				if (visibleRangeLastIndex >= count)
				{
					visibleRangeLastIndex = count - 1; // Should be count - 1 to preserve the colum count and just return the remaining count.
				}
			}

			return new VisibleItemRange()
				{
					FirstVisibleItemIndex = visibleRangeFirstIndex,
					LastVisibleItemIndex = visibleRangeLastIndex
                };
		}

		#endregion ARRANGE

		#region HELPER METHODS

		/// <summary>
		/// Width is a whole number of cells, not the available width, and height is the row count
		/// times ItemHeight: 10 items at 4 per row give 3 rows, 450 high.
		/// </summary>
		private Size CalculateExtent(Size availableSize)
		{
			int itemsPerRow = ItemsPerRow(availableSize);
			int numRows = NumberOfRows(itemsPerRow);

			return new Size()
			{
				Width = itemsPerRow * ItemWidth,
				Height = numRows * ItemHeight
			};
		}

		private int NumberOfRows(int childrenPerRow)
		{
			int itemCount = ItemCount;
			return (int)Math.Ceiling((double)itemCount / (double)childrenPerRow);
		}

		/// <summary>
		/// An unbounded width puts every item in one row; otherwise the row holds as many whole
		/// cells as fit, but at least one, so 640 wide with 150-wide items gives 4.
		/// </summary>
		private int ItemsPerRow(Size viewportSize)
		{
			int itemsPerRow = 1;

			if (viewportSize.Width == Double.PositiveInfinity)
			{
				itemsPerRow = Math.Max(1, ItemCount);
			}
			else
			{
				itemsPerRow = Math.Max(1, (int)(Math.Floor(viewportSize.Width / ItemWidth)));
			}
			
			return itemsPerRow;
		}

		#endregion HELPER METHODS

		#region SCROLLING AND EXTENT

		bool IsScrolling 
		{ 
			get { return _scrollData.ScrollOwner != null; } 
		}

		/// <summary>
		/// True when nested in an outer panel that itself has a ScrollViewer; that panel then
		/// supplies the viewport and offset.
		/// </summary>
		bool IsBeingScrolled
		{
			get
			{
				bool result = false;

				if (_outerPanel != null)
				{
					result = _outerPanel.ScrollOwner != null;
				}

				return result;
			}
		}

		struct VisibleItemRange
		{
			internal int FirstVisibleItemIndex;
			internal int LastVisibleItemIndex;
		}

		/// <summary>
		/// Clamps an offset into 0..(extent - viewport): NaN and negatives become 0, as does
		/// anything when the whole extent fits, and with extent 1000 and viewport 300 an offset of
		/// 800 becomes 700.
		/// </summary>
		static double ValidateInputOffset(double offset, double extentHeight, double viewportHeight) 
		{
			if (double.IsNaN(offset)) 
				offset = 0; 
			
			if (offset < 0 || viewportHeight >= extentHeight) 
			{ 
				offset = 0; 
			} 
			else 
			{ 
				if (offset + viewportHeight >= extentHeight) 
				{ 
					offset = extentHeight - viewportHeight; 
				} 
			} 
			
			return offset; 
		}

		delegate void InvalidateLayoutDelegate();

		/// <summary>
		/// With neither its own ScrollViewer nor a scrolled outer panel, _scrollData is left as it
		/// was.
		/// </summary>
		void RefreshScrollData(Size viewport)
		{
			if (IsScrolling)
			{
				RefreshScrollingDataNormal(viewport);
			}
			else if (IsBeingScrolled)
			{
				RefreshScrollingDataFromOuterPanel(_outerPanel.EstimatedViewport);
			}
		}

		/// <summary>
		/// Holds the scrolling state shared by measure, the IScrollInfo members and the
		/// nested-panel path; of the offset, scrolling only ever changes Y.
		/// </summary>
		struct ScrollData
		{
			internal ScrollViewer ScrollOwner;
			internal Size Extent;
			internal Size Viewport;
			internal Vector Offset;
			internal bool CanHScroll;
			internal bool CanVScroll;

			/// <summary>
			/// Leaves ScrollOwner and the CanHScroll and CanVScroll flags as they are.
			/// </summary>
			internal void Clear()
			{
				Extent = new Size();
				Viewport = new Size();
				Offset = new Vector();
			}
		}

		ScrollData _scrollData = new ScrollData();

		void RefreshScrollingDataFromOuterPanel(Size estimatedViewport)
		{
			Size newExtent = CalculateExtent(estimatedViewport);

			bool rangeChanged = false;
			rangeChanged |= _scrollData.Extent != newExtent;
			rangeChanged |= _scrollData.Viewport != estimatedViewport;

			if (rangeChanged)
			{
				// The offset is taken from the outer panel, less this panel's position in it, and
				// clamped to this panel's new range, but only when the extent or viewport changed.
				_scrollData.Offset.Y = ValidateInputOffset(_outerPanel.VerticalOffset - PositionInOuterPanel, newExtent.Height, estimatedViewport.Height);
				_scrollData.Extent = newExtent;
				_scrollData.Viewport = estimatedViewport;
				// This measure may come before the outer panel places this group, so the offset is
				// taken again once layout has run.
				Dispatcher.BeginInvoke(DispatcherPriority.Background, new InvalidateLayoutDelegate(delegate { if (_outerPanel != null) SetVerticalOffset(_outerPanel.VerticalOffset); }));
			}

			// The outer ScrollViewer is told to re-read its scroll info on every call, whether or
			// not anything changed.
			_outerPanel.ScrollOwner.InvalidateScrollInfo();
		}

		/// <summary>
		/// The outer panel's offset counts from the top of its first child; a group lower down
		/// starts this far below that, so it subtracts this to find its own visible rows.
		/// </summary>
		double PositionInOuterPanel
		{
			get
			{
				Visual outerPanel = _outerPanel as Visual;
				return ((outerPanel != null) && outerPanel.IsAncestorOf(this)) ? TranslatePoint(new Point(), (UIElement)VisualTreeHelper.GetChild(outerPanel, 0)).Y : 0.0;
			}
		}

		void RefreshScrollingDataNormal(Size viewport)
		{
			Size newExtent = CalculateExtent(viewport);

			bool rangeChanged = false;
			rangeChanged |= _scrollData.Extent != newExtent;
			rangeChanged |= _scrollData.Viewport != viewport;

			if (rangeChanged)
			{
				// Keeps the same relative scroll position: offset 350 in an extent of 1000 with
				// viewport 300 is a ratio of 0.5, so a new extent of 1600 with viewport 400 gives
				// 600. A 0/0 ratio from an empty previous range yields NaN, which
				// ValidateInputOffset turns into 0.
				double ratio = _scrollData.Offset.Y / (_scrollData.Extent.Height - _scrollData.Viewport.Height);
				double newOffset = (newExtent.Height - viewport.Height) * ratio;

				newOffset = ValidateInputOffset(newOffset, newExtent.Height, viewport.Height);

				_scrollData.Offset.Y = newOffset;
				_scrollData.Extent = newExtent;
				_scrollData.Viewport = viewport;
			}

			_scrollData.ScrollOwner.InvalidateScrollInfo();
		}

		public bool CanHorizontallyScroll
		{
			get
			{
				return _scrollData.CanHScroll;
			}
			set
			{
				// Re-measures only when the flag really changes.
				if (_scrollData.CanHScroll != value)
				{
					_scrollData.CanHScroll = value;
					InvalidateMeasure();
				}
			}
		}

		public bool CanVerticallyScroll
		{
			get
			{
				return _scrollData.CanVScroll;
			}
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
			get
			{
				return _scrollData.Extent.Height;
			}
		}

		public double ExtentWidth
		{
			get
			{
				return _scrollData.Extent.Width;
			}
		}

		public double HorizontalOffset
		{
			get
			{
				return _scrollData.Offset.X;
			}
		}

		/// <summary>
		/// A line is a fixed 10 units; SetVerticalOffset clamps the result.
		/// </summary>
		public void LineDown()
		{
			SetVerticalOffset(_scrollData.Offset.Y + 10);
		}

		public void LineUp()
		{
			SetVerticalOffset(_scrollData.Offset.Y - 10);
		}

		public void LineLeft()
		{
			throw new NotSupportedException("LineLeft() not supported");
		}

		public void LineRight()
		{
			throw new NotSupportedException("LineRight() not supported");
		}

		public Rect MakeVisible(Visual visual, Rect rectangle)
		{
			Rect r;

			if (visual == null || visual == this || !base.IsAncestorOf(visual))
			{
				r = Rect.Empty;
			}

			// just doesn't make sense to do this if you're not a scroll panel
			else if (!IsScrolling && !IsBeingScrolled)
			{
				r = rectangle;
			}
			else
			{
				// Maps the requested rectangle into this panel's coordinates and scrolls so its
				// top becomes the new offset.
				GeneralTransform generalTransform = visual.TransformToAncestor(this);
				r = generalTransform.TransformBounds(rectangle);

				SetVerticalOffset(r.Top);
			}
			return r;
		}

		// scroll down by 16 pixels per wheel line
		public void MouseWheelDown()
		{
			SetVerticalOffset(_scrollData.Offset.Y + 16 * SystemParameters.WheelScrollLines);
		}

		public void MouseWheelLeft()
		{
			throw new NotSupportedException("MouseWheelLeft() not supported");
		}

		public void MouseWheelRight()
		{
			throw new NotSupportedException("MouseWheelRight() not supported");
		}

		public void MouseWheelUp()
		{
			SetVerticalOffset(_scrollData.Offset.Y - 16 * SystemParameters.WheelScrollLines);
		}

		/// <summary>
		/// A page is one viewport height.
		/// </summary>
		public void PageDown()
		{
			SetVerticalOffset(_scrollData.Offset.Y + _scrollData.Viewport.Height);
		}

		public void PageUp()
		{
			SetVerticalOffset(_scrollData.Offset.Y - _scrollData.Viewport.Height);
		}

		public void PageLeft()
		{
			throw new NotSupportedException("PageLeft() not supported");
		}

		public void PageRight()
		{
			throw new NotSupportedException("PageRight() not supported");
		}

		public ScrollViewer ScrollOwner
		{
			get
			{
				return _scrollData.ScrollOwner;
			}
			set
			{
				if (_scrollData.ScrollOwner != value)
				{
					_scrollData.ScrollOwner = value;
					// A new owner makes the old extent, viewport and offset meaningless; the
					// following measure rebuilds them.
					_scrollData.Clear();
					InvalidateMeasure();
				}
			}
		}

		public void SetHorizontalOffset(double offset)
		{
			throw new NotSupportedException("SetHorizontalOffset() not supported");
		}

		public void SetVerticalOffset(double offset)
		{
			// After clamping, changes under 0.1 are ignored, so repeated requests at an edge, such
			// as LineDown at the bottom, trigger no layout work.
			offset = ValidateInputOffset(offset - PositionInOuterPanel, _scrollData.Extent.Height, _scrollData.Viewport.Height);

			if (Math.Abs(_scrollData.Offset.Y - offset) >= 0.1)
			{
				_scrollData.Offset.Y = offset;

				if (IsScrolling || IsBeingScrolled)
				{
					// Re-measuring is queued at Background priority instead of running inline;
					// measure then realizes the items for the new offset.
					Dispatcher.BeginInvoke(
						DispatcherPriority.Background,
						new InvalidateLayoutDelegate(OnInvalidateLayout));
				}
			}
		}

		private void OnInvalidateLayout()
		{
			InvalidateMeasure();
		}

		public double VerticalOffset
		{
			get
			{
				return _scrollData.Offset.Y;
			}
		}

		public double ViewportHeight
		{
			get
			{
				return _scrollData.Viewport.Height;
			}
		}

		public double ViewportWidth
		{
			get
			{
				return _scrollData.Viewport.Width;
			}
		}

		#endregion SCROLLING AND EXTENT

		#region INestedScrollingPanel IMPLEMENTATION

		/// <summary>
		/// Lets an outer panel attach or detach itself; the stored panel is what IsBeingScrolled,
		/// ArrangeVirtualizing and the nested refresh consult.
		/// </summary>
		public IOuterScrollingPanel OuterPanel
		{
			set
			{
				if (_outerPanel != value)
				{
					_outerPanel = value;
				}
			}
		}

		#endregion INestedScrollingPanel IMPLEMENTATION

		private IOuterScrollingPanel _outerPanel;
    }
}
