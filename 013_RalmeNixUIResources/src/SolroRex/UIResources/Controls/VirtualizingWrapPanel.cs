/*
 * Lays out items in wrapping lines, but creates containers only for items whose computed rectangle
 * overlaps the visible area, and acts as its own IScrollInfo. MeasureOverride walks every item
 * index and gets an estimated or measured size through ContainerSizeForIndex. It puts the item on
 * the current line or starts a new one, asks ChildGenerator to realize visible items, and stores
 * each rectangle in containerLayouts. ArrangeOverride then places realized children at those
 * cached rectangles, shifted by the scroll offset. The offset setters clamp against the extent and
 * viewport saved by the last measure and then invalidate measure, so every scroll step reruns
 * layout and realization.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace SolroRex.UIResources.Controls
{
    public class VirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Name of an ancestor ScrollViewer that EndInit looks up; when found, that viewer becomes
        /// ScrollOwner and its vertical scroll changes are pushed into this panel. A non-empty
        /// value also makes ArrangeOverride subtract the offset.
        /// </summary>
        public static readonly DependencyProperty SVNameProperty =
            DependencyProperty.Register("SVName", typeof (string), typeof (VirtualizingWrapPanel),
                new PropertyMetadata(default(string)));

        public string SVName
        {
            get { return (string) GetValue(SVNameProperty); }
            set { SetValue(SVNameProperty, value); }
        }

        /// <summary>
        /// When finite, replaces the available height in measure, so both the visible window used
        /// for realization and the reported viewport use this height instead of the one handed
        /// down, which can be infinite inside a scrolling parent. The default of infinity keeps the
        /// parent's height.
        /// </summary>
        public static readonly DependencyProperty DesizeHeightProperty =
            DependencyProperty.Register("DesizeHeight", typeof(double), typeof(VirtualizingWrapPanel), new PropertyMetadata(double.PositiveInfinity));

        public double DesizeHeight
        {
            get { return (double)GetValue(DesizeHeightProperty); }
            set { SetValue(DesizeHeightProperty, value); }
        }




        /// <summary>
        /// When greater than zero and ItemWidth is NaN, ContainerSizeForIndex gives each item the
        /// available width divided by this count; for example 800 / 4 = 200, so four items fill a
        /// horizontal line. Zero leaves widths as measured.
        /// </summary>
        public static readonly DependencyProperty ColumProperty =
            DependencyProperty.Register("Colum", typeof(int), typeof(VirtualizingWrapPanel),
                new PropertyMetadata(default(int)));

        public int Colum
        {
            get { return (int)GetValue(ColumProperty); }
            set { SetValue(ColumProperty, value); }
        }


        /// <summary>
        /// NaN means each item keeps its own width; any other value overrides every item's width in
        /// ContainerSizeForIndex and is also the width constraint children are measured with.
        /// Changes trigger a new measure.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
            "ItemWidth", typeof(double), typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure),
            IsWidthHeightValid);

        [TypeConverter(typeof(LengthConverter))]
        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        /// <summary>
        /// Same rules as ItemWidth, applied to heights: NaN keeps each item's own height, and a
        /// number forces it and bounds child measurement.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(
            "ItemHeight", typeof(double), typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure),
            IsWidthHeightValid);

        [Category("共通")]
        [TypeConverter(typeof(LengthConverter))]
        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }




        /// <summary>
        /// Validation shared by ItemWidth and ItemHeight. It accepts NaN (automatic) or a finite
        /// value of zero or more; a negative value or positive infinity fails, so the dependency
        /// property system rejects the assignment with an exception.
        /// </summary>
        private static bool IsWidthHeightValid(object value)
        {
            var d = (double)value;
            return double.IsNaN(d) || ((d >= 0.0) && !Double.IsPositiveInfinity(d));
        }

        /// <summary>
        /// Reuses WrapPanel's Orientation property. Horizontal fills lines left to right and stacks
        /// them downward; Vertical fills columns top to bottom and stacks them to the right.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
           WrapPanel.OrientationProperty.AddOwner(typeof(VirtualizingWrapPanel),
                   new FrameworkPropertyMetadata(Orientation.Horizontal,
                     FrameworkPropertyMetadataOptions.AffectsMeasure,
                                 new PropertyChangedCallback(OnOrientationChanged)));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Resets the scroll offset to the origin, because the extent it was clamped against
        /// belonged to the other layout direction, then requests a new measure.
        /// </summary>
        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingWrapPanel p = d as VirtualizingWrapPanel;
            p.offset = new Point(0, 0);
            p.InvalidateMeasure();
        }
       

        /// <summary>
        /// Maps item index to its layout rectangle in unscrolled panel coordinates. It is rebuilt
        /// from scratch by each MeasureOverride and read by ArrangeOverride, MakeVisible and
        /// ContainerSizeForIndex.
        /// </summary>
        private Dictionary<int, Rect> containerLayouts = new Dictionary<int, Rect>();
        /// <summary>
        /// Size returned by the most recent ContainerSizeForIndex call. It is the estimate for an
        /// item with no measured or explicit size, so an unrealized item is assumed to be as large
        /// as the one before it; it starts at 16 by 16.
        /// </summary>
        private Size prevSize = new Size(16, 16);
        /// <summary>
        /// extent and viewport are saved at the end of each measure and are what the IScrollInfo
        /// properties and the offset clamps read.
        /// </summary>
        private Size extent;
        private Size viewport;
        /// <summary>
        /// Current scroll position in panel coordinates. It is the origin of the visible window in
        /// measure and is subtracted from child positions in arrange.
        /// </summary>
        private Point offset;
        private ScrollViewer _scrollOwner;
        /// <summary>
        /// Attaches to the named ancestor ScrollViewer only when SVName is set and no ScrollOwner
        /// is assigned yet; if no ScrollViewer ancestor has that name, nothing is attached.
        /// </summary>
        public override void EndInit()
        {
            if (!string.IsNullOrEmpty(SVName) && this.ScrollOwner == null)
            {
                var sv = RalmeNix.UIResources.UIHelper.VisualHelper.GetParentObject<ScrollViewer>(this,SVName);
                if (sv != null)
                {
                    this.ScrollOwner = sv;
                    sv.ScrollChanged += sv_ScrollChanged;
                }
            }
            base.EndInit();
        }

        /// <summary>
        /// Copies the viewer's vertical offset into this panel; only the vertical axis is mirrored.
        /// The 0.1 tolerance skips updates that already match, such as a ScrollChanged that follows
        /// this panel's own SetVerticalOffset, so the two do not keep setting each other.
        /// </summary>
        private void sv_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Console.WriteLine(e.VerticalOffset);
            if (Math.Abs(offset.Y - e.VerticalOffset) > 0.1)
            {
                SetVerticalOffset(e.VerticalOffset);
            }
        }

        /// <summary>
        /// Item count seen by the previous measure. When the next measure sees fewer items, the
        /// offset goes back to the origin; for example, shrinking from 200 to 10 items returns to
        /// the top instead of keeping a position past the new extent.
        /// </summary>
        private int _itemsCount { get; set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (!double.IsPositiveInfinity(this.DesizeHeight))
            {
                availableSize.Height = DesizeHeight;
            }
            //remove state for last layout
            containerLayouts.Clear();

            bool isWidthd = double.IsNaN(ItemWidth);
            bool isHeightd = double.IsNaN(ItemHeight);
            // definedSize is the constraint realized children are measured with. It is infinite on
            // any axis whose ItemWidth or ItemHeight is NaN, so those children report their
            // natural size on that axis.
            var definedSize = new Size(isWidthd ? Double.PositiveInfinity : ItemWidth, isHeightd ? Double.PositiveInfinity : ItemHeight);

            bool isHorizontal = (this.Orientation == Orientation.Horizontal);

            int count = this.InternalChildren.Count;

            // The count comes from the owning ItemsControl when there is one, so unrealized items
            // are laid out too; without an owner only the existing children are counted.
            ItemsControl control = ItemsControl.GetItemsOwner(this);
            if (control != null)
            {
                count = control.Items.Count;
            }

            if (_itemsCount > count)
            {
                this.offset = new Point(0,0);
            }
            _itemsCount = count;
            //interal desired size tracking
            var childGenerator = new ChildGenerator(this);
            //layout position tracking
            double layoutX = 0, layoutY = 0;
            //running sum of measured size so far
            Size layoutSize = new Size();
            //the max size so far, is reported as the desired size
            Size computedSize = new Size();

            //position invariant calculations
            for (int i = 0; i < count; i++)
            {
                // Estimated size before any container exists. For an unrealized item this is
                // usually the previous item's size, because containerLayouts was cleared above and
                // entry i is written only later in this iteration.
                Size size = ContainerSizeForIndex(i, availableSize);
                //大于
                if (isHorizontal ? layoutSize.Width + size.Width > availableSize.Width : layoutSize.Height + size.Height > availableSize.Height)
                {
                    //new layout line
                    layoutX = isHorizontal ? 0d : layoutX + layoutSize.Width;
                    layoutY = isHorizontal ? layoutY + layoutSize.Height : 0d;                    
                }
                // Worked example, horizontal, width 300, items 100 by 50: items 0 to 2 land at X
                // 0, 100 and 200 on Y 0. Item 3 sees 300 + 100 > 300 and wraps to X 0, Y 50, and
                // the final extent is 300 by 100.
                var itemRect = new Rect(layoutX, layoutY, size.Width, size.Height);
                // The visible window is the available size placed at the scroll offset. Only items
                // whose rectangle overlaps it get a container; all others keep an estimated
                // rectangle.
                var clentRect = new Rect(offset, availableSize);
                if (itemRect.IntersectsWith(clentRect))
                {
                    Size childDefinedSize = definedSize;
                    // GetOrCreateChild moves the generator forward one item per call, so it
                    // expects visible indexes to arrive here in increasing, unbroken order.
                    childGenerator.GetOrCreateChild(i).Measure(childDefinedSize);
                    // The size is read again after measuring, so the line-break test and the
                    // cached rectangle use the container's real desired size instead of the
                    // estimate.
                    size = this.ContainerSizeForIndex(i, availableSize);
                }
                //cache the layout recnangle for use in arrange container
                containerLayouts[i] = new Rect(layoutX, layoutY, size.Width, size.Height);

                //update line max according the container size
                if (isHorizontal ? layoutSize.Width + size.Width > availableSize.Width : layoutSize.Height + size.Height > availableSize.Height)
                {
                    // The wrap test is repeated with the final size. On a break, the finished line
                    // is folded into computedSize (for horizontal layout: widest line, summed
                    // heights) and the new line starts with this item's size.
                    computedSize.Width = isHorizontal ? Math.Max(layoutSize.Width, computedSize.Width) : computedSize.Width + layoutSize.Width;
                    computedSize.Height = isHorizontal ? computedSize.Height + layoutSize.Height : Math.Max(layoutSize.Height, computedSize.Height);
                    layoutSize = size;
                    // An item larger than a whole line is counted as its own line at once and the
                    // running line is emptied, so the next item starts fresh.
                    if (isHorizontal ? size.Width > availableSize.Width : size.Height > availableSize.Height)
                    {
                        //the contianer is bigger than a single line, dump in it's own line above
                        computedSize.Width = isHorizontal ? Math.Max(size.Width, computedSize.Width) : computedSize.Width + size.Width;
                        computedSize.Height = isHorizontal ? computedSize.Height + size.Height : Math.Max(size.Height, computedSize.Height);
                        layoutSize = new Size();
                    }
                }
                else
                {
                    // The item fits, so the line grows along the flow direction and takes the
                    // largest cross size; for example, horizontal items of 100 by 50 and 80 by 70
                    // give a line of 180 by 70.
                    layoutSize.Width = isHorizontal ? layoutSize.Width + size.Width : Math.Max(size.Width, layoutSize.Width);
                    layoutSize.Height = isHorizontal ? Math.Max(size.Height, layoutSize.Height) : layoutSize.Height + size.Height;
                }

                //adjust layout start
                layoutX = isHorizontal ? layoutSize.Width : computedSize.Width;
                // The next start position is after the last item along the line, and at the total
                // of the completed lines across it.
                layoutY = isHorizontal ? computedSize.Height : layoutSize.Height;

            }
            //finish the last row, and check last comparison
            computedSize.Width = isHorizontal ? Math.Max(layoutSize.Width, computedSize.Width) : computedSize.Width + layoutSize.Width;
            computedSize.Height = isHorizontal ? computedSize.Height + layoutSize.Height : Math.Max(layoutSize.Height, computedSize.Height);

            // extent is the whole laid-out size and viewport the available size, possibly replaced
            // by DesizeHeight; both feed the offset clamps and the scroll owner.
            this.extent = computedSize;
            this.viewport = availableSize;
            // Children outside the item range realized in this pass are removed from the generator
            // and the panel, then the generator's batch is ended.
            childGenerator.CleanupChildren();
            childGenerator.Dispose();
            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();                
            }


            // A NaN desired size is rejected by WPF layout, so NaN coming from the estimates is
            // reported as zero instead.
            if (double.IsNaN(computedSize.Height) || double.IsNaN(computedSize.Width))
            {
                computedSize = new Size(0,0);
            }
            return computedSize;
        }


        /// <summary>
        /// Places each realized child at the rectangle cached by the last measure; a child whose
        /// index has no cached rectangle is not arranged. finalSize is returned unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                // The item index comes from the generator when there is one, because
                // InternalChildren holds only realized containers, whose positions differ from
                // item indexes.
                var containerGenerator = ItemContainerGenerator as ItemContainerGenerator;
                var containerIndex = containerGenerator != null
                  ? containerGenerator.IndexFromContainer(child)
                  : InternalChildren.IndexOf(child);

                if (containerLayouts.ContainsKey(containerIndex))
                {
                    //arrange the container within the caching on measure
                    var containerLayout = this.containerLayouts[containerIndex];
                    // The offset is subtracted here when SVName is set or a scroll owner is
                    // attached; otherwise the child keeps its unscrolled position.
                    if (!string.IsNullOrEmpty(SVName) || this.ScrollOwner != null)
                    {
                        containerLayout.Offset(this.offset.X * -1, this.offset.Y * -1);
                    }                    
                    // A rectangle with any NaN part is not arranged in this pass.
                    if (double.IsNaN(containerLayout.X) || double.IsNaN(containerLayout.Y) ||
                        double.IsNaN(containerLayout.Width) || double.IsNaN(containerLayout.Height))
                    {
                        Console.WriteLine("除了点问题");
                    }
                    else
                    {
                        child.Arrange(containerLayout);
                    }
                    
                }
            }
            if (double.IsNaN(finalSize.Height) || double.IsNaN(finalSize.Width))
            {
                Console.WriteLine("除了点问题");
            }
            return finalSize;
        }
        /// <summary>
        /// Takes an item's size from the first available source: a valid DesiredSize, then an
        /// explicit Width and Height, then a cached rectangle, then prevSize. ItemWidth or Colum,
        /// and ItemHeight, then override it. The result becomes prevSize, so each call also changes
        /// the estimate for the next unknown item.
        /// </summary>
        private Size ContainerSizeForIndex(int index, Size availableSize)
        {
           
            Func<int, Size> getItemSizeByIndex = new Func<int, Size>((idx) =>
            {
                UIElement container = null;
                ItemsControl itemsHost = ItemsControl.GetItemsOwner(this);
                var containerGenerator = ItemContainerGenerator as ItemContainerGenerator;
                //not generating containers yet
                if (itemsHost == null || containerGenerator == null)
                {
                    // Without an items owner or a concrete ItemContainerGenerator, the index is
                    // treated as a direct child index.
                    if (InternalChildren.Count > idx)
                    {
                        container = this.InternalChildren[idx];
                    }
                }
                else if (containerGenerator.ContainerFromIndex(idx) != null)
                {
                    container = containerGenerator.ContainerFromIndex(idx) as UIElement;
                }
                    //the following appears to work *first* for horizontal TextBox controls in a horizontal WrapPanel?  I really dunno why.
                else if (itemsHost.Items.Count > idx)
                {
                    // Falls back to the item object itself when it is a UIElement; any other item
                    // leaves container null.
                    container = itemsHost.Items[idx] as UIElement;
                }

                if (container != null)
                {
                    // A valid measure means DesiredSize is current, so it takes precedence over
                    // explicit sizes.
                    if (container.IsMeasureValid)
                    {
                        return container.DesiredSize;
                    }
                    var fe = container as FrameworkElement;
                    if (fe != null && !double.IsNaN(fe.Width) && !double.IsNaN(fe.Height))
                    {
                        // Used only when both Width and Height are set; otherwise the cached
                        // rectangle or prevSize is used below.
                        return new Size(fe.Width, fe.Height);
                    }
                }
                // Reached when there is no container, or it is unmeasured and lacks an explicit
                // Width and Height.
                if (containerLayouts.ContainsKey(idx))
                {
                    return containerLayouts[idx].Size;
                }
                return prevSize;
            });

            var size = getItemSizeByIndex(index);
            //if the NaN, use the desired size
            if (!double.IsNaN(ItemWidth))
            {
                size.Width = ItemWidth;
            }
            else
            {
                // Colum applies only when ItemWidth is NaN and the available width is a number;
                // with infinite available width the share is infinite too.
                if (Colum > 0 && !double.IsNaN(availableSize.Width))
                {
                    size.Width = availableSize.Width / Colum;
                }
            }
            if (!double.IsNaN(ItemHeight))
            {
                size.Height = ItemHeight;
            }
            //stash the prevSize
            return prevSize = size;
        }

        /// <summary>
        /// Removes the children of removed, replaced or moved items so InternalChildren matches the
        /// generator's positions. Other actions change no children here, and the base method is not
        /// called.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    // Position.Index is a child position in generator terms, and ItemUICount is
                    // the number of realized containers involved, which is zero when none were
                    // realized.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
                case NotifyCollectionChangedAction.Move:
                    RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                    break;
            }
        }

        #region Child generatio logic. Tries to leverage existing internal children as best it can

        /// <summary>
        /// Realizes containers for one measure pass. It starts the generator at the first requested
        /// index, generates forward one item per call, and inserts each new container at its child
        /// slot. Afterwards it removes every child whose item index lies outside the first and last
        /// indexes requested.
        /// </summary>
        private class ChildGenerator : IDisposable
        {
            VirtualizingWrapPanel owner;
            IItemContainerGenerator generator;
            IDisposable generatorTracker;
            /// <summary>
            /// firstGeneratedIndex and lastGeneratedIndex bound the item range realized in this
            /// pass; currentGenerateIndex is the InternalChildren slot for the next container.
            /// </summary>
            int firstGeneratedIndex;
            int lastGeneratedIndex;
            int currentGenerateIndex;

            public ChildGenerator(VirtualizingWrapPanel owner)
            {
                this.owner = owner;
                var childcount = owner.InternalChildren.Count;
                this.generator = owner.ItemContainerGenerator;
            }

            ~ChildGenerator()
            {
                Dispose();
            }

            /// <summary>
            /// Disposing the tracker returned by StartAt ends the generation batch; if no batch was
            /// started it does nothing.
            /// </summary>
            public void Dispose()
            {
                if (this.generatorTracker != null)
                {
                    this.generatorTracker.Dispose();
                }
            }

            private void BeginGenerate(int index)
            {
                this.firstGeneratedIndex = index;
                GeneratorPosition startPosition = this.generator.GeneratorPositionFromIndex(index);
                // Offset 0 means the item is already realized at child Index, so insertion starts
                // there; otherwise the item follows child Index. For example, with no realized
                // children, index 5 gives position Index -1, Offset 6, so insertion starts at slot
                // 0.
                this.currentGenerateIndex = startPosition.Offset == 0 ? startPosition.Index : startPosition.Index + 1;
                // The final true lets the batch start on an item that already has a container;
                // GenerateNext then returns that container with childrenGenerated false.
                this.generatorTracker = this.generator.StartAt(startPosition, GeneratorDirection.Forward, true);
            }

            public UIElement GetOrCreateChild(int index)
            {
                if (this.generator == null)
                {
                    // Without a generator, the panel's own children are the items.
                    return this.owner.InternalChildren[index];
                }
                //start generating
                if (this.generatorTracker == null)
                {
                    BeginGenerate(index);
                }
                //generate next cell
                var childrenGenerated = false;
                // GenerateNext does not use index; it returns the item after the previous one.
                // Newly generated containers are added or inserted, while already realized ones
                // come back as they are and stay in place.
                var nextChild = this.generator.GenerateNext(out childrenGenerated) as UIElement;
                if (childrenGenerated)
                {
                    //try to add it at the right position
                    if (this.currentGenerateIndex >= this.owner.InternalChildren.Count)
                    {
                        this.owner.AddInternalChild(nextChild);
                    }
                    else
                    {
                        this.owner.InsertInternalChild(this.currentGenerateIndex, nextChild);
                    }
                    // Only newly generated containers are prepared here; a reused container is
                    // returned without this step.
                    this.generator.PrepareItemContainer(nextChild);
                }
                //track state
                this.lastGeneratedIndex = index;
                // The slot advances for reused children too, because they already occupy the next
                // position.
                this.currentGenerateIndex++;

                return nextChild;
            }
            
            /// <summary>
            /// Walks children from last to first, so removing one does not shift indexes still to
            /// be visited. If nothing was generated in the pass, both bounds stay 0, so only a
            /// child for item 0 is kept.
            /// </summary>
            public void CleanupChildren()
            {
                if (this.generator == null)
                {
                    return;
                }
                //clean up any remaining children
                for (var childIndex = this.owner.InternalChildren.Count - 1; childIndex >= 0; childIndex--)
                {
                    GeneratorPosition childGeneratorPosition = new GeneratorPosition(childIndex, 0);
                    // Converts the child slot back to an item index to test it against the
                    // realized range.
                    var itemIndex = this.generator.IndexFromGeneratorPosition(childGeneratorPosition);
                    if (itemIndex < firstGeneratedIndex || itemIndex > lastGeneratedIndex)
                    {
                        // Removed from the generator first, then from the panel, at the same child
                        // position.
                        this.generator.Remove(childGeneratorPosition, 1);
                        this.owner.RemoveInternalChildRange(childIndex, 1);
                    }
                }
            }
        }


        #endregion


        #region IScrollInfo Members

        /// <summary>
        /// Extent, viewport and offset come from the last measure or offset setter; they are 0
        /// before the first measure.
        /// </summary>
        public double ExtentHeight
        {
            get { return this.extent.Height; }
        }

        public double ExtentWidth
        {
            get { return this.extent.Width; }
        }

        public double ViewportHeight
        {
            get { return this.viewport.Height; }
        }

        public double ViewportWidth
        {
            get { return this.viewport.Width; }
        }

        public double HorizontalOffset
        {
            get { return this.offset.X; }
        }

        public double VerticalOffset
        {
            get { return this.offset.Y; }
        }

        public ScrollViewer ScrollOwner
        {
            get { return this._scrollOwner; }
            set { this._scrollOwner = value; }
        }


        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// Line steps move by SystemParameters.ScrollHeight or ScrollWidth, page steps by the
        /// viewport size, and wheel steps by one line times SystemParameters.WheelScrollLines; all
        /// go through the clamping setters.
        /// </summary>
        public void LineUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - SystemParameters.ScrollHeight);
        }

        public void LineDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + SystemParameters.ScrollHeight);
        }

        public void LineLeft()
        {
            this.SetHorizontalOffset(this.HorizontalOffset - SystemParameters.ScrollWidth);
        }

        public void LineRight()
        {
            this.SetHorizontalOffset(this.HorizontalOffset + SystemParameters.ScrollWidth);
        }

        public void PageUp()
        {
            SetVerticalOffset(this.VerticalOffset - this.viewport.Height);
        }

        public void PageDown()
        {
            SetVerticalOffset(this.VerticalOffset + this.viewport.Height);
        }

        public void PageLeft()
        {
            SetHorizontalOffset(this.HorizontalOffset - this.viewport.Width);
        }

        public void PageRight()
        {
            SetHorizontalOffset(this.HorizontalOffset + this.viewport.Width);
        }

        public void MouseWheelUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - SystemParameters.ScrollHeight*SystemParameters.WheelScrollLines);
        }

        public void MouseWheelDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + SystemParameters.ScrollHeight * SystemParameters.WheelScrollLines);
        }

        public void MouseWheelLeft()
        {
            this.SetHorizontalOffset(this.HorizontalOffset - SystemParameters.ScrollWidth * SystemParameters.WheelScrollLines);
        }

        public void MouseWheelRight()
        {
            this.SetHorizontalOffset(this.HorizontalOffset + SystemParameters.ScrollWidth * SystemParameters.WheelScrollLines);
        }
        /// <summary>
        /// Maps the visual to its item index, scrolls until its cached rectangle lies in the
        /// viewport, and returns that rectangle with its size clipped to the viewport but its
        /// unscrolled position. An unknown visual, or an item without a cached rectangle, gives
        /// Rect.Empty and no scrolling.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            int index = InternalChildren.IndexOf(visual as UIElement);
            var generator = ItemContainerGenerator;
            if( generator != null )
            {
                var position = new GeneratorPosition(index, 0);
                // IndexOf gives -1 for a visual that is not a child, which ends up rejected by the
                // test below.
                index = generator.IndexFromGeneratorPosition(position);
            }

            if (index < 0)
                return Rect.Empty;

            if (!containerLayouts.ContainsKey(index))
                return Rect.Empty;

            var newRect = containerLayouts[index];
            // The right edge is handled before the left edge, so for an item wider than the
            // viewport the left edge ends up in view; likewise the top wins over the bottom.
            if (HorizontalOffset + ViewportWidth < newRect.X + newRect.Width)
            {
                //bring right into view
                SetHorizontalOffset(newRect.X + newRect.Width - ViewportWidth);
            }
            if (newRect.X < HorizontalOffset)
            {
                //bring left into view
                SetHorizontalOffset(newRect.X);
            }
            if (VerticalOffset + ViewportHeight < newRect.Y + newRect.Height)
            {
                //bring bottom in to view
                SetVerticalOffset(newRect.Y + newRect.Height - ViewportHeight);
            }
            if (newRect.Y < VerticalOffset)
            {
                //bring top into view
                SetVerticalOffset(newRect.Y);
            }

            //clip the height and width
            newRect.Width = Math.Min ( ViewportWidth, newRect.Width);
            newRect.Height =  Math.Min ( ViewportHeight, newRect.Height);
            

            return newRect;
        }

        /// <summary>
        /// Clamps to 0 when negative or when everything fits, and to ExtentWidth minus
        /// ViewportWidth past the end; for example, extent 1000, viewport 400 and a request of 700
        /// give 600. It then notifies the owner and remeasures, so realization follows the new
        /// window.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            if (offset < 0 || ViewportWidth >= ExtentWidth)
            {
                offset = 0;
            }
            else
            {
              if (offset + this.ViewportWidth >= ExtentWidth)
              {
                  offset = ExtentWidth - this.ViewportWidth;
              }  
            }
            this.offset.X = offset;

            if (this.ScrollOwner != null)
                ScrollOwner.InvalidateScrollInfo();

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Same clamping on the vertical axis against ExtentHeight and ViewportHeight; for example,
        /// -20 becomes 0.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            if (offset < 0 || ViewportHeight >= ExtentHeight)
            {
                offset = 0;
            }
            else
            {
                if (offset + this.ViewportHeight >= ExtentHeight)
                {
                    offset = ExtentHeight - this.ViewportHeight;
                }
            }
            this.offset.Y = offset;

            if (this.ScrollOwner != null)
                ScrollOwner.InvalidateScrollInfo();
            
            this.InvalidateMeasure();
        }

        #endregion
    }
}
