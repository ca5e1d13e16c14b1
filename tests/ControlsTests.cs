using System;
using System.IO;
using System.Windows.Forms;
using valleza.Plugins;
using Xunit;

namespace valleza.Plugins.Tests
{
    public class ControlsTests
    {
        // The list raises its events under other names than the ones handlers subscribe to;
        // both must reach the same handlers.
        [Fact]
        public void ListView_SelectionRaisesTheSubscribedEvent()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ctltest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "System"));
            string saved = CFTools.AppDataPath;
            CFTools.AppDataPath = dir;
            try
            {
                File.WriteAllText(CFPath.SystemThrowScrollingFile, "<SCROLLING><QUICKSEARCH>true</QUICKSEARCH></SCROLLING>");
                CFControls.CFListView list = new CFControls.CFListView();
                list.Items.Add(new CFControls.CFListViewItem("Alpha", "a", -1, false));
                list.Items.Add(new CFControls.CFListViewItem("Beta", "b", -1, false));
                int changed = 0;
                list.SelectedIndexChanged += (s, e) => changed++;

                list.SelectedIndex = 1;

                Assert.Equal(1, list.SelectedIndex);
                Assert.Equal(1, changed);
            }
            finally
            {
                CFTools.AppDataPath = saved;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Label_DownAndClickReachTheirHandlers()
        {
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
    }
}
