using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using valleza.Plugins;
using Xunit;

namespace valleza.Plugins.Tests
{
    // The test plugin, recording the CML commands its controls send it.
    internal class ControlsPlugin : CorePlugin
    {
        /// <summary>
        /// Each entry is "command|p1,p2"; a null parameter array is recorded as nothing after the
        /// bar.
        /// </summary>
        public readonly List<string> Commands = new List<string>();

        public override bool CF_pluginCMLCommand(string command, string[] strparams, CF_ButtonState state, bool rear)
        {
            Commands.Add(command + "|" + string.Join(",", strparams ?? new string[0]));
            // Returning true reports every command as handled.
            return true;
        }

        /// <summary>
        /// Lets a test paint the form itself into any Graphics, with the clip rectangle it chooses.
        /// </summary>
        public void PaintTo(Graphics g, Rectangle clip) { OnPaint(new PaintEventArgs(g, clip)); }
    }

    // The controls inside a plugin form on the host stand-in, over a temp copy of tests/data.
    public class ControlsTests : PluginFixture
    {
        /// <summary>
        /// The fixture's started plugin, cast to the type handed to the base constructor.
        /// </summary>
        private ControlsPlugin plugin => (ControlsPlugin)started;

        public ControlsTests() : base(new ControlsPlugin()) { }

        // Runs the message loop (timers) until the condition holds or the time is up.
        private static bool Pump(Func<bool> done, int ms)
        {
            Stopwatch w = Stopwatch.StartNew();
            // DoEvents runs pending timer ticks and paints; the short sleep keeps the loop from
            // spinning at full speed.
            while (!done() && w.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(5); }
            // Checked once more after the loop, so a condition met right at the time limit still
            // counts.
            return done();
        }

        private static void Call(Control c, string method, object args)
        {
            // Finds Control's non-public handler taking exactly the argument's type and invokes
            // it, so tests can feed mouse, key and click events without real input.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(c, new[] { args });
        }

        private static void SaveImage(string file, Color color, int size)
        {
            using (Bitmap b = new Bitmap(size, size))
            {
                // A single-colour square saved as JPEG, so lookups that compare sizes see the
                // pixel size passed in.
                using (Graphics g = Graphics.FromImage(b)) g.Clear(color);
                b.Save(file, ImageFormat.Jpeg);
            }
        }

        /// <summary>
        /// Each channel within 40 of the wanted colour, leaving room for JPEG compression and
        /// scaling.
        /// </summary>
        private static bool Near(Color c, Color want) { return Math.Abs(c.R - want.R) < 40 && Math.Abs(c.G - want.G) < 40 && Math.Abs(c.B - want.B) < 40; }

        private CFControls.CFListView SongList(params CFControls.CFListViewItem[] items)
        {
            // Items go into the skin's SONGS list already on the form, so its size and row metrics
            // come from the skin.
            CFControls.CFListView list = plugin.listviewArray[0];
            foreach (CFControls.CFListViewItem item in items) list.Items.Add(item);
            return list;
        }

        /// <summary>
        /// Text doubles as value; the last argument is false, unlike the folder items built with
        /// true.
        /// </summary>
        private static CFControls.CFListViewItem Item(string text) { return new CFControls.CFListViewItem(text, text, -1, false); }

        // ---- label ----

        [Fact]
        public void Label_ScrollsATextLongerThanItsWidth()
        {
            CFControls.CFLabel label = plugin.labelArray[0];
            // Each test gives the label its own scroller, set before the text so the new text is
            // the one scrolled.
            label.scroller = new CFControls.CFLabelScroller(plugin, label, true, 0);
            plugin.Show();
            string text = new string('W', 80) + " the end";
            // The label shows Media.Title: the plugin's own text updates keep the same text.
            host.CMLTexts["Media.Title"] = text;

            label.Text = text;
            string first = label.Text;

            // The text is wider than the label, so scrolling starts as soon as it is set.
            Assert.True(label.isScrolling);
            // The first shown text must change within two seconds, which only the scroller's timer
            // does.
            Assert.True(Pump(() => label.Text != first, 2000));
            // The marquee drops leading characters.
            Assert.EndsWith(label.Text.TrimEnd(), first.TrimEnd());
            Assert.True(label.Text.Length < first.Length);
        }

        [Fact]
        public void Label_SlidingWithoutADelay_ShowsItsTruncatedTextAgainAfterItsPass()
        {
            CFControls.CFLabel label = plugin.labelArray[0];
            label.scroller = new CFControls.CFLabelScroller(plugin, label, false, 0);
            plugin.Show();
            // Sixteen W's just overflow the label, so the first text shown is cut with an
            // ellipsis.
            string text = new string('W', 16);          // a little wider than the label
            host.CMLTexts["Media.Title"] = text;

            label.Text = text;
            string truncated = label.Text;
            Assert.EndsWith("...", truncated);
            // The three waits follow the pass in order: full text, then a blank, then the cut text
            // again.
            Assert.True(Pump(() => label.Text == text, 2000));   // slides, showing the whole text
            Assert.True(Pump(() => label.Text == "", 10000));    // snaps back and blanks
            Assert.True(Pump(() => label.Text == truncated, 1500));
        }

        // ---- list view ----

        [Fact]
        public void ListView_ShowsAndPagesItsItems()
        {
            CFControls.CFListView list = SongList(Item("Alpha"), Item("Beta"), Item("Gamma"), Item("Delta"), Item("Epsilon"), Item("Zeta"));
            list.SelectBarColor = Color.Red;
            list.SelectedIndex = 0;
            int lines = list.MaxLines;
            // Six items are enough for a page jump only if a page holds fewer than five rows.
            Assert.True(lines > 0 && lines < 5);

            list.pageDown();

            // Worked: with 3 rows per page one page down from 0 lands on 4, and the top line moves
            // there too.
            Assert.Equal(lines + 1, list.SelectedIndex);
            Assert.Equal(lines + 1, list.TopLine);
            using (Bitmap b = new Bitmap(list.Width, list.Height))
            using (Graphics g = Graphics.FromImage(b))
            {
                // Rendered straight into the bitmap, without a form paint.
                list.RenderPaint(new Rectangle(0, 0, list.Width, list.Height), g, true);
                // The selection bar (SelectBarColor, read under its RenderPaint name) on the first row.
                Assert.True(b.GetPixel(list.Width / 2, 2).R > 150);
            }
        }

        [Fact]
        public void ListView_QuickSearchesByTypedLetterOrDigit()
        {
            // Indices 0..4: "1999", "2 Become 1", "Abba", "Cream", "The Doors".
            CFControls.CFListView list = SongList(Item("1999"), Item("2 Become 1"), Item("Abba"), Item("Cream"), Item("The Doors"));

            Call(list, "OnKeyDown", new KeyEventArgs(Keys.C));
            // The search is awaited by pumping, since its selection may only land after the
            // message loop runs.
            Assert.True(Pump(() => list.SelectedIndex == 3, 2000));
            // "The " is skipped: D finds The Doors.
            Call(list, "OnKeyDown", new KeyEventArgs(Keys.D));
            Assert.True(Pump(() => list.SelectedIndex == 4, 2000));
            // A digit key searches its digit, not the key's name ("D2").
            Call(list, "OnKeyDown", new KeyEventArgs(Keys.D2));
            // D2 selects "2 Become 1" at index 1, not "1999" at index 0.
            Assert.True(Pump(() => list.SelectedIndex == 1, 2000));
        }

        [Fact]
        public void ListView_GoesIntoAFolderAndBack()
        {
            CFControls.CFListView list = SongList(new CFControls.CFListViewItem("Music", "/music", -1, true), Item("Song"));
            string opened = null;
            // The handler stands in for a caller opening a folder: it reads the tapped item's
            // value and fills the list with the folder's contents.
            list.SingleClick += (s, e) =>
            {
                opened = list.AbsoluteItem.Value;
                list.ClearList();
                list.Items.Add(Item("Inner song"));
            };

            // A tap on the first row.
            MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0);
            Call(list, "OnMouseDown", tap);
            Call(list, "OnMouseUp", tap);

            Assert.Equal("/music", opened);
            // One back level was stored when the folder opened; goBack takes it off again.
            Assert.Equal(1, list.backCount());
            Assert.Equal("Inner song", ((CFControls.CFListViewItem)list.Items[0]).Text);

            list.goBack();
            Assert.Equal(0, list.backCount());
        }

        [Fact]
        public void ListView_AHighlightLongerThanTheSelectedText_StillDrawsTheRowsBelow()
        {
            CFControls.CFListView list = SongList(Item("Ab"), Item("Cd"));
            list.SelectHighlightText = "Abc";
            list.SelectedIndex = 0;
            using (Bitmap b = new Bitmap(list.Width, list.Height))
            using (Graphics g = Graphics.FromImage(b))
            {
                list.RenderPaint(new Rectangle(0, 0, list.Width, list.Height), g, true);
                // "Cd" on the transparent second row, below the selection bar.
                bool drawn = false;
                // The bitmap starts fully transparent, so any pixel with alpha over 200 in the
                // second row means the row was drawn.
                for (int x = 0; x < 80; x++) for (int y = list.RowSize + 2; y < 2 * list.RowSize; y++) drawn |= b.GetPixel(x, y).A > 200;
                Assert.True(drawn);
            }
        }

        private Color ArtOf(CFControls.CFListView list)
        {
            // Art browsing shows one tile the size of the whole list, so the sampled pixel falls
            // in the first item's art.
            list.ArtBrowse = true;
            list.ArtSize = new Size(list.Width, list.Height);
            list.SelectedIndex = 0;
            using (Bitmap b = new Bitmap(list.Width, list.Height))
            using (Graphics g = Graphics.FromImage(b))
            {
                list.RenderPaint(new Rectangle(0, 0, list.Width, list.Height), g, true);
                // Inside the art box of the first tile (23% / 12% in, 61% of the cell).
                return b.GetPixel(list.Width * 23 / 100 + 8, list.Height * 12 / 100 + 8);
            }
        }

        [Fact]
        public void ListView_ShowsAFoldersArt()
        {
            string folder = Path.Combine(startup, "Music", "Album");
            // The folder item's value is this folder, whose folder.jpg is the only image
            // available.
            Directory.CreateDirectory(folder);
            SaveImage(Path.Combine(folder, "folder.jpg"), Color.Red, 40);
            CFControls.CFListView list = SongList(new CFControls.CFListViewItem("Album", folder, -1, true));

            Assert.True(Near(ArtOf(list), Color.Red));
        }

        [Fact]
        public void ListView_Art_AlbumJpgIsTakenFromTheFolderItselfTheLargestOne()
        {
            string folder = Path.Combine(startup, "Music", "Album");
            Directory.CreateDirectory(folder);
            // Blue decoys: a matching image in the parent folder and a smaller one inside the
            // folder; only the large lime image may be shown.
            SaveImage(Path.Combine(startup, "Music", "AlbumParent.jpg"), Color.Blue, 40);
            SaveImage(Path.Combine(folder, "AlbumSmall.jpg"), Color.Blue, 4);
            SaveImage(Path.Combine(folder, "AlbumLarge.jpg"), Color.Lime, 80);
            CFControls.CFListView list = SongList(new CFControls.CFListViewItem("Album", folder, -1, true));

            Assert.True(Near(ArtOf(list), Color.Lime));
        }

        [Fact]
        public void ListView_Art_AVideoTakesItsLocalCoverUnlessIgnored()
        {
            string video = Path.Combine(startup, "clip.avi");
            // An empty .avi is enough: only its name and the clip.jpg beside it matter.
            File.WriteAllText(video, "");
            SaveImage(Path.Combine(startup, "clip.jpg"), Color.Red, 40);
            CFControls.CFListView list = SongList(new CFControls.CFListViewItem("Clip", video, -1, false));

            Assert.True(Near(ArtOf(list), Color.Red));
            list.IgnoreLocalCover = true;
            // With local covers ignored, the red clip.jpg must no longer appear.
            Assert.False(Near(ArtOf(list), Color.Red));
        }

        [Fact]
        public void ListView_WritesItsDefaultSettingsFileWhenAbsent()
        {
            // Removed first so constructing the list must write the file again.
            File.Delete(CFPath.SystemThrowScrollingFile);

            CFControls.CFListView list = new CFControls.CFListView();

            Assert.NotNull(list.Items);
            // The file written back has SCROLLING as its root element.
            Assert.Equal("SCROLLING", System.Xml.Linq.XDocument.Load(CFPath.SystemThrowScrollingFile).Root.Name.LocalName);
        }

        // The list raises its events under other names than the ones handlers subscribe to;
        // both must reach the same handlers.
        [Fact]
        public void ListView_SelectionRaisesTheSubscribedEvent()
        {
            CFControls.CFListView list = SongList(Item("Alpha"), Item("Beta"));
            int changed = 0;
            list.SelectedIndexChanged += (s, e) => changed++;

            list.SelectedIndex = 1;

            Assert.Equal(1, list.SelectedIndex);
            // Exactly one: setting the index raises the subscribed handler once, not once per
            // event name.
            Assert.Equal(1, changed);
        }

        [Fact]
        public void Label_DownAndClickReachTheirHandlers()
        {
            // A bare label, not placed on the form, is enough to check its events.
            CFControls.CFLabel label = new CFControls.CFLabel();
            int down = 0, click = 0;
            label.LabelDown += (s, e) => down++;
            label.LabelClick += (s, e) => click++;
            MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

            label.fireDown(args);
            label.fireClick(args);

            Assert.Equal(1, down);
            Assert.Equal(1, click);
        }

        // ---- gesture area ----

        // Draws a stroke through the given corners (0..100 square, scaled into the area).
        private static void Stroke(CFControls.CFGestureArea area, Rectangle r, params int[] xy)
        {
            // Worked: on a 240x240 area the 0..100 square maps to 20..220, so (0, 100) is the
            // point (20, 220).
            Func<int, int, Point> at = (x, y) => new Point(r.X + 20 + x * (r.Width - 40) / 100, r.Y + 20 + y * (r.Height - 40) / 100);
            area.gestureDown(at(xy[0], xy[1]));
            // Each segment between two given corners is walked in ten equal steps.
            for (int c = 2; c < xy.Length; c += 2)
                for (int s = 1; s <= 10; s++)
                    area.gestureMove(at(xy[c - 2] + (xy[c] - xy[c - 2]) * s / 10, xy[c - 1] + (xy[c + 1] - xy[c - 1]) * s / 10));
            area.gestureUp();
        }

        [Fact]
        public void GestureArea_AStrokeGivesItsLettersCommand()
        {
            Rectangle r = new Rectangle(0, 0, 240, 240);
            CFControls.CFGestureArea area = new CFControls.CFGestureArea(plugin, r);
            area.CMLAction = "CorePlugin.Letter";
            try
            {
                Assert.True(area.Enabled);

                // Top-left down to bottom-left, then right to bottom-right: an L shape.
                Stroke(area, r, 0, 0, 0, 100, 100, 100);

                Assert.True(Pump(() => plugin.Commands.Count > 0, 2000));
                // The recognised letter is sent as the only parameter of the area's CML action.
                Assert.Equal("CorePlugin.Letter|L", plugin.Commands[0]);
                Assert.True(CFControls.graffitiStylusWasDown);
            }
            finally
            {
                area.Dispose();
                // The stylus flag is static, so it is cleared for the next test even when an
                // assertion fails.
                CFControls.graffitiStylusWasDown = false;
            }
        }

        // ---- gauge, panel, visualisation ----

        [Fact]
        public void Gauge_DrawsItsNeedleUpToItsValue()
        {
            CFControls.CFGauge gauge = plugin.gaugeArray[0];
            // The skin's angles (135, 270) are kept on the form scaled x2.
            Assert.Equal(new[] { 135, 270 }, new[] { gauge.arcstart, gauge.sweep });
            // The angles and range are replaced so the needle position is easy to work out: 50 of
            // 0..100 over 180 degrees from 90.
            gauge.arcstart = 90;
            gauge.sweep = 180;
            gauge.minvalue = 0;
            gauge.maxvalue = 100;
            gauge.color1 = Color.Red;
            plugin.CF_setGauge("Speed", 50);
            Rectangle b = gauge.Bounds;
            // Sampled half a needle width inside the radius, on the middle of the drawn ring.
            int r = gauge.needleradius - gauge.needlewidth / 2;
            // Centre in form coordinates: the gauge's position, plus the gauge area's offset
            // inside it, plus the radius.
            Point centre = new Point(b.X + gauge.GaugeBounds.X + gauge.needleradius, b.Y + gauge.GaugeBounds.Y + gauge.needleradius);

            using (Bitmap bmp = new Bitmap(plugin.Width, plugin.Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                // The gauge is drawn by the form's paint, clipped to the gauge's bounds.
                plugin.PaintTo(g, b);

                // From six o'clock clockwise to nine o'clock (half of 180 degrees): the ring is
                // drawn at half past seven, not at twelve or at three o'clock.
                Func<double, Color> ringAt = deg => bmp.GetPixel(centre.X + (int)(r * Math.Cos(deg * Math.PI / 180)), centre.Y + (int)(r * Math.Sin(deg * Math.PI / 180)));
                // Screen angles run clockwise with y down, so 135 degrees lies between 90 (six
                // o'clock) and 180 (nine o'clock).
                Assert.True(Near(ringAt(135), Color.Red));
                Assert.True(Near(ringAt(270), Color.Black));
                Assert.True(Near(ringAt(0), Color.Black));
            }
        }

        [Fact]
        public void Panel_TakesASnapshotOfWhatIsUnderIt()
        {
            CFControls.CFPanel panel = plugin.panelArray[0];
            panel.PreRenderPreviousImage = true;
            // Showing the form and running the loop lets it paint before the snapshot is taken.
            plugin.Show();
            Application.DoEvents();

            panel.ControlSnapShot();

            Assert.NotNull(panel.PreRender);
            // The snapshot matches the panel's size, not the form's.
            Assert.Equal(panel.Bounds.Size, panel.PreRender.Size);
        }

        [Fact]
        public void Vis_AClickSendsTheVisualCommand()
        {
            CFControls.CFVis vis = new CFControls.CFVis();
            plugin.Controls.Add(vis);

            // A click on the inner picture box is what sends the command.
            Call(vis.picVis, "OnClick", EventArgs.Empty);

            // Polled because the command reaches the host only after the message loop runs.
            Assert.True(Pump(() => host.Calls.Contains("CF_Main_systemCommands(VISUAL, , , , )"), 3000));
        }
    }
}
