/*
 * Binds the rows from ItemsBuilderTests through the list.xml template into a 200x100 throw-scroll
 * list, then checks the whole path in order: drag-scrolling, a click that raises
 * SelectedIndexChanged and moves the binding position and highlight, and the colours of the
 * rendered view. The nested subclass reaches the protected mouse handlers, so the test can feed
 * synthetic down, move and up events.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CFControlsExtender.Listview;
using Xunit;

namespace valleza.Plugins.Tests
{
    public class ThrowScrollListviewTests
    {
        // Gives the tests the mouse handlers of the list.
        private class TestListview : ThrowScrollListview
        {
            /// <summary>
            /// Any value other than "down" or "move" is treated as a mouse-up.
            /// </summary>
            public void Mouse(string what, int x, int y)
            {
                // Left button, a click count of one and no wheel delta.
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                if (what == "down")
                    OnMouseDown(e);
                else if (what == "move")
                    OnMouseMove(e);
                else
                    OnMouseUp(e);
            }
        }

        [Fact]
        public void BoundList_ShowsItsRowsScrollsAndReportsTheClickedRow()
        {
            using (TestListview list = new TestListview())
            {
                list.Bounds = new Rectangle(0, 0, 200, 100);
                list.DefaultImagesPath = ItemsBuilderTests.TemplatesPath;
                XmlDocument layout = new XmlDocument();
                layout.Load(Path.Combine(ItemsBuilderTests.TemplatesPath, "list.xml"));
                list.TemplateFile = layout;
                list.DataBinding = ItemsBuilderTests.ReadRows();

                // The content is 480 px high against a 100 px view, so there is room to scroll by
                // 60 px.
                Assert.Equal(new Size(200, 480), list.ContentImage.VirtualSize);

                // A drag of 60 px up scrolls the content by 60 px.
                list.Mouse("down", 50, 80);
                list.Mouse("move", 50, 50);
                list.Mouse("move", 50, 20);
                list.Mouse("up", 50, 20);
                // Stops any scrolling still running after the release, so the position checked
                // next is settled.
                list.StopScrolling();
                // The pointer went from y 80 to y 20, so the content moved up by 80 - 20 = 60 px.
                Assert.Equal(new Point(0, 60), list.Position);

                // A click at y 30 is content y 90: the third row.
                ItemArgs clicked = null;
                list.SelectedIndexChanged += (sender, e) => clicked = e;
                // With 40 px rows, content y 80..120 is row index 2, and at offset 60 it sits at
                // view y 20..60.
                list.Mouse("down", 100, 30);
                list.Mouse("up", 100, 30);

                Assert.NotNull(clicked);
                Assert.Equal(2, clicked.Index);
                Assert.Equal("Charlie", ((System.Data.DataRowView)clicked.Item)["title"]);
                Assert.Equal(2, list.DataBinding.Position);
                Assert.Equal(new[] { 2 }, list.HighlightedItems);

                // The view shows the clicked row (view y 20..60) drawn with the Highlighted group
                // (yellow title), and the row after it with the Default group (red title).
                using (Bitmap view = new Bitmap(200, 100))
                {
                    // Draws the content at the current scroll position, so the bitmap shows what
                    // the 200x100 view shows.
                    using (Graphics g = Graphics.FromImage(view))
                        list.ContentImage.Draw(g, new Rectangle(0, 0, 200, 100), list.Position);
                    Assert.True(ItemsBuilderTests.CountPixels(view, new Rectangle(40, 20, 120, 40), Color.Yellow) > 20);
                    Assert.Equal(0, ItemsBuilderTests.CountPixels(view, new Rectangle(40, 20, 120, 40), Color.Red));
                    Assert.True(ItemsBuilderTests.CountPixels(view, new Rectangle(40, 60, 120, 40), Color.Red) > 20);
                }
            }
        }
    }
}
