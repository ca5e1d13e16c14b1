// STAND-IN: this file is not the real library. It stands in for a commercial WPF carousel panel
// library (namespace Infragistics.Windows.Controls) that no package registry serves. It holds only
// the members that Carousel.xaml.cs and AlwaysOpenCarouselPanel.cs call, written plainly: the
// panel lays its visible items out along ViewSettings.ItemPath (or a horizontal line through its
// middle), scrolls one item per LineLeft/LineRight without animation and wraps around, and reports
// the end of each scroll through OnAnimatedScrollComplete.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Windows.Controls
{
    /// <summary>
    /// Stand-in: the container that the panel wraps around each element added to ChildElements.
    /// </summary>
    public class CarouselPanelItem : ContentControl
    {
    }

    /// <summary>
    /// Stand-in: the path and item size that the panel lays its items out with.
    /// </summary>
    public class CarouselViewSettings
    {
        private readonly XamCarouselPanel owner;
        private Shape itemPath;
        private Size itemSize = new Size(170, 150);
        private int itemsPerPage = 5;

        internal CarouselViewSettings(XamCarouselPanel owner)
        {
            this.owner = owner;
        }

        public Shape ItemPath
        {
            get { return itemPath; }
            set { itemPath = value; owner.InvalidateMeasure(); }
        }

        public Size ItemSize
        {
            get { return itemSize; }
            set { itemSize = value; owner.InvalidateMeasure(); }
        }

        public int ItemsPerPage
        {
            get { return itemsPerPage; }
            set { itemsPerPage = value; owner.InvalidateMeasure(); }
        }
    }

    /// <summary>
    /// Stand-in: the panel's item list. Add wraps an element in a CarouselPanelItem and returns
    /// its index; the indexer returns the CarouselPanelItem.
    /// </summary>
    public class CarouselChildElements : CollectionBase
    {
        private readonly XamCarouselPanel owner;

        internal CarouselChildElements(XamCarouselPanel owner)
        {
            this.owner = owner;
        }

        public int Add(object element)
        {
            CarouselPanelItem item = element as CarouselPanelItem;
            if (item == null)
            {
                item = new CarouselPanelItem();
                item.Content = element;
            }
            return List.Add(item);
        }

        public object this[int index]
        {
            get { return List[index]; }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            owner.Children.Insert(index, (UIElement)value);
            owner.ItemsChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            owner.Children.Remove((UIElement)value);
            // The element goes back to being free, so it can be added to the panel again.
            ((CarouselPanelItem)value).Content = null;
            owner.ItemsChanged();
        }

        protected override void OnClear()
        {
            foreach (CarouselPanelItem item in InnerList)
                item.Content = null;
        }

        protected override void OnClearComplete()
        {
            owner.Children.Clear();
            owner.ItemsChanged();
        }
    }

    /// <summary>
    /// Stand-in for the commercial carousel panel (see the top of this file).
    /// </summary>
    public class XamCarouselPanel : Panel
    {
        private readonly CarouselChildElements childElements;
        private readonly CarouselViewSettings viewSettings;
        private int firstVisibleItemIndex;
        private double verticalOffset;

        public XamCarouselPanel()
        {
            childElements = new CarouselChildElements(this);
            viewSettings = new CarouselViewSettings(this);
        }

        public CarouselChildElements ChildElements
        {
            get { return childElements; }
        }

        public CarouselViewSettings ViewSettings
        {
            get { return viewSettings; }
        }

        public int TotalItemCount
        {
            get { return childElements.Count; }
        }

        public int FirstVisibleItemIndex
        {
            get { return firstVisibleItemIndex; }
        }

        public int ItemsPerPageResolved
        {
            get { return Math.Min(viewSettings.ItemsPerPage, TotalItemCount); }
        }

        /// <summary>
        /// The horizontal scroll position, in items: the index of the first visible item.
        /// </summary>
        public double HorizontalOffset
        {
            get { return firstVisibleItemIndex; }
        }

        public double VerticalOffset
        {
            get { return verticalOffset; }
        }

        public void SetHorizontalOffset(double offset)
        {
            ScrollTo((int)offset);
        }

        public void SetVerticalOffset(double offset)
        {
            verticalOffset = offset;
        }

        public void LineLeft()
        {
            ScrollTo(firstVisibleItemIndex - 1);
        }

        public void LineRight()
        {
            ScrollTo(firstVisibleItemIndex + 1);
        }

        /// <summary>
        /// Called when a scroll has ended, with the new first visible item.
        /// </summary>
        protected virtual void OnAnimatedScrollComplete(int firstVisibleItem)
        {
        }

        internal void ItemsChanged()
        {
            if (firstVisibleItemIndex >= TotalItemCount)
                firstVisibleItemIndex = 0;
            InvalidateMeasure();
        }

        private void ScrollTo(int index)
        {
            int count = TotalItemCount;
            if (count == 0)
                return;
            index = ((index % count) + count) % count;
            if (index == firstVisibleItemIndex)
                return;
            firstVisibleItemIndex = index;
            InvalidateArrange();
            OnAnimatedScrollComplete(firstVisibleItemIndex);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Measure(viewSettings.ItemSize);
            double width = double.IsInfinity(availableSize.Width) ? viewSettings.ItemSize.Width * ItemsPerPageResolved : availableSize.Width;
            double height = double.IsInfinity(availableSize.Height) ? viewSettings.ItemSize.Height : availableSize.Height;
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int count = TotalItemCount;
            int visible = ItemsPerPageResolved;
            Size itemSize = viewSettings.ItemSize;
            PathGeometry path = null;
            Path pathShape = viewSettings.ItemPath as Path;
            if (pathShape != null && pathShape.Data != null)
                path = pathShape.Data.GetFlattenedPathGeometry();

            for (int i = 0; i < count; i++)
            {
                UIElement child = (UIElement)childElements[i];
                // Position of item i on the page: 0 for the first visible item.
                int slot = ((i - firstVisibleItemIndex) % count + count) % count;
                if (slot >= visible)
                {
                    child.Arrange(new Rect(0, 0, 0, 0));
                    continue;
                }
                double fraction = (slot + 0.5) / visible;
                Point centre;
                if (path != null)
                {
                    Point tangent;
                    path.GetPointAtFractionLength(fraction, out centre, out tangent);
                }
                else
                {
                    centre = new Point(finalSize.Width * fraction, finalSize.Height / 2);
                }
                child.Arrange(new Rect(centre.X - itemSize.Width / 2, centre.Y - itemSize.Height / 2, itemSize.Width, itemSize.Height));
            }
            return finalSize;
        }
    }
}
