using System;
using System.Windows.Forms;

namespace valleza.Plugins.Example
{
    /// <summary>
    /// Does the host's part and no more: paths, the host stand-in, the main skin and language,
    /// then the example plugin's start and the message loop. Every call the plugin makes to the
    /// host is printed as it comes.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            HostStandIn host = new HostStandIn();
            ExamplePlugin plugin = Start(host, AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));

            int printed = 0;
            Timer trace = new Timer { Interval = 200 };
            trace.Tick += delegate { for (; printed < host.Calls.Count; printed++) Console.WriteLine("host: " + host.Calls[printed]); };
            trace.Start();

            Application.Run(plugin);
        }

        /// <summary>Starts the example plugin on the host, with the skins and languages in folder.</summary>
        public static ExamplePlugin Start(HostStandIn host, string folder)
        {
            CFTools.StartupPath = folder;
            CFTools.AppDataPath = CFTools.CombinePath(folder, "AppData");

            CFPlugin.s_mainForm = host;
            SkinReader.Load(host.CF_Main_getConfigSetting(CF_ConfigSettings.Skin), new[] { 800 }, new[] { 480 }, 0, 0);
            LanguageReader.ReadLang(host.CF_Main_getConfigSetting(CF_ConfigSettings.Language));

            ExamplePlugin plugin = new ExamplePlugin();
            host.AddPlugin("Example", plugin);
            plugin.CF_pluginInit();
            plugin.CF_localskinsetup();
            plugin.CF_pluginShow();
            return plugin;
        }
    }
}
