/*
 * Tests the template item renderer. TemplateContainer reads the layout from list.xml, with item
 * groups, item bounds, fonts and optional scaling. TemplateRenderer lays the rows of rows.xml onto
 * a ThrowScrollPanel in chunks of whole rows. Render(n) draws chunk n and raises
 * ItemRenderer.ReadDataSource for each field value it reads. Handlers attached to that event are
 * how the tests see item numbers and the images the renderer loaded, cached or disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CFControlsExtender.Base;
using CFControlsExtender.ItemsBuilder;
using Xunit;


namespace valleza.Plugins.Tests
{
    public class ItemsBuilderTests
    {
        // tests/data/templates, found above the test assembly's folder.
        internal static string TemplatesPath
        {
            get { return Path.Combine(TestData.Dir(), "templates"); }
        }

        internal static BindingSource ReadRows()
        {
            DataSet data = new DataSet();
            data.ReadXml(Path.Combine(TemplatesPath, "rows.xml"));
            // ReadXml infers the tables from the file, and the first one becomes the list through
            // the BindingSource's data member.
            return new BindingSource(data, data.Tables[0].TableName);
        }

        // Counts the pixels of a colour (with some tolerance for anti-aliasing) in an area.
        internal static int CountPixels(Bitmap image, Rectangle area, Color color)
        {
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                {
                    Color c = image.GetPixel(x, y);
                    // Alpha above 200 skips see-through edge pixels. Each channel may differ by up
                    // to 59, so a pixel (20,190,10) counts as (0,200,0).
                    if (c.A > 200 && Math.Abs(c.R - color.R) < 60 && Math.Abs(c.G - color.G) < 60 && Math.Abs(c.B - color.B) < 60)
                        count++;
                }
            return count;
        }

        [Fact]
        public void TemplateRenderer_RendersTheRowsOfAStackedTemplate()
        {
            TemplateContainer container = new TemplateContainer();
            container.Read(Path.Combine(TemplatesPath, "list.xml"));
            using (ThrowScrollPanel panel = new ThrowScrollPanel())
            {
                TemplateRenderer renderer = new TemplateRenderer(panel, ReadRows(), container);
                renderer.DefaultImagesPath = TemplatesPath;
                renderer.RenderContentImage();
                List<object> numbers = new List<object>();
                // Subscribed after RenderContentImage, so the collected numbers come only from
                // Render(1).
                renderer.ItemRenderer.ReadDataSource += (sender, e) =>
                {
                    if (e.DataSource == "!ITEMNUMBER!")
                        numbers.Add(e.Value);
                };

                // 12 rows of 40 px, 6 rows (two views of 100 px, made even) per chunk.
                Assert.Equal(6, renderer.ItemsPerChunk);
                Assert.Equal(2, renderer.ChunkCount);
                // 12 rows × 40 px gives the 480 px virtual height. Each chunk is 6 × 40 = 240 px.
                Assert.Equal(new Size(200, 480), panel.ContentImage.VirtualSize);

                // Chunk 1 is the second chunk, rows 7 to 12. Item 8 is its second row, at y 40.
                using (Bitmap chunk = (Bitmap)renderer.Render(1))
                {
                    Assert.Equal(new Size(200, 240), chunk.Size);
                    // The icon from the "icon" column's file, the title in red and the item number
                    // (8, from !ITEMNUMBER!) in blue.
                    Assert.True(CountPixels(chunk, new Rectangle(0, 40, 40, 40), Color.FromArgb(0, 200, 0)) > 1000);
                    Assert.True(CountPixels(chunk, new Rectangle(40, 40, 120, 40), Color.Red) > 20);
                    Assert.True(CountPixels(chunk, new Rectangle(160, 40, 40, 40), Color.Blue) > 10);
                }
                // Item numbers are 1-based strings. Only chunk 1's six rows were read.
                Assert.Equal(new object[] { "7", "8", "9", "10", "11", "12" }, numbers);
            }
        }

        [Fact]
        public void TemplateRenderer_DisposesLoadedImagesButNotCachedOnes()
        {
            TemplateContainer container = new TemplateContainer();
            container.Read(Path.Combine(TemplatesPath, "list.xml"));
            using (ThrowScrollPanel panel = new ThrowScrollPanel())
            using (Bitmap fallback = new Bitmap(4, 4))
            {
                TemplateRenderer renderer = new TemplateRenderer(panel, ReadRows(), container);
                // The entry under the default key is the image used when a row's image file can't
                // be loaded.
                renderer.ImageCache = new Dictionary<string, Image> { { CacheKeys._Default.ToString(), fallback } };
                renderer.RenderContentImage();
                List<Image> images = new List<Image>();
                renderer.ItemRenderer.ReadDataSource += (sender, e) => { if (e.Value is Image) images.Add((Image)e.Value); };

                // The icons come from star.png, one new image per row; without the file, the cached fallback.
                renderer.DefaultImagesPath = TemplatesPath;
                renderer.Render(0).Dispose();
                renderer.DefaultImagesPath = Path.Combine(TemplatesPath, "none");
                // With a folder that has no star.png, each of the six rows gets the cached
                // fallback.
                renderer.Render(0).Dispose();

                Assert.Equal(12, images.Count);
                // Loaded images are disposed with the rendered chunk. Reading Width of a disposed
                // GDI+ Image throws ArgumentException.
                Assert.Throws<ArgumentException>(() => images[0].Width);
                Assert.Same(fallback, images[6]);
                // The fallback still answers Width, so cached images are never disposed.
                Assert.Equal(4, fallback.Width);
            }
        }

        [Fact]
        public void TemplateRenderer_TakesAnImageFieldWithoutPatternAsTheFileName()
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(TemplatesPath, "list.xml"));
            foreach (XmlElement item in document.SelectNodes("//ITEM[@id='icon']"))
                item.SetAttribute("dataSource", "icon");
            TemplateContainer container = new TemplateContainer();
            // "default" names the template in the document to read.
            container.Read(document, "default", null);
            BindingSource rows = ReadRows();
            ((DataRowView)rows[0]).Row["icon"] = "star.png";
            using (ThrowScrollPanel panel = new ThrowScrollPanel())
            using (Bitmap fallback = new Bitmap(4, 4))
            {
                TemplateRenderer renderer = new TemplateRenderer(panel, rows, container);
                renderer.DefaultImagesPath = TemplatesPath;
                renderer.ImageCache = new Dictionary<string, Image> { { CacheKeys._Default.ToString(), fallback } };
                renderer.RenderContentImage();
                List<object> images = new List<object>();
                renderer.ItemRenderer.ReadDataSource += (sender, e) => { if (e.DataSource == "icon") images.Add(e.Value); };
                renderer.Render(0).Dispose();

                // Row 1 names star.png; "star" of the other rows names no file, so they get the fallback.
                Assert.Equal(6, images.Count);
                Assert.IsType<Bitmap>(images[0]);
                Assert.NotSame(fallback, images[0]);
                Assert.Same(fallback, images[1]);
            }
        }

        [Fact]
        public void TemplateContainer_ScalesSizesAndFonts()
        {
            TemplateContainer container = new TemplateContainer();
            container.ScaleRatio = new PointF(2, 1.5f);
            container.Read(Path.Combine(TemplatesPath, "list.xml"));

            // ScaleRatio multiplies widths by 2 and heights by 1.5: the 200×100 view becomes
            // 400×150, and a 200×40 row becomes 400×60.
            Assert.Equal(new Size(400, 150), container.ItemGroupTemplate.Size);
            ItemGroup group = container.ItemGroupTemplate.ItemGroups[ItemGroupType.Default];
            Assert.Equal(new Size(400, 60), group.Size);
            // Item bounds scale the same way: 40,0,120,40 becomes 80,0,240,60.
            Assert.Equal(new Rectangle(80, 0, 240, 60), group.Items["title"].Bounds);
            Assert.Equal(24, container.FontCache["big"].Size);
            Assert.Equal(LayoutType.Stacked, container.ItemGroupTemplate.Layout);
            Assert.Equal(Orientation.Vertical, container.ItemGroupTemplate.Orientation);
            Assert.True(container.HasHighlighted);
            Assert.False(container.HasAlternate);
        }

        [Fact]
        public void TemplateContainer_ThrowsWhenTheTemplateIsMissing()
        {
            XmlDocument document = new XmlDocument();
            document.Load(Path.Combine(TemplatesPath, "list.xml"));

            // No template named "other" exists in the document, so Read throws FormatException.
            Assert.Throws<FormatException>(() => new TemplateContainer().Read(document, "other", null));
        }
    }
}
