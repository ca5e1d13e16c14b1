using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

namespace valleza.Plugins.Tests
{
    // The data under tests/data, and temp copies of it that serve as StartupPath and AppDataPath.
    internal static class TestData
    {
        public static string Dir([CallerFilePath] string file = "")
        {
            return Path.Combine(Path.GetDirectoryName(file), "data");
        }

        public static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }
    }

    // A plugin started as CorePlugin on the host stand-in, over a temp copy of tests/data with the
    // main skin TestSkin on a 1280x720 screen.
    public abstract class PluginFixture : IDisposable
    {
        protected readonly string startup = Path.Combine(Path.GetTempPath(), "cftest-" + Guid.NewGuid().ToString("N"));
        private readonly string oldStartup = CFTools.StartupPath;
        private readonly string oldAppData = CFTools.AppDataPath;
        protected readonly HostStandIn host = new HostStandIn();
        protected readonly CFPlugin started;

        protected PluginFixture(CFPlugin plugin)
        {
            TestData.CopyDir(TestData.Dir(), startup);
            CFTools.StartupPath = startup;
            CFTools.AppDataPath = Path.Combine(startup, "AppData");
            Assert.True(SkinReader.Load("TestSkin", new[] { 1280 }, new[] { 720 }, 0, 0));

            started = plugin;
            host.AddPlugin("CorePlugin", plugin);
            plugin.CF_pluginInit();
        }

        public void Dispose()
        {
            started.Dispose();
            CFPlugin.s_mainForm = null;
            CFTools.StartupPath = oldStartup;
            CFTools.AppDataPath = oldAppData;
            try { Directory.Delete(startup, true); } catch { }
        }
    }
}
