/*
 * Turns the rows of a BindingSource into images for a scrolling panel, cut into chunks that each
 * hold twice the template's extent of items. GetVirtualSizeToRender, through
 * CalculateOrganization, must run before Render, because it sets items per row, items per chunk,
 * the chunk count and the per-chunk extents that Render and the chunk size callback read. Render
 * walks one chunk's items, picks an item group for each, sets the shared itemIndex cursor and has
 * ItemRenderer draw the group. ItemRenderer calls back into OnReadDataSource for every field,
 * which reads the row at itemIndex to supply text or an image. List changes are gathered per chunk
 * and flushed by a 100 ms timer, while a list reset rebuilds the whole content image.
 */
namespace CFControlsExtender.ItemsBuilder
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Data;
   using System.Drawing;
   using System.IO;
   using System.Windows.Forms;

   using CFControlsExtender.Base;
   using CFControlsExtender.Imaging;
   using CFControlsExtender.Interfaces;

   using valleza.Plugins;

   /// <summary>
   /// Renders the items of a data source as chunked images using an item group template.
   /// </summary>
   public class TemplateRenderer : IDisposable
   {
       /// <summary>Attribute to identify an indexfield.</summary>
       private readonly string IndexFieldAttribute = "[[INDEXFIELD##";

       /// <summary>Attribute to identify an urlfield - value will be used for an imagefilename.</summary>
       private readonly string URLFieldAttribute = "[[URLFIELD##";

       /// <summary>Attribute to identify a textfield - value will be used as receipt to load the textstring with textstring.xml.</summary>
       private readonly string TextFieldAttribute = "[[TEXTFIELD##";

       /// <summary>Delimiter of a database field name in a text string.</summary>
       private readonly string FieldStringDelimiter = "{";

       /// <summary>Attribute to identify the current itemnumber (starting at 1).</summary>
       private readonly string ItemNumberAttribute = "!ITEMNUMBER!";

       /// <summary>
       /// Panel whose ContentImage receives the rendered chunks; its Orientation decides whether
       /// rows stack downwards (Vertical) or sideways (Horizontal) in every layout calculation
       /// here.
       /// </summary>
       public ThrowScrollPanel targetControl;

       private BindingSource bindingSource;

       private ITemplateContainer templateContainer;

       /// <summary>
       /// Restarted on every non-reset list change, so a burst of changes leads to a single
       /// OnChunkChanged once the list has been quiet for one interval.
       /// </summary>
       private readonly Timer chunkChangeTimer;

       /// <summary>
       /// Cursor shared between Render and OnReadDataSource: Render sets it to the absolute index
       /// of the item being drawn, and every field lookup triggered by that drawing reads the row
       /// at this index.
       /// </summary>
       private int itemIndex;

       private ItemRenderer itemRenderer;

       /// <summary>
       /// Extent in pixels of each chunk along the scroll direction, filled by
       /// GetVirtualSizeToRender and served through OnContentImageFetchChunkSize; it stays null
       /// until the first size calculation.
       /// </summary>
       private int[] chunkSizes;

       /// <summary>
       /// Indices of chunks waiting to be invalidated, kept free of duplicates by
       /// OnDataSourceListChanged and emptied by OnChunkChanged or a list reset.
       /// </summary>
       private readonly IList<int> changedChunks;

       /// <summary>
       /// Created on first use by the album art branch of OnReadDataSource, keyed by the
       /// upper-cased file path of the field value.
       /// </summary>
       private IDictionary<string, Image> albumArtCache;

       /// <summary>
       /// Images supplied from outside through ImageCache; OnReadDataSource looks values and keys
       /// up here before falling back to files, and marks any hit with IsCached.
       /// </summary>
       private IDictionary<string, Image> templateDrivenImageCache;

       /// <summary>
       /// Text keys mapped to display strings, used by URLFIELD text requests; a missing key shows
       /// as the key wrapped in question marks.
       /// </summary>
       private IDictionary<string, string> textCache;

       /// <summary>
       /// Absolute item indices, compared with itemIndex in Render to pick the selected or
       /// selected-highlighted group; a list reset empties this list and the highlighted list.
       /// </summary>
       private BindingList<int> selectedItems;

       private BindingList<int> highlightedItems;

       private string defaultImagesPath;

       private int itemsPerChunk;

       private int itemsPerRow;

       private int chunkCount;

       private int currentChunk;

       /// <summary>
       /// Receives the remainder of an INDEXFIELD data source; nothing else in this class reads it.
       /// </summary>
       private string indexField;

       /// <summary>
       /// Returned as the value of every INDEXFIELD data source.
       /// </summary>
       private string selectedIndexChar;

       /// <summary>
       /// Header and footer groups are drawn and counted in sizes only when the template defines
       /// them and these flags are set.
       /// </summary>
       private bool allowHeader;

       private bool allowFooter;

       /// <summary>
       /// Raised for TEXTFIELD data sources with the same argument object, so a subscriber fills
       /// e.Value directly.
       /// </summary>
       public EventHandler<ReadDataSourceArgs> ReadDataSource;

       /// <summary>
       /// Invoked on each non-reset list change with the changed index; the subscriber fills in
       /// IsVisible, ItemChunk and CurrentChunk, which decide whether that chunk is queued for
       /// invalidation.
       /// </summary>
       public EventHandler<ItemVisibleArgs> CheckItemVisible;

       /// <summary>
       /// Initializes a new instance of the <see cref="TemplateRenderer"/> class, which renders the rows of
       /// <paramref name="bindingSource"/> with <paramref name="templateContainer"/> into the content image
       /// of <paramref name="targetControl"/>.
       /// </summary>
       /// <param name="targetControl">The control showing the rendered chunks.</param>
       /// <param name="bindingSource">The data source of the rows.</param>
       /// <param name="templateContainer">The item group template, already read.</param>
       public TemplateRenderer(ThrowScrollPanel targetControl, BindingSource bindingSource, ITemplateContainer templateContainer)
       {
           this.targetControl = targetControl;
           this.bindingSource = bindingSource;
           this.templateContainer = templateContainer;

           this.changedChunks = new List<int>();
           this.selectedItems = new BindingList<int>();
           this.highlightedItems = new BindingList<int>();

           // A Windows Forms timer raises Tick on the UI thread, so OnChunkChanged can touch the
           // panel directly.
           this.chunkChangeTimer = new Timer();
           this.chunkChangeTimer.Interval = 100;
           this.chunkChangeTimer.Tick += this.OnChunkChanged;

           // Assigned through the property rather than the field so the setter hooks
           // ReadDataSource; without that hook no field of any item could be resolved.
           this.ItemRenderer = new ItemRenderer();

           // These subscriptions are the ones Dispose removes again.
           this.bindingSource.ListChanged += this.OnDataSourceListChanged;
           this.bindingSource.DataError += OnDataError;
           this.bindingSource.BindingComplete += this.OnBindingComplete;
       }

       /// <summary>
       /// Gets or sets the target control.
       /// </summary>
       private ThrowScrollPanel TargetControl
       {
           get
           {
               return this.targetControl;
           }

           set
           {
               this.targetControl = value;
           }
       }

       /// <summary>
       /// Gets or sets the binding source.
       /// </summary>
       private BindingSource BindingSource
       {
           get
           {
               return this.bindingSource;
           }

           set
           {
               this.bindingSource = value;
           }
       }

       /// <summary>
       /// Gets or sets the template container.
       /// </summary>
       private ITemplateContainer TemplateContainer
       {
           get
           {
               return this.templateContainer;
           }

           set
           {
               this.templateContainer = value;
           }
       }

       /// <summary>
       /// Gets or sets the image cache.
       /// </summary>
       public IDictionary<string, Image> ImageCache
       {
           get
           {
               return this.templateDrivenImageCache;
           }

           set
           {
               this.templateDrivenImageCache = value;
           }
       }

       /// <summary>
       /// Gets or sets the text cache.
       /// </summary>
       public IDictionary<string, string> TextCache
       {
           get
           {
               return this.textCache;
           }

           set
           {
               this.textCache = value;
           }
       }

       /// <summary>
       /// Gets or sets the selected items.
       /// </summary>
       public BindingList<int> SelectedItems
       {
           get
           {
               return this.selectedItems;
           }

           set
           {
               // Replacing the list takes effect on the next Render; chunks already drawn keep the
               // old selection until they are rendered again.
               this.selectedItems = value;
           }
       }

       /// <summary>
       /// Gets or sets the highlighted items.
       /// </summary>
       public BindingList<int> HighlightedItems
       {
           get
           {
               return this.highlightedItems;
           }

           set
           {
               this.highlightedItems = value;
           }
       }

       /// <summary>
       /// Gets or sets the default images path.
       /// </summary>
       public string DefaultImagesPath
       {
           get
           {
               return this.defaultImagesPath;
           }

           set
           {
               this.defaultImagesPath = value;
           }
       }

       /// <summary>
       /// Gets or sets the item renderer.
       /// </summary>
       public ItemRenderer ItemRenderer
       {
           get
           {
               return this.itemRenderer;
           }

           // Every renderer assigned here gets OnReadDataSource as its data callback, which is how
           // field values reach the item drawing.
           set
           {
               this.itemRenderer = value;

               this.itemRenderer.ReadDataSource += this.OnReadDataSource;
           }
       }

       /// <summary>
       /// Gets the number of items per chunk.
       /// </summary>
       public int ItemsPerChunk
       {
           get
           {
               return this.itemsPerChunk;
           }

           // Only CalculateOrganization assigns ItemsPerChunk, ItemsPerRow and ChunkCount, so
           // their values are those of the latest size calculation.
           private set
           {
               this.itemsPerChunk = value;
           }
       }

       /// <summary>
       /// Gets the number of items per row.
       /// </summary>
       public int ItemsPerRow
       {
           get
           {
               return this.itemsPerRow;
           }

           private set
           {
               this.itemsPerRow = value;
           }
       }

       /// <summary>
       /// Gets the number of chunks.
       /// </summary>
       public int ChunkCount
       {
           get
           {
               return this.chunkCount;
           }

           private set
           {
               this.chunkCount = value;
           }
       }

       /// <summary>
       /// Gets the current chunk.
       /// </summary>
       public int CurrentChunk
       {
           get
           {
               return this.currentChunk;
           }

           private set
           {
               this.currentChunk = value;
           }
       }

       /// <summary>
       /// Gets or sets the index field.
       /// </summary>
       public string IndexField
       {
           get
           {
               return this.indexField;
           }

           set
           {
               this.indexField = value;
           }
       }

       /// <summary>
       /// Gets or sets the selected index character.
       /// </summary>
       public string SelectedIndexChar
       {
           get
           {
               return this.selectedIndexChar;
           }

           set
           {
               this.selectedIndexChar = value;
           }
       }

       /// <summary>
       /// Gets or sets a value indicating whether a header is rendered.
       /// </summary>
       public bool AllowHeader
       {
           get
           {
               return this.allowHeader;
           }

           set
           {
               this.allowHeader = value;
           }
       }

       /// <summary>
       /// Gets or sets a value indicating whether a footer is rendered.
       /// </summary>
       public bool AllowFooter
       {
           get
           {
               return this.allowFooter;
           }

           set
           {
               this.allowFooter = value;
           }
       }

       /// <summary>
       /// Releases all resources used by this <see cref="TemplateRenderer"/>.
       /// </summary>
       public void Dispose()
       {
           // Stops any pending chunk flush before the handlers below are detached.
           this.chunkChangeTimer.Dispose();

           if (this.bindingSource != null)
           {
               this.bindingSource.ListChanged -= this.OnDataSourceListChanged;

               this.bindingSource.DataError -= OnDataError;

               this.bindingSource.BindingComplete -= this.OnBindingComplete;
           }

           // The fetch handlers are attached to whichever VirtualImage RenderContentImage last
           // created, so they are detached from the panel's current one.
           if (this.targetControl != null && this.targetControl.ContentImage != null)
           {
               this.targetControl.ContentImage.FetchChunk -= this.OnContentImageFetchChunk;

               this.targetControl.ContentImage.FetchChunkSize -= this.OnContentImageFetchChunkSize;
           }
       }

       /// <summary>
       /// Renders the current chunk again.
       /// </summary>
       public void Refresh()
       {
           Logger.CurrentLogger.Log("[TemplateRenderer] Refresh()");

           // Runs first because it recalculates the layout and chunk sizes that Render relies on;
           // in the other order Render would use the previous item counts.
           var totalSize = this.GetVirtualSizeToRender();

           this.targetControl.ContentImage.Image = this.Render(this.CurrentChunk);

           this.targetControl.ContentImage.VirtualSize = totalSize;
       }

       /// <summary>
       /// Renders the specified chunk.
       /// </summary>
       /// <param name="chunk">The chunk to render.</param>
       /// <returns>The rendered image.</returns>
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
       public Image Render(int chunk)
       {
           // No template, binding source or Default group means there is nothing to draw, and
           // callers receive null instead of an image.
           if (this.templateContainer == null || this.bindingSource == null)
           {
               return null;
           }

           if (!this.templateContainer.HasDefault)
           {
               return null;
           }

           // Get layout and occupied size
           var grpDefault = this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Default];
           // The template size is the cross-axis extent of every chunk: its width for vertical
           // scrolling, its height for horizontal.
           var templateSize = this.templateContainer.ItemGroupTemplate.Size;

           var grpAlternate
            = this.templateContainer.HasAlternate ?
              this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Alternate] : null;

           var grpSelected
            = this.templateContainer.HasSelected ?
              this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Selected] : null;

           var grpHighlighted
            = this.templateContainer.HasHighlighted ?
              this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Highlighted] : null;

           var grpSelectedHighlighted
            = this.templateContainer.HasSelectedHighlighted ?
              this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.SelectedHighlighted] : null;

           var grpHeader
            = this.templateContainer.HasHeader ?
              this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Header] : null;

           var grpFooter
            = this.templateContainer.HasFooter ?
              this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Footer] : null;

           var endOfData = false;

           var itemSize = 0;

           var chunkLength = this.ItemsPerChunk;

           // The last chunk is clamped to the items left; with 25 rows and 10 items per chunk,
           // chunk 2 starts at item 20 and holds 5 items.
           var firstItem = chunk * this.ItemsPerChunk;

           if (firstItem + chunkLength > this.bindingSource.Count)
           {
               chunkLength = this.bindingSource.Count - firstItem;
           }

           var isVertical = this.targetControl.Orientation == Orientation.Vertical;

           Image chunkImage;
           try
           {
               // Partial rows count as whole rows: 5 items at 3 per row give 2 rows, so the chunk
               // is 2 item heights tall before a header or footer is added.
               var rowsInChunk = Math.Ceiling((double)chunkLength / this.ItemsPerRow);

               if (isVertical)
               {
                   itemSize = grpDefault.Size.Height;

                   var chunkHeight = (int)rowsInChunk * itemSize;

                   // The header belongs only to the first chunk and the footer only to the last,
                   // so only those chunks grow by the group's extent.
                   if (chunk == 0 || this.ChunkCount == 1)
                   {
                       if (grpHeader != null && this.AllowHeader)
                       {
                           chunkHeight += grpHeader.Size.Height;
                       }
                   }

                   if (chunk == this.ChunkCount - 1 || this.ChunkCount == 1)
                   {
                       if (grpFooter != null && this.AllowFooter)
                       {
                           chunkHeight += grpFooter.Size.Height;
                       }
                   }

                   // An empty chunk with no header or footer would give a zero-sized Bitmap, which
                   // GDI+ refuses, so it falls back to one item's extent.
                   if (chunkHeight <= 0)
                   {
                       chunkHeight = itemSize;
                   }

                   chunkImage = new Bitmap(templateSize.Width, chunkHeight);
               }
               else
               {
                   itemSize = grpDefault.Size.Width;

                   var chunkWidth = (int)rowsInChunk * itemSize;

                   if (chunk == 0 || this.ChunkCount == 1)
                   {
                       if (grpHeader != null && this.AllowHeader)
                       {
                           chunkWidth += grpHeader.Size.Width;
                       }
                   }

                   if (chunk == this.ChunkCount - 1 || this.ChunkCount == 1)
                   {
                       if (grpFooter != null && this.AllowFooter)
                       {
                           chunkWidth += grpFooter.Size.Width;
                       }
                   }

                   if (chunkWidth <= 0)
                   {
                       chunkWidth = itemSize;
                   }

                   chunkImage = new Bitmap(chunkWidth, templateSize.Height);
               }
           }
           catch (Exception ex)
           {
               // A failed bitmap allocation is logged and reported as null, which the callers pass
               // on as a missing chunk image.
               Logger.CurrentLogger.Error("Can't create chunk image:\n", ex.ToString());
               return null;
           }

           var chunkGraphics = Graphics.FromImage(chunkImage);
           try
           {
               var x = 0;
               var y = 0;

               var i = 0;

               // Unlike the size calculation, the header is drawn only when chunk is 0; it shifts
               // the drawing origin by its own extent so items start below or beside it.
               if (grpHeader != null && chunk == 0 && this.AllowHeader)
               {
                   var headerImage = this.ItemRenderer.Render(grpHeader, this.templateContainer.StyleCache, this.templateContainer.FontCache);

                   if (headerImage != null)
                   {
                       chunkGraphics.DrawImage(headerImage, x, y);
                       headerImage.Dispose();

                       if (isVertical)
                       {
                           y += grpHeader.Size.Height;
                       }
                       else
                       {
                           x += grpHeader.Size.Width;
                       }
                   }
               }

               // i counts items drawn and sets itemIndex, while j counts what ends the loop: items
               // in the stacked layout, completed rows in the floating layout.
               for (var j = 0; j < chunkLength;)
               {
                   var groupToRender = grpDefault;

                   // Must be set before RenderItem, because every field the item group reads is
                   // resolved from the row at this index.
                   this.itemIndex = firstItem + i;

                   // Reaching the end of the list in the middle of a row moves the origin to the
                   // start of the next row, so the footer never overlaps the partial row.
                   if (this.itemIndex == this.bindingSource.Count)
                   {
                       this.AdjustPosition(itemSize, ref x, ref y, i);

                       endOfData = true;

                       Logger.CurrentLogger.Log("Render(): endOfData");
                       break;
                   }

                   // Group choice by precedence: Default, then Alternate for even indices (0, 2,
                   // 4...), then Highlighted, then Selected; an item both selected and highlighted
                   // uses SelectedHighlighted when the template has it.
                   if (grpAlternate != null && this.itemIndex % 2 == 0)
                   {
                       groupToRender = grpAlternate;
                   }

                   if (this.HighlightedItems.Contains(this.itemIndex) && grpHighlighted != null)
                   {
                       groupToRender = grpHighlighted;
                   }

                   // A Selected group must exist for either selected variant to apply; without it
                   // selected items keep the highlighted, alternate or default group.
                   if (this.SelectedItems.Contains(this.itemIndex) && grpSelected != null)
                   {
                       if (this.HighlightedItems.Contains(this.itemIndex) && grpSelectedHighlighted != null)
                       {
                           groupToRender = grpSelectedHighlighted;
                       }
                       else
                       {
                           groupToRender = grpSelected;
                       }
                   }

                   var itemImage = this.RenderItem(groupToRender);

                   if (itemImage != null)
                   {
                       var currentItemSize = itemImage.Size;

                       chunkGraphics.DrawImage(
                           itemImage,
                           new Rectangle(x, y, itemImage.Width, itemImage.Height),
                           new Rectangle(0, 0, itemImage.Width, itemImage.Height),
                           GraphicsUnit.Pixel);

                       // Stacked items form one column or row: each drawn item advances by the
                       // default item extent and counts toward chunkLength.
                       if (this.templateContainer.ItemGroupTemplate.Layout == LayoutType.Stacked)
                       {
                           if (isVertical)
                           {
                               y += itemSize;
                           }
                           else
                           {
                               x += itemSize;
                           }

                           j++;
                       }

                       // Floating items fill a row across the template and wrap to the next row
                       // when the next item would reach the edge; only a wrap advances j.
                       if (this.templateContainer.ItemGroupTemplate.Layout == LayoutType.Floating)
                       {
                           var layoutSize = chunkImage.Size;

                           if (isVertical)
                           {
                               // With scaling, item sizes are rounded, so a full row can miss the
                               // chunk width by a pixel or two; e.g. 3 items of 133 px against 400
                               // px give a diff of -1, the edge becomes 399, and the third item
                               // then wraps exactly.
                               if (this.templateContainer.ScaleRatio != new PointF(1, 1))
                               {
                                   var diff = (currentItemSize.Width * this.ItemsPerRow) - layoutSize.Width;
                                   if (Math.Abs(diff) <= 2)
                                   {
                                       layoutSize.Width += diff;
                                   }
                               }

                               // Example at 133 px and an edge of 399: after items at x 0 and 133,
                               // the item at 266 ends at 399, so x resets to 0 and y moves down
                               // one item height.
                               if (x + currentItemSize.Width >= layoutSize.Width)
                               {
                                   x = 0;
                                   y += itemSize;

                                   j++;
                               }
                               else
                               {
                                   x += currentItemSize.Width;
                               }
                           }
                           else
                           {
                               if (this.templateContainer.ScaleRatio != new PointF(1, 1))
                               {
                                   var diff = (currentItemSize.Height * this.ItemsPerRow) - layoutSize.Height;
                                   if (Math.Abs(diff) <= 2)
                                   {
                                       layoutSize.Height += diff;
                                   }
                               }

                               // Same wrapping as the vertical case with the axes swapped: items
                               // run down a column and wrap sideways by one item width.
                               if (y + currentItemSize.Height >= layoutSize.Height)
                               {
                                   y = 0;
                                   x += itemSize;

                                   j++;
                               }
                               else
                               {
                                   y += currentItemSize.Height;
                               }
                           }
                       }

                       itemImage.Dispose();
                   }

                   // Ends the loop after the item counter reaches chunkLength, moving to a fresh
                   // row first so a following footer starts on its own row; in the floating
                   // layout, where j counts rows, this is what stops the loop.
                   if (i == chunkLength)
                   {
                       this.AdjustPosition(itemSize, ref x, ref y, i);

                       break;
                   }

                   i++;
               }

               // The footer goes wherever the last item left the origin, on the last chunk, the
               // only chunk, or whenever the end of the data was reached.
               if (grpFooter != null && this.AllowFooter)
               {
                   if (chunk == this.ChunkCount - 1 || this.ChunkCount == 1 || endOfData)
                   {
                       var footerImage = this.RenderItem(grpFooter);

                       if (footerImage != null)
                       {
                           chunkGraphics.DrawImage(footerImage, x, y);
                           footerImage.Dispose();
                       }
                   }
               }
           }
           finally
           {
               // Disposing the Graphics in finally releases it even when an item or footer render
               // throws; the bitmap itself is not disposed.
               if (chunkGraphics != null)
               {
                   chunkGraphics.Dispose();
               }
           }

           // The caller owns the returned bitmap; it is not kept anywhere in this class.
           return chunkImage;
       }

       /// <summary>
       /// Renders a single item group.
       /// </summary>
       /// <param name="itemGroup">The item group to render.</param>
       /// <returns>The rendered item group.</returns>
       public Image RenderItem(ItemGroup itemGroup)
       {
           // Every group draws with the template's shared style and font caches; data fields reach
           // OnReadDataSource through the ReadDataSource hook set in the ItemRenderer setter.
           return this.ItemRenderer.Render(itemGroup, this.templateContainer.StyleCache, this.templateContainer.FontCache);
       }

       /// <summary>
       /// Moves the position to the start of the next row when the current row is not complete.
       /// </summary>
       /// <param name="itemSize">Item size.</param>
       /// <param name="x">X position.</param>
       /// <param name="y">Y position.</param>
       /// <param name="itemPosition">Current panel position in grid.</param>
       private void AdjustPosition(int itemSize, ref int x, ref int y, int itemPosition)
       {
           Logger.CurrentLogger.Log("AdjustPosition(): itemSize = " + itemSize + ", itemPosition = " + itemPosition + ", x = " + x + ", y = " + y);

           // A position that is a multiple of ItemsPerRow is already at a row start, because the
           // wrap moved it there; otherwise the row is partial and the origin jumps to the next
           // row. With 3 per row, position 4 moves on and position 3 stays. In the stacked layout
           // ItemsPerRow is 1, so this never moves anything.
           if (itemPosition % this.ItemsPerRow != 0)
           {
               if (this.targetControl.Orientation == Orientation.Vertical)
               {
                   y += itemSize;
                   x = 0;
               }
               else
               {
                   x += itemSize;
                   y = 0;
               }
           }

           Logger.CurrentLogger.Log("AdjustPosition() 2: x = " + x + ", y = " + y);
       }

       /// <summary>
       /// Calculates the total size of the data and the size of each chunk.
       /// </summary>
       /// <returns>Total size of the data.</returns>
       private Size GetVirtualSizeToRender()
       {
           // Every later calculation divides by the Default group's size, so a template without
           // one is rejected here with an exception.
           if (!this.templateContainer.ItemGroupTemplate.ItemGroups.ContainsKey(ItemGroupType.Default))
           {
               throw new System.IO.InvalidDataException("Template must at least define an ItemGroup of type Default.");
           }

           var defaultItemGroup = this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Default];

           var templateSize = this.templateContainer.ItemGroupTemplate.Size;

           // Sets ItemsPerRow, ItemsPerChunk and ChunkCount, which the row count and chunk sizes
           // below depend on.
           this.CalculateOrganization();

           var rows = 0;

           // Row count rounds up: 10 items at 3 per row give 3 full rows plus one partial, so 4
           // rows; an empty list gives 0 rows.
           if (this.bindingSource.Count != 0)
           {
               rows = this.bindingSource.Count / this.ItemsPerRow;
           }

           if (this.bindingSource.Count % this.ItemsPerRow != 0)
           {
               rows++;
           }

           // A new array on every call, so a chunk count change after a data reset is reflected in
           // the sizes served to the panel.
           this.chunkSizes = new int[this.ChunkCount];

           // Each chunk is sized as whole rows per chunk times the item extent; e.g. 48 items at 4
           // per row and 80 px items give 12 rows, 960 px.
           var size = (this.ItemsPerChunk / this.ItemsPerRow)
            * ((this.targetControl.Orientation == Orientation.Vertical)
             ? defaultItemGroup.Size.Height : defaultItemGroup.Size.Width);

           for (var i = 0; i < this.chunkSizes.Length; i++)
           {
               this.chunkSizes[i] = size;
           }

           Size virtualSize;
           if (this.targetControl.Orientation == Orientation.Vertical)
           {
               virtualSize = new Size(templateSize.Width, rows * defaultItemGroup.Size.Height);
               // The header extent is added to the total and to the first chunk, the footer extent
               // to the total and the last chunk; with a single chunk both land on index 0.
               if (this.templateContainer.HasHeader)
               {
                   if (this.AllowHeader)
                   {
                       virtualSize.Height = virtualSize.Height
                        + this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Header].Size.Height;

                       this.chunkSizes[0] += this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Header].Size.Height;
                   }
               }

               if (this.templateContainer.HasFooter)
               {
                   if (this.AllowFooter)
                   {
                       virtualSize.Height = virtualSize.Height
                        + this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Footer].Size.Height;

                       this.chunkSizes[this.ChunkCount - 1] += this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Footer].Size.Height;
                   }
               }
           }
           else
           {
               // Horizontal scrolling mirrors the vertical case: rows are columns, so widths add
               // up and the height is the template height.
               virtualSize = new Size(rows * defaultItemGroup.Size.Width, templateSize.Height);

               if (this.templateContainer.HasHeader && this.AllowHeader)
               {
                   virtualSize.Width = virtualSize.Width
                    + this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Header].Size.Width;

                   this.chunkSizes[0] += this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Header].Size.Width;
               }

               if (this.templateContainer.HasFooter && this.AllowFooter)
               {
                   virtualSize.Width = virtualSize.Width
                    + this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Footer].Size.Width;

                   this.chunkSizes[this.ChunkCount - 1] += this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Footer].Size.Width;
               }
           }

           Logger.CurrentLogger.Log("[TemplateRenderer] VirtualSize: " + virtualSize);

           return virtualSize;
       }


       /// <summary>
       /// Calculates the items per row, the items per chunk and the chunk count.
       /// </summary>
       private void CalculateOrganization()
       {
           // Chunks span twice the template's extent along the scroll direction, so the panel can
           // show a chunk boundary without a blank region.
           var isFloatLayout = this.templateContainer.ItemGroupTemplate.Layout == LayoutType.Floating;

           var grpDefault = this.templateContainer.ItemGroupTemplate.ItemGroups[ItemGroupType.Default];
           var templateSize = this.templateContainer.ItemGroupTemplate.Size;

           // Stacked layouts always have one item per row; only a floating layout fits several
           // across the template.
           this.ItemsPerRow = 1;

           switch (this.targetControl.Orientation)
           {
               case Orientation.Vertical:
                   if (isFloatLayout)
                   {
                       this.ItemsPerRow = templateSize.Width / grpDefault.Size.Width;
                   }

                   // Example, vertical floating: template 800x480, item 200x80 give 4 per row and
                   // (960 / 80) * 4 = 48 items per chunk.
                   this.ItemsPerChunk = ((templateSize.Height * 2) / grpDefault.Size.Height) * this.ItemsPerRow;

                   break;

               case Orientation.Horizontal:
                   if (isFloatLayout)
                   {
                       this.ItemsPerRow = templateSize.Height / grpDefault.Size.Height;
                   }

                   this.ItemsPerChunk = ((templateSize.Width * 2) / grpDefault.Size.Width) * this.ItemsPerRow;

                   break;
           }

           // The existing comment gives the reason; e.g. a stacked 450 px template with 100 px
           // items gives 9 items per chunk, raised to 10.
           if (!isFloatLayout && this.ItemsPerChunk % 2 != 0)
           {
               this.ItemsPerChunk += 1;                 // to avoid scrolling center in menus
           }

           // The list size is compared with rows per chunk; if fewer items exist, one chunk holds
           // them all and ItemsPerChunk shrinks to the item count, e.g. 5 items against 12 rows
           // gives one chunk of 5.
           if (this.bindingSource.Count < this.ItemsPerChunk / this.ItemsPerRow)
           {
               this.ItemsPerChunk = this.bindingSource.Count;

               this.ChunkCount = 1;
           }
           else
           {
               // Otherwise chunks round up, e.g. 100 items at 48 per chunk give 3 chunks, the last
               // holding 4 items.
               this.ChunkCount = (int)Math.Ceiling((double)this.bindingSource.Count / this.ItemsPerChunk);
           }
       }

       private void OnContentImageFetchChunkSize(object sender, CFControlsExtender.Imaging.RequestChunkSizeArgs e)
       {
           // Requests before the first size calculation or outside the chunk range get 0 rather
           // than an exception.
           e.ChunkSize = this.chunkSizes == null || e.Chunk < 0 || e.Chunk >= this.chunkSizes.Length
            ? 0 : this.chunkSizes[e.Chunk];
       }

       private void OnContentImageFetchChunk(object sender, RequestChunkArgs e)
       {
           Logger.CurrentLogger.Log("ContentImage_FetchChunk(): e.Type = " + e.Type);

           // e.CurrentChunk carries the index of the chunk to draw for all three request types;
           // only the range checks differ.
           switch (e.Type)
           {
               case RequestChunkType.Current:
                   Logger.CurrentLogger.Log("[TemplateRenderer] Current chunk requested: " + e.CurrentChunk + " of " + this.ChunkCount);

                   e.Image = this.Render(e.CurrentChunk);

                   break;

               case RequestChunkType.Next:
                   Logger.CurrentLogger.Log("[TemplateRenderer] Next chunk requested: " + e.CurrentChunk + " of " + this.ChunkCount);

                   // A request past the last chunk gets null, which marks the end of the content.
                   e.Image = e.CurrentChunk >= this.ChunkCount
                        ? null : this.Render(e.CurrentChunk);

                   break;

               case RequestChunkType.Previous:
                   Logger.CurrentLogger.Log("[TemplateRenderer] Previous chunk requested: " + e.CurrentChunk + " of " + this.ChunkCount);

                   // A request before the first chunk gets null, which marks the start of the
                   // content.
                   e.Image = e.CurrentChunk < 0 ? null : this.Render(e.CurrentChunk);

                   break;
           }
       }

       private void OnBindingComplete(object sender, BindingCompleteEventArgs e)
       {
           // Only logs the binding state with a tick count; nothing is rendered here.
           Logger.CurrentLogger.Log(string.Format("[TemplateRenderer] Binding complete: {0} {1}", Environment.TickCount, e.BindingCompleteState));
       }

       private void OnDataSourceListChanged(object sender, ListChangedEventArgs e)
       {
           // After a reset the old item indices no longer match the rows, so selection and
           // highlight are dropped, the whole content image is rebuilt, and pending chunk
           // invalidations are discarded as covered by the rebuild.
           if (e.ListChangedType == ListChangedType.Reset)
           {
               this.SelectedItems.Clear();
               this.HighlightedItems.Clear();

               this.RenderContentImage();

               this.changedChunks.Clear();

               return;
           }

           // e.NewIndex is the changed item; the subscriber of CheckItemVisible maps it to a chunk
           // and reports the panel's current chunk.
           var chunkChanged = new ItemVisibleArgs(e.NewIndex);

           if (this.CheckItemVisible != null)
           {
               this.CheckItemVisible(this, chunkChanged);

               // A chunk is queued when the changed item is visible or its chunk is the current
               // one or next to it; changes further away are not queued.
               if (chunkChanged.IsVisible
                || chunkChanged.ItemChunk == chunkChanged.CurrentChunk
                || chunkChanged.ItemChunk == chunkChanged.CurrentChunk + 1
                || chunkChanged.ItemChunk == chunkChanged.CurrentChunk - 1)
               {
                   if (!this.changedChunks.Contains(chunkChanged.ItemChunk))
                   {
                       this.changedChunks.Add(chunkChanged.ItemChunk);
                   }
               }
           }

           // Turning the timer off and on restarts its interval, so the flush runs once, 100 ms
           // after the last of a series of changes.
           if (this.chunkChangeTimer != null)
           {
               this.chunkChangeTimer.Enabled = false;

               this.chunkChangeTimer.Enabled = true;
           }
       }

       private static void OnDataError(object sender, BindingManagerDataErrorEventArgs e)
       {
           // Binding errors are only logged; the rendering continues with whatever the list holds.
           Logger.CurrentLogger.Error("DataError:", e.Exception.Message);
       }

       private void OnChunkChanged(object sender, EventArgs e)
       {
           // Stopped first so this flush runs once per burst of changes; the next list change
           // starts the timer again.
           this.chunkChangeTimer.Enabled = false;

           foreach (var chunk in this.changedChunks)
           {
               // Each queued chunk is marked for the content image to fetch again, which goes back
               // through OnContentImageFetchChunk and Render.
               this.targetControl.ContentImage.InvalidateChunk(chunk);

               Logger.CurrentLogger.Log(string.Format("[TemplateRenderer] Item chunk updated {0}", chunk));
           }

           this.changedChunks.Clear();

           // Forces a repaint so the refreshed chunks appear.
           this.targetControl.Invalidate();
       }

       /// <summary>
       /// Renders the content image of the target control.
       /// </summary>
       internal void RenderContentImage()
       {
           // Size calculation comes first so that Render(0) and the chunk size callback see the
           // new layout.
           var totalSize = this.GetVirtualSizeToRender();

           // Chunk 0 is drawn up front as the image the VirtualImage starts from; later chunks are
           // drawn on request through the FetchChunk handler.
           this.targetControl.ContentImage = new VirtualImage(this.Render(0));
           this.targetControl.ContentImage.VirtualSize = totalSize;

           // The handlers are attached to the new VirtualImage, since the previous one is replaced
           // on the panel.
           this.targetControl.ContentImage.FetchChunk += this.OnContentImageFetchChunk;
           this.targetControl.ContentImage.FetchChunkSize += this.OnContentImageFetchChunkSize;

           // Points the field cursor back at the first row.
           this.itemIndex = 0;
       }

       private void OnReadDataSource(object sender, ReadDataSourceArgs e)
       {
           try
           {
               var dataSource = e.DataSource;
               // An empty data source leaves e.Value as the renderer supplied it.
               if (string.IsNullOrEmpty(dataSource))
               {
                   return;
               }

               // A string type means the renderer asks for text; any other type means it asks for
               // an image.
               if (e.Type == typeof(string))
               {
                   // Static data
                   try
                   {
                       // The remainder after the prefix is kept as IndexField, and the field shows
                       // SelectedIndexChar.
                       if (dataSource.StartsWith(this.IndexFieldAttribute))
                       {
                           // not used any more due to compability reasons ... but still to support old themes
                           this.IndexField = dataSource.Substring(this.IndexFieldAttribute.Length);
                           e.Value = this.SelectedIndexChar;
                       }
                       else if (dataSource.StartsWith(this.URLFieldAttribute))
                       {
                           // For text, a URLFIELD remainder is a key into TextCache rather than a
                           // column name.
                           var fieldName = dataSource.Substring(this.URLFieldAttribute.Length);

                           e.Value = this.ReplaceTextWithTextStringXml(fieldName);
                       }
                       else if (dataSource.StartsWith(this.TextFieldAttribute))
                       {
                           // TEXTFIELD requests are left to the ReadDataSource subscriber, which
                           // receives the full argument object including the prefix; with no
                           // subscriber e.Value is left as it was.
                           if (this.ReadDataSource != null)
                           {
                               var fieldName = dataSource.Substring(this.TextFieldAttribute.Length);

                               this.ReadDataSource(this, e);
                           }
                       }
                       else if (!string.IsNullOrEmpty(dataSource) && dataSource.ToUpper() == this.ItemNumberAttribute)
                       {
                           // Item numbers are 1-based: itemIndex 4 shows as "5"; the match ignores
                           // letter case.
                           e.Value = (this.itemIndex + 1).ToString();
                       }
                       else if (this.itemIndex < this.bindingSource.CurrencyManager.List.Count)
                       {
                           // Rows must be DataRowView items; a missing column shows as its name
                           // wrapped in question marks, e.g. "?Artist?".
                           var rv = (DataRowView)this.bindingSource.CurrencyManager.List[this.itemIndex];

                           e.Value = rv.DataView.Table.Columns.Contains(dataSource)
                                ? rv[dataSource].ToString() : string.Format("?{0}?", dataSource);
                       }
                       else
                       {
                           // An itemIndex beyond the list shows this marker and logs the list
                           // size.
                           e.Value = "!INDEX!";

                           Logger.CurrentLogger.Log("**** Index Error **** " + this.bindingSource.CurrencyManager.List.Count);
                       }
                   }
                   catch (Exception)
                   {
                       // Any failure while resolving text shows the raw data source string in
                       // place of a value.
                       e.Value = dataSource;
                   }
               }
               else
               {
                   // Image requests read the row at itemIndex unless the data source is a URLFIELD
                   // key.
                   if (!dataSource.StartsWith(this.URLFieldAttribute))
                   {
                       var rv = (DataRowView)this.bindingSource.CurrencyManager.List[this.itemIndex];

                       // Splits "Column{pattern}" at the first brace: "Rating{star_{.png}" gives
                       // the column "Rating" and the pattern "star_{.png", since every closing
                       // brace is removed.
                       var startPos = dataSource.IndexOf("{");
                       string pattern = null;
                       if (startPos > -1)
                       {
                           pattern = dataSource.Substring(startPos + 1).Replace("}", string.Empty);
                           dataSource = dataSource.Substring(0, startPos);
                       }

                       // An unknown column or a null cell leaves e.Value unchanged; a database
                       // null is DBNull, not null, so it continues to the keyed lookup further
                       // down.
                       if (!rv.DataView.Table.Columns.Contains(dataSource))
                       {
                           return;
                       }

                       if (rv[dataSource] == null)
                       {
                           return;
                       }

                       // The cell's runtime type picks the strategy: strings are file paths, byte
                       // arrays are encoded images, and anything else becomes a key into the image
                       // cache.
                       var dataType = rv[dataSource].GetType();
                       if (dataType == typeof(string))
                       {
                           // looks like a filename (image)
                           var basePath = Path.GetDirectoryName(rv[dataSource].ToString());
                           // With no pattern the single alternative "{" stands for the cell value
                           // itself, so the path in the cell is loaded directly.
                           pattern = pattern ?? this.FieldStringDelimiter; // without pattern the value is the filename
                           // The pattern ALBUMART is matched after trimming and upper-casing, so
                           // "albumart" selects it as well.
                           if (pattern.Trim().ToUpper() == "ALBUMART")
                           {
                               // loads albumart , if pattern is = ALBUMART

                               if (this.albumArtCache == null)
                               {
                                   this.albumArtCache = new Dictionary<string, Image>();
                               }

                               Image albumArt;
                               // The album art comes from CFTools.getAlbumArt for the cell's path
                               // and is recorded under the upper-cased path; e.Value is set only
                               // for a non-null result.
                               if (this.albumArtCache.ContainsKey(rv[dataSource].ToString().ToUpper()))
                               {
                                   albumArt = CFTools.getAlbumArt(rv[dataSource].ToString());
                               }
                               else
                               {
                                   albumArt = CFTools.getAlbumArt(rv[dataSource].ToString());
                                   this.albumArtCache.Add(rv[dataSource].ToString().ToUpper(), albumArt);
                               }

                               if (albumArt != null)
                               {
                                   e.Value = albumArt;
                               }
                           }
                           else
                           {
                               // more filenames? no, only filenames with prefix
                               var prefix = pattern.Split(';');
                               // Alternatives separated by ';' are tried in order until one yields
                               // an image, e.g. "{.jpg;folder.jpg" tries the value plus ".jpg",
                               // then folder.jpg beside it.
                               foreach (var pf in prefix)
                               {
                                   // "{" stands for the cell value: "{.jpg" with "C:\music\a"
                                   // becomes "C:\music\a.jpg", which then goes through the folder
                                   // search of the one-argument ReplaceWithImageFromFile.
                                   if (pf.IndexOf(this.FieldStringDelimiter) > -1)
                               {
                                       // takes care if we refer to two database fields or more
                                       var val = string.Format(pf.Replace(this.FieldStringDelimiter, "{0}"), rv[dataSource]);
                                       e.Value = this.ReplaceWithImageFromFile(val);
                                   }
                                   else
                                   {
                                       // A plain name is taken from the folder of the cell's path:
                                       // "folder.jpg" with "C:\music\a\track.mp3" loads
                                       // "C:\music\a\folder.jpg", with no further folder search.
                                       e.Value = this.ReplaceWithImageFromFile(basePath, pf);
                                   }

                                   if (e.Value != null)
                                   {
                                       break;
                                   }
                               }
                           }

                           // When no alternative loads, the template's default image is used and
                           // flagged as cached.
                           if (e.Value == null)
                           {
                                e.Value = this.GetImageFromTemplateCache(CacheKeys._Default.ToString());
                                e.IsCached = true;
                           }
                       }
                       else
                       {
                            if (dataType == typeof(byte[]))
                           {
                               // BLOB data
                               try
                               {
                                   // The bytes are decoded as an image; unreadable data gives no
                                   // image rather than an error.
                                   e.Value = new Bitmap(new MemoryStream((byte[])rv[dataSource]));
                               }
                               catch (Exception)
                               {
                                   e.Value = null;
                               }
                           }
                           else
                           {
                               string key = null;

                                // sometimes we have to check specific imagecache to avoid naming conflicts with other images som use pattern where
                                // some prefixed strings could be different but values are the same (like at boolean values)
                               if (!string.IsNullOrEmpty(pattern) && pattern.IndexOf('|') > -1)
                               {
                                   // A pattern "values|keys" maps cell values to cache keys by
                                   // position: with "True;False|on;off" and the value "False", the
                                   // match at index 1 selects the key "off". Empty values are
                                   // skipped but still count as positions.
                                   var patternHalves = pattern.Split('|');

                                    var splitleft = patternHalves[0].Split(';');
                                    var splitTerms = patternHalves[1].Split(';');

                                    var val = rv[dataSource].ToString();

                                    var indexCnt = -1;
                                    foreach (var sk in splitleft)
                                    {
                                        indexCnt++;

                                        if (string.IsNullOrEmpty(sk))
                                        {
                                            continue;
                                        }

                                       if (sk != val)
                                       {
                                           continue;
                                       }

                                       if (indexCnt >= splitTerms.Length)
                                       {
                                           // we did something wrong :) 
                                           Logger.CurrentLogger.Error("Index mismatch in switch pattern!");
                                       }

                                       key = splitTerms[indexCnt];

                                       break;
                                   }
                               }
                               else
                               {
                                   // yes its only occuring .ToString() - but we can simplify numeric fields to have a smaller memory footprint because same values have 1 reference then

                                   pattern = pattern == null ? "{0}" : pattern.Replace(this.FieldStringDelimiter, "{0}");
                                   // Without a mapping, "{" in the pattern is replaced by the
                                   // value: "star_{.png" with 3 gives "star_3.png", and no pattern
                                   // gives just "3".
                                   key = string.Format(pattern, rv[dataSource]);
                               }

                                // The template cache is tried first; only when the key is not
                                // there is it treated as a file name.
                                var fromCacheImg = this.GetImageFromTemplateCache(key);

                               // its possible that there is an image found for a target value of datastring compared to using a url path / filename

                               if (fromCacheImg != null)
                               {
                                   e.Value = fromCacheImg;
                                   e.IsCached = true;
                               }
                               else
                               {
                                   e.Value = this.ReplaceWithImageFromFile(key);
                               }
                           }
                       }
                   }
                   else
                   {
                       // For images, the URLFIELD remainder is an image cache key, falling back to
                       // a file of that name.
                       var fieldName = dataSource.Substring(this.URLFieldAttribute.Length);

                       var fromCacheImg = this.GetImageFromTemplateCache(fieldName);

                       // its possible that there is an image found for a target value of datastring compared to using a url path / filename

                        if (fromCacheImg != null)
                        {
                            e.Value = fromCacheImg;
                            e.IsCached = true;
                        }
                        else
                        {
                            e.Value = this.ReplaceWithImageFromFile(fieldName);
                        }
                   }
               }
           }
           catch (Exception ex)
           {
               // Any failure in the image branch is logged with the data source and leaves e.Value
               // as set so far.
               Logger.CurrentLogger.Error("Wrong field: " + e.DataSource, ex.Message);
           }
       }

       /// <summary>
       /// returns an image from defined path 
       /// </summary>
       /// <param name="filename">filename to load</param>
       /// <returns>image requested (null when not exists)</returns>
       private object ReplaceWithImageFromFile(string filename)
       {
           string fileWithPath;
           string parentSkinPath;

           try
           {
               // User images folder - Needs to be first for user to be able to override the defaults
               fileWithPath = Path.Combine(this.DefaultImagesPath ?? ".\\", filename);
               // The user images folder (or the working directory when none is set) is searched
               // first, so files there take precedence over skin files. An absolute file name
               // makes Path.Combine return it unchanged.
               if (!File.Exists(fileWithPath))
               {
                   // Paths already inside the Skins folder under the startup path are not searched
                   // again; others are looked for in the current skin's listview, icons and images
                   // folders, then its root, in that order.
                   if (fileWithPath.IndexOf(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar) == -1)
                   {
                    // doesnt have path in it, check current skins directory for listview folder
                       parentSkinPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", SkinReader.currentSkin); 

                       // Listview Images Folder
                       fileWithPath = CFTools.CombinePath(parentSkinPath, "listview", filename);

                       // Icons Folder
                       if (!File.Exists(fileWithPath))
                       {
                           fileWithPath = CFTools.CombinePath(parentSkinPath, "icons", filename);
                       }

                       // Images Folder
                       if (!File.Exists(fileWithPath))
                       {
                           fileWithPath = CFTools.CombinePath(parentSkinPath, "images", filename);
                       }

                       // Current Skin Root Folder
                       if (!File.Exists(fileWithPath))
                       {
                           fileWithPath = CFTools.CombinePath(parentSkinPath, filename);
                       }
                   }
               }

               // Only an existing file is loaded; a path found nowhere gives null, and so do
               // exceptions, which are logged.
               return File.Exists(fileWithPath) ? CFTools.ImageFromFile(fileWithPath) : null;
           }
           catch (Exception ex)
           {
               Logger.CurrentLogger.Error("Image from file error: " + filename, ex.Message);

               return null;
           }
       }

       /// <summary>
       /// Loads an image from the given path.
       /// </summary>
       /// <param name="path">The path to the file.</param>
       /// <param name="srcImage">The name of the image.</param>
       /// <returns>The loaded image (null when not exists).</returns>
       private object ReplaceWithImageFromFile(string path, string srcImage)
       {
           try
           {
               // Looks in the given folder only, with no search of user or skin folders.
               var fileWithPath = Path.Combine(path, srcImage);
               return File.Exists(fileWithPath) ? CFTools.ImageFromFile(fileWithPath) : null;
           }
           catch (Exception ex)
           {
               Logger.CurrentLogger.Error("Image from file error: " + srcImage, ex.Message);

               return null;
           }
       }

       /// <summary>
       /// Gets the image from template cache.
       /// </summary>
       /// <param name="cacheKey">The cache key.</param>
       /// <returns>Returns the image from the templatecache.</returns>
       private Image GetImageFromTemplateCache(string cacheKey)
       {
            // No cache assigned means every lookup misses and callers fall back to files.
            if (this.ImageCache == null)
            {
                return null;
            }

            // The returned image is the instance held in the shared cache, which is why callers
            // mark it with IsCached.
            return this.ImageCache.ContainsKey(cacheKey) ? this.ImageCache[cacheKey] : null;
       }

       /// <summary>
       /// Replaces the text with text string XML.
       /// </summary>
       /// <param name="textKey">The key of the text in the text cache.</param>
       /// <returns>The text from the text cache.</returns>
       private string ReplaceTextWithTextStringXml(string textKey)
       {
            // A missing cache or key shows as the key in question marks, e.g. "?Title?", so gaps
            // are visible in the output.
            if (this.TextCache == null || !this.TextCache.ContainsKey(textKey))
            {
                return string.Format("?{0}?", textKey);
            }

            return this.TextCache[textKey];
       }
   }
}
