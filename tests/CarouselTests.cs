using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using valleza.Plugins;
using Xunit;

namespace valleza.Plugins.Tests
{
    // The carousel itself is WPF, which does not run here; what runs is the rest of the form, whose
    // mouse path also serves the carousel (OnCarouselMouseDown/Up go through CF_mousedown/up).
    public class CarouselTests
    {
        // A form without WPF: the carousel parts of the mouse path stay apart, so a press selects
        // the button under it and the release lets it go.
        [Fact]
        public void MouseDownAndUp_ReachTheButtonWithoutWpf()
        {
            string startup = Path.Combine(Path.GetTempPath(), "carousel-" + Guid.NewGuid().ToString("N"));
            CopyDir(DataDir(), startup);
            string oldStartup = CFTools.StartupPath, oldAppData = CFTools.AppDataPath;
            CFTools.StartupPath = startup;
            CFTools.AppDataPath = Path.Combine(startup, "AppData");
            CorePlugin plugin = new CorePlugin();
            try
            {
                Assert.True(SkinReader.Load("TestSkin", new[] { 1280 }, new[] { 720 }, 0, 0));
                new HostStandIn().AddPlugin("CorePlugin", plugin);
                plugin.CF_pluginInit();

                // PLAY is at 20;15;200;75 on the scaled form.
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 30, 30, 0);
                plugin.CF_mousedown(plugin, e);
                Assert.True(plugin.buttonSelected);
                Assert.Equal("PLAY", plugin.currButton.Name);

                plugin.CF_mouseup(plugin, e);
                Assert.False(plugin.buttonSelected);
            }
            finally
            {
                plugin.Dispose();
                CFPlugin.s_mainForm = null;
                CFTools.StartupPath = oldStartup;
                CFTools.AppDataPath = oldAppData;
                try { Directory.Delete(startup, true); } catch { }
            }
        }

        private static string DataDir([CallerFilePath] string file = "")
        {
            return Path.Combine(Path.GetDirectoryName(file), "data");
        }

        private static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }
    }
}
