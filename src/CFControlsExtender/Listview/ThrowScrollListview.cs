namespace CFControlsExtender.Listview
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    using CFControlsExtender.Base;
    using CFControlsExtender.ItemsBuilder;

    using valleza.Plugins;

    /// <summary>
    /// A throw-scrolling list whose rows come from a data source (DataBinding) and are drawn with an
    /// item template (TemplateFile) through a TemplateRenderer. A click highlights the row, makes it
    /// the binding's current row and raises SelectedIndexChanged.
    /// </summary>
    public class ThrowScrollListview : ThrowScrollPanel
    {
        /// <summary>The data set behind xmlBindingSource, read from the skin's data XML.</summary>
        public DataSet xmlDataSet;

        /// <summary>The binding over xmlDataSet that becomes DataBinding.</summary>
        public BindingSource xmlBindingSource;

        /// <summary>The skin action of the list ("letterpicker:list:column:column" links a letter picker).</summary>
        public string action;

        /// <summary>Index of the letter picker list linked to this list; -1 when none.</summary>
        public int letterpickerindex = -1;

        /// <summary>Column of this list compared with the letter picker; -1 when none.</summary>
        public int mainlistcompareindex = -1;

        /// <summary>Column of the letter picker compared with this list; -1 when none.</summary>
        public int letterpickercompareindex = -1;

        private readonly BindingList<int> highlightedItems = new BindingList<int>();

        private readonly BindingList<int> selectedItems = new BindingList<int>();

        private BindingSource dataBinding;

        private XmlDocument templateFile;

        private TemplateContainer templateContainer;

        private TemplateRenderer renderer;

        private IDictionary<string, Image> imageCache;

        private IDictionary<string, string> textCache;

        private string defaultImagesPath;

        private bool clicking;

        public event EventHandler<ItemArgs> SelectedIndexChanged;

        public ThrowScrollListview()
        {
            ScaleRatio = new PointF(1, 1);
            highlightedItems.ListChanged += OnMarkedItemsChanged;
            selectedItems.ListChanged += OnMarkedItemsChanged;
        }

        /// <summary>
        /// Scales template sizes, positions and fonts; set it before TemplateFile.
        /// </summary>
        public PointF ScaleRatio { get; set; }

        /// <summary>
        /// The data source of the rows. Setting it (with a TemplateFile) renders the list.
        /// </summary>
        public BindingSource DataBinding
        {
            get { return dataBinding; }
            set
            {
                if (dataBinding != null)
                    dataBinding.PositionChanged -= OnDataBindingPositionChanged;
                dataBinding = value;
                if (dataBinding != null)
                    dataBinding.PositionChanged += OnDataBindingPositionChanged;
                CreateRenderer();
            }
        }

        /// <summary>
        /// The item template (the FONTS, STYLES and TEMPLATES of the skin's LAYOUT); the template
        /// named "default", or the one without an id, is used.
        /// </summary>
        public XmlDocument TemplateFile
        {
            get { return templateFile; }
            set
            {
                templateFile = value;
                templateContainer = null;
                if (templateFile != null)
                {
                    TemplateContainer container = new TemplateContainer();
                    container.ScaleRatio = ScaleRatio;
                    // The plugin form holding the list gives the host's fonts; without one the fonts are built directly.
                    container.Read(templateFile, "default", FindForm() as CFPlugin);
                    templateContainer = container;
                }
                CreateRenderer();
            }
        }

        public IDictionary<string, Image> ImageCache
        {
            get { return imageCache; }
            set
            {
                imageCache = value;
                if (renderer != null)
                    renderer.ImageCache = value;
            }
        }

        public IDictionary<string, string> TextCache
        {
            get { return textCache; }
            set
            {
                textCache = value;
                if (renderer != null)
                    renderer.TextCache = value;
            }
        }

        public string DefaultImagesPath
        {
            get { return defaultImagesPath; }
            set
            {
                defaultImagesPath = value;
                if (renderer != null)
                    renderer.DefaultImagesPath = value;
            }
        }

        /// <summary>The rows drawn with the Highlighted group: the clicked (current) row.</summary>
        public BindingList<int> HighlightedItems
        {
            get { return highlightedItems; }
        }

        public bool AllowIndexer { get; set; }

        public bool AllowJumpScroll { get; set; }

        public bool AllowMultiselect { get; set; }

        public void ClearHighlights()
        {
            highlightedItems.Clear();
        }

        /// <summary>
        /// Stops the scrolling started through the list's indexer.
        /// </summary>
        public void stopIndexer()
        {
            StopScrolling();
        }

        /// <summary>
        /// Takes the part of the plugin's background under this list as the list's background.
        /// The plugin is the CFPlugin form holding the list.
        /// </summary>
        public void UpdateBackground(Control plugin)
        {
            if (plugin == null || plugin.BackgroundImage == null)
                return;

            Rectangle bounds = Rectangle.Intersect(Bounds, new Rectangle(Point.Empty, plugin.BackgroundImage.Size));
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;

            Bitmap background = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(background))
            {
                CFTools.ImageDisplay(g, plugin.BackgroundImage, bounds.X - Left, bounds.Y - Top, bounds.Width, bounds.Height, bounds.X, bounds.Y);
            }
            BackgroundImage = background;
        }

        /// <summary>
        /// Renders the rows again and repaints.
        /// </summary>
        public override void Refresh()
        {
            if (renderer != null && ContentImage != null)
                renderer.Refresh();
            base.Refresh();
        }

        protected override void OnPanelClick(ThrowScrollPanelMouseEventArgs e)
        {
            base.OnPanelClick(e);

            Rectangle itemBounds;
            int index = GetItemAt(e.RelativeLocation, out itemBounds);
            if (index < 0)
                return;

            SelectItem(index, GetLinkedItemArgs(index, itemBounds, e.RelativeLocation));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && renderer != null)
            {
                renderer.Dispose();
                renderer = null;
            }
            base.Dispose(disposing);
        }

        private void SelectItem(int index, LinkedItemArgs linkedItem)
        {
            clicking = true;
            try
            {
                highlightedItems.Clear();
                highlightedItems.Add(index);
                dataBinding.Position = index;
            }
            finally
            {
                clicking = false;
            }

            ItemArgs args = linkedItem ?? new ItemArgs();
            args.Index = index;
            args.Item = dataBinding.List[index];
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, args);
        }

        private void CreateRenderer()
        {
            if (renderer != null)
            {
                renderer.Dispose();
                renderer = null;
            }
            ContentImage = null;

            if (templateContainer == null || dataBinding == null || !templateContainer.HasDefault)
            {
                Invalidate();
                return;
            }

            if (templateContainer.ItemGroupTemplate.Orientation.HasValue)
                Orientation = templateContainer.ItemGroupTemplate.Orientation.Value;
            Position = Point.Empty;

            renderer = new TemplateRenderer(this, dataBinding, templateContainer);
            renderer.ImageCache = imageCache;
            renderer.TextCache = textCache;
            renderer.DefaultImagesPath = defaultImagesPath;
            renderer.SelectedItems = selectedItems;
            renderer.HighlightedItems = highlightedItems;
            renderer.CheckItemVisible += OnCheckItemVisible;
            // Rendered once the caches and marks are handed over.
            renderer.RenderContentImage();
            Invalidate();
        }

        private int GetItemAt(Point location, out Rectangle itemBounds)
        {
            itemBounds = Rectangle.Empty;
            if (renderer == null || dataBinding == null || renderer.ItemsPerRow <= 0)
                return -1;

            ItemGroup group = templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Default];
            bool vertical = Orientation == Orientation.Vertical;
            int along = vertical ? location.Y : location.X;
            int across = vertical ? location.X : location.Y;
            int headerSize = 0;
            if (renderer.AllowHeader && templateContainer.HasHeader)
            {
                Size header = templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Header].Size;
                headerSize = vertical ? header.Height : header.Width;
            }

            int rowSize = vertical ? group.Size.Height : group.Size.Width;
            int cellSize = vertical ? group.Size.Width : group.Size.Height;
            if (along < headerSize || across < 0 || rowSize <= 0 || cellSize <= 0)
                return -1;

            int row = (along - headerSize) / rowSize;
            int cell = renderer.ItemsPerRow == 1 ? 0 : across / cellSize;
            if (cell >= renderer.ItemsPerRow)
                return -1;

            int index = row * renderer.ItemsPerRow + cell;
            if (index >= dataBinding.Count)
                return -1;

            int rowStart = headerSize + row * rowSize;
            int cellStart = cell * cellSize;
            itemBounds = vertical
                ? new Rectangle(cellStart, rowStart, group.Size.Width, group.Size.Height)
                : new Rectangle(rowStart, cellStart, group.Size.Width, group.Size.Height);
            return index;
        }

        private LinkedItemArgs GetLinkedItemArgs(int index, Rectangle itemBounds, Point location)
        {
            // A click on an item with a linkId reports that item.
            ItemGroup group = templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Default];
            if (!group.HasLinkedItems || group.Items == null)
                return null;

            Point inItem = new Point(location.X - itemBounds.X, location.Y - itemBounds.Y);
            foreach (ItemBase item in group.Items.Values)
            {
                if (item.LinkId != null && item.Enabled && item.Bounds.Contains(inItem))
                {
                    LinkedItemArgs args = new LinkedItemArgs();
                    args.LinkId = item.LinkId;
                    args.Location = new Point(itemBounds.X + item.Bounds.X - Position.X, itemBounds.Y + item.Bounds.Y - Position.Y);
                    args.Size = item.Bounds.Size;
                    return args;
                }
            }
            return null;
        }

        private void ScrollIntoView(int index)
        {
            ItemGroup group = templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Default];
            bool vertical = Orientation == Orientation.Vertical;
            int rowSize = vertical ? group.Size.Height : group.Size.Width;
            int view = vertical ? ClientSize.Height : ClientSize.Width;
            int start = (index / Math.Max(1, renderer.ItemsPerRow)) * rowSize;
            if (renderer.AllowHeader && templateContainer.HasHeader)
            {
                Size header = templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Header].Size;
                start += vertical ? header.Height : header.Width;
            }

            int offset = vertical ? Position.Y : Position.X;
            if (start < offset)
                ScrollBy(start - offset);
            else if (start + rowSize > offset + view)
                ScrollBy(start + rowSize - offset - view);
        }

        private void OnDataBindingPositionChanged(object sender, EventArgs e)
        {
            // A position set from outside (a letter picker) highlights that row and shows it.
            if (clicking || renderer == null || dataBinding.Position < 0)
                return;
            highlightedItems.Clear();
            highlightedItems.Add(dataBinding.Position);
            ScrollIntoView(dataBinding.Position);
        }

        private void OnMarkedItemsChanged(object sender, ListChangedEventArgs e)
        {
            if (renderer == null || ContentImage == null)
                return;
            for (int chunk = 0; chunk < renderer.ChunkCount; chunk++)
                ContentImage.InvalidateChunk(chunk);
            Invalidate();
        }

        private void OnCheckItemVisible(object sender, ItemVisibleArgs e)
        {
            e.ItemChunk = renderer.ItemsPerChunk > 0 ? e.Index / renderer.ItemsPerChunk : 0;
            e.CurrentChunk = ContentImage != null ? ContentImage.CurrentChunk : 0;
            e.IsVisible = e.ItemChunk == e.CurrentChunk;
        }
    }
}
