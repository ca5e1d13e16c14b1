/*
 * Starts the example program the way its start command does, against a fresh temporary copy of its
 * data folder, and checks what it shows and what button clicks do. xUnit builds a new instance for
 * every test, so each test gets its own folder and plugin. The constructor copies the data and
 * starts the plugin. Dispose disposes it, clears the static main form and puts back the static
 * paths, because these statics are shared by every test in the process. Click feeds a press and a
 * release at a button's centre through the plugin's mouse handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valleza.Plugins.Example;
using Xunit;

namespace valleza.Plugins.Tests
{
    // The example program's start, as the README's start command runs it, over a temp copy of its data.
    public class ExampleTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own folder, so tests never read or delete
        /// another test's copy.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cfexample-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Both statics are saved before anything runs, so Dispose can restore them whatever the
        /// test changed.
        /// </summary>
        private readonly string oldStartup = CFTools.StartupPath;
        private readonly string oldAppData = CFTools.AppDataPath;
        private readonly HostStandIn host = new HostStandIn();
        private readonly ExamplePlugin plugin;

        public ExampleTests()
        {
            // The example's data folder is reached by going two folders up from TestData.Dir();
            // the copy is what the plugin may write to.
            TestData.CopyDir(Path.Combine(TestData.Dir(), "..", "..", "example", "data"), folder);
            plugin = Program.Start(host, folder);
        }

        public void Dispose()
        {
            plugin.Dispose();
            // The host handed to Program.Start sits in this static, so it is cleared to keep it
            // from reaching the next test.
            CFPlugin.s_mainForm = null;
            CFTools.StartupPath = oldStartup;
            CFTools.AppDataPath = oldAppData;
            // A failed delete is swallowed: a locked file leaves the folder behind instead of
            // failing a test that already passed.
            try { Directory.Delete(folder, true); } catch { }
        }

        private void Click(string button)
        {
            // The button is looked up by name, and its Bounds are in plugin coordinates. For
            // bounds 20,15,200,75 the click lands at (120,52).
            var bounds = plugin.buttonArray[plugin.CF_getButtonID(button)].Bounds;
            var e = new MouseEventArgs(MouseButtons.Left, 1, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2, 0);
            // The release is checked against the cursor's place on the screen.
            Cursor.Position = new System.Drawing.Point(plugin.Bounds.X + e.X, plugin.Bounds.Y + e.Y);
            plugin.CF_mousedown(plugin, e);
            plugin.CF_mouseup(plugin, e);
        }

        [Fact]
        public void Start_ShowsTheMainSectionWithItsControls()
        {
            Assert.True(plugin.Visible);
            Assert.Equal("MAIN", plugin.getSection());
            Assert.Equal(new[] { "HELLO", "HOST", "NEXT", "VOLUME", "COUNT" }, plugin.buttonArray.Select(b => b.Name).ToArray());
            Assert.Equal(new[] { "TITLE", "STATUS" }, plugin.labelArray.Select(l => l.Name).ToArray());
            Assert.Equal("Press a button", plugin.labelArray[1].Text);
            Assert.Equal(new[] { "PICTURE" }, plugin.pictureboxArray.Select(p => p.Name).ToArray());
            Assert.NotNull(plugin.BackgroundImage);
        }

        [Fact]
        public void Clicks_RunThePluginsCommandsTheHostsAndChangeTheSection()
        {
            Click("HELLO");
            Assert.Equal("Hello from the example plugin", plugin.labelArray[1].Text);
            Click("COUNT");
            Assert.Equal("Count: 1", plugin.labelArray[1].Text);
            Click("HOST");
            // HOST runs no command of its own; the command appears in the host's recorded calls
            // with state Click and -1.
            Assert.Contains("CF_Main_cmlCommand(Main.Beep, [], Click, -1)", host.Calls);

            Click("NEXT");
            Assert.Equal("PAGE2", plugin.getSection());
            // BACK exists only after NEXT has loaded PAGE2, so this also checks that the section's
            // buttons were swapped.
            Click("BACK");
            Assert.Equal("MAIN", plugin.getSection());
            // After returning, MAIN's buttons are loaded again, so COUNT has a valid ID once more.
            Assert.True(plugin.CF_getButtonID("COUNT") >= 0);
        }
    }
}
