/*
 * Draws the items of one group into a new bitmap of the group's size, in the order the group's
 * Items dictionary gives its Values, so later items paint over earlier ones. Render resolves each
 * enabled item's style and then hands text items to DrawText and image items to DrawImage. Both
 * draw methods get their value through ReadValue, which raises ReadDataSource so that a subscriber
 * can supply the text or image. Styles and fonts come from dictionaries the caller passes in, and
 * a missing key falls back to the entry stored under CacheKeys._Default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using CFControlsExtender.Interfaces;
using valleza.Plugins;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// Draws one item group into an image of the group's size. Each enabled item asks ReadDataSource
    /// for its value (a text for TextItem, an image for ImageItem) and is drawn at its Bounds with its
    /// style: color, font, alignment, indents, trimming and text case.
    /// </summary>
    public class ItemRenderer : IItemRenderer
    {
        /// <summary>
        /// Raised from ReadValue, once for each drawn item that has a non-empty DataSource. The
        /// handler answers through the args: Value carries the text or image, and IsCached tells
        /// DrawImage whether the image may be disposed after drawing.
        /// </summary>
        public event EventHandler<ReadDataSourceArgs> ReadDataSource;

        /// <summary>
        /// Returns null when group is null or when either side of its Size is zero or negative. In
        /// every other case the caller receives a new Bitmap and owns it, including when no item
        /// draws anything.
        /// </summary>
        public Image Render(ItemGroup group, IDictionary<string, StyleItem> styles, IDictionary<string, Font> fonts)
        {
            if (group == null || group.Size.Width <= 0 || group.Size.Height <= 0)
                return null;

            Bitmap image = new Bitmap(group.Size.Width, group.Size.Height);
            // The Graphics is disposed on leaving this block, and the early return for null Items
            // passes through it as well.
            using (Graphics g = Graphics.FromImage(image))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TextRenderingHint = TextRenderingHint.AntiAlias;

                // A group with no Items dictionary comes back as a blank bitmap of the right size
                // rather than as null.
                if (group.Items == null)
                    return image;

                foreach (ItemBase item in group.Items.Values)
                {
                    // Disabled items are skipped before their style is looked up, so their data
                    // source is never read.
                    if (!item.Enabled)
                        continue;

                    StyleItem style = GetStyle(item.StyleId, styles);
                    try
                    {
                        // Text items always receive the resolved style, even when it came from the
                        // default entry. Image items receive it only when they name a StyleId; an
                        // image item without one is passed null and is stretched over its bounds.
                        if (item is TextItem)
                            DrawText(g, (TextItem)item, style, fonts);
                        else if (item is ImageItem)
                            DrawImage(g, item, item.StyleId != null ? style : null);
                    }
                    catch (Exception exc)
                    {
                        // A failure in one item is logged together with its DataSource and that
                        // item is skipped, so the rest of the group is still drawn.
                        Logger.CurrentLogger.Error("Can't render item " + item.DataSource, exc.Message);
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Always returns the args object. The event is raised only when the item has a DataSource
        /// and at least one handler is attached; otherwise the args come back as they were
        /// constructed.
        /// </summary>
        private ReadDataSourceArgs ReadValue(ItemBase item, Type type)
        {
            ReadDataSourceArgs args = new ReadDataSourceArgs(item.DataSource, type);
            if (!string.IsNullOrEmpty(item.DataSource) && ReadDataSource != null)
                ReadDataSource(this, args);
            return args;
        }

        private void DrawText(Graphics g, TextItem item, StyleItem style, IDictionary<string, Font> fonts)
        {
            // A static text is shown as it is; otherwise the text comes from the data source.
            string text = item.StaticText ?? ReadValue(item, typeof(string)).Value as string;
            if (string.IsNullOrEmpty(text))
                return;

            Font font = null;
            // A style's FontId is used only when that key exists in fonts. When it is missing, or
            // there is no style, the default font entry is tried instead.
            if (fonts != null && style != null && style.FontId != null && fonts.ContainsKey(style.FontId))
                font = fonts[style.FontId];
            else if (fonts != null && fonts.ContainsKey(CacheKeys._Default.ToString()))
                font = fonts[CacheKeys._Default.ToString()];
            // Without any usable font the item draws nothing, even when it has text.
            if (font == null)
                return;

            Rectangle bounds = item.Bounds;
            Color color = Color.Black;
            using (StringFormat format = new StringFormat())
            {
                // With no style the text is drawn in black with a default StringFormat, which
                // places it at the top left and lets it wrap.
                if (style != null)
                {
                    // The text case is converted before measuring and drawing, so trimming works
                    // on the converted text.
                    text = CFTools.ConvertTextCase(text, style.TextCase);
                    color = style.Color;
                    // The indents narrow the drawing rectangle. For example, bounds X=10 and
                    // Width=200 with LeftIndent 5 and RightIndent 15 give X=15 and Width=180.
                    bounds = new Rectangle(bounds.X + style.LeftIndent, bounds.Y, bounds.Width - style.LeftIndent - style.RightIndent, bounds.Height);
                    format.Alignment = GetStringAlignment(style.HAlignment);
                    format.LineAlignment = GetStringAlignment(style.VAlignment);
                    // Trimming also turns wrapping off, so a long text stays on one line and ends
                    // in an ellipsis.
                    if (style.Trimming)
                    {
                        format.Trimming = StringTrimming.EllipsisCharacter;
                        format.FormatFlags |= StringFormatFlags.NoWrap;
                    }
                }

                using (Brush brush = new SolidBrush(color))
                {
                    g.DrawString(text, font, brush, bounds, format);
                }
            }
        }

        private void DrawImage(Graphics g, ItemBase item, StyleItem style)
        {
            // The data source is asked for an Image; a value of any other type, or none, means
            // nothing is drawn.
            ReadDataSourceArgs args = ReadValue(item, typeof(Image));
            Image image = args.Value as Image;
            if (image == null)
                return;

            // An image that no cache holds was made for this item alone: it is disposed once drawn.
            using (args.IsCached ? null : image)
            {
                Rectangle bounds = item.Bounds;
                // Without a style, or with Fit, the image fills its bounds. Otherwise it keeps its
                // aspect ratio and is placed in its bounds by the alignments.
                if (style != null && (style.HAlignment != ItemAlignment.Fit || style.VAlignment != ItemAlignment.Fit))
                {
                    // The smaller ratio fits the whole image inside the bounds. For example,
                    // bounds 100x50 and an image 200x200 give the ratios 0.5 and 0.25, so scale is
                    // 0.25 and the image is drawn at 50x50.
                    float scale = Math.Min((float)bounds.Width / image.Width, (float)bounds.Height / image.Height);
                    int width = (int)(image.Width * scale);
                    int height = (int)(image.Height * scale);
                    // The leftover space is shared out by alignment. In the example, Center
                    // horizontally gives (100-50)/2 = 25, and a Fit axis gives an offset of 0, so
                    // that side starts at the top or left edge.
                    int x = bounds.X + GetOffset(style.HAlignment, bounds.Width - width);
                    int y = bounds.Y + GetOffset(style.VAlignment, bounds.Height - height);
                    bounds = new Rectangle(x, y, width, height);
                }
                g.DrawImage(image, bounds);
            }
        }

        /// <summary>
        /// Returns null when there is no style dictionary, or when neither the item's StyleId nor
        /// the default key is present.
        /// </summary>
        private static StyleItem GetStyle(string styleId, IDictionary<string, StyleItem> styles)
        {
            if (styles == null)
                return null;
            if (styleId != null && styles.ContainsKey(styleId))
                return styles[styleId];
            return styles.ContainsKey(CacheKeys._Default.ToString()) ? styles[CacheKeys._Default.ToString()] : null;
        }

        /// <summary>
        /// Right maps to Far, and the same mapping serves the vertical line alignment too.
        /// </summary>
        private static StringAlignment GetStringAlignment(ItemAlignment alignment)
        {
            // Fit puts text at the start (left or top).
            switch (alignment)
            {
                case ItemAlignment.Center:
                    return StringAlignment.Center;
                case ItemAlignment.Right:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Near;
            }
        }

        /// <summary>
        /// space is the room the image leaves free on one axis. Center returns half of it, Right
        /// returns all of it, and any other value, Fit included, returns 0.
        /// </summary>
        private static int GetOffset(ItemAlignment alignment, int space)
        {
            switch (alignment)
            {
                case ItemAlignment.Center:
                    return space / 2;
                case ItemAlignment.Right:
                    return space;
                default:
                    return 0;
            }
        }
    }
}
