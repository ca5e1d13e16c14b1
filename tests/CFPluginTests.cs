using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using valleza.Plugins;
using Xunit;

// CFPlugin, SkinReader and CFTools keep static state (host, skins, paths), and libgdiplus crashes when
// tests draw text on several threads at once, so the tests run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valleza.Plugins.Tests
{
    // The plugin the tests drive: the plainest subclass, starting like a real plugin does.
    internal class CorePlugin : CFPlugin
    {
        /// <summary>
        /// The tests read PAGE1's controls without building them themselves, so they rely on this
        /// start-up having run on the fixture's instance.
        /// </summary>
        public override void CF_pluginInit()
        {
            // Runs before the section: the skin, language and config assertions below all follow
            // from this call, and the section's controls come from the skin it opens.
            CF3_initPlugin("CorePlugin", true);
            CF3_initSection("PAGE1");
        }

        /// <summary>
        /// Public wrappers over CFPlugin's protected readers and CF3_/CF_ helpers, so the tests can
        /// reach them from outside the class.
        /// </summary>
        public SkinReader SkinReaderOf => pluginSkinReader;
        public LanguageReader Lang => pluginLang;
        public ConfigReader Config => pluginConfig;
        public void InitSection(string id) { CF3_initSection(id); }
        public void CreateButton(string name, MouseEventHandler click) { CF3_createButton(name, click); }
        public void CreateLabel(string name) { CF3_createLabel(name); }
        public void MainControlsCreate() { CF3_mainControlsCreate(); }
        public void MainControlsRestore() { CF3_mainControlsRestore(); }
        public Image IconImage(string icon) { return CF_getIconImage(icon); }
        public void LoadImages(string off, string down) { CF_loadImages(off, down); }
        public void Log(string msg) { CF_writePluginLog(msg, false); }
    }

    // CFPlugin's start-up and section jobs, with the host stand-in as the host, over a temp copy of
    // tests/data as StartupPath and AppDataPath.
    public class CFPluginTests : PluginFixture
    {
        /// <summary>
        /// The fixture's started plugin, cast back to the type handed to the base constructor so
        /// the wrappers above are reachable.
        /// </summary>
        private CorePlugin plugin => (CorePlugin)started;

        public CFPluginTests() : base(new CorePlugin()) { }

        /// <summary>
        /// Projects controls to their names in array order, so Assert.Equal checks both which
        /// controls exist and the order the section built them in.
        /// </summary>
        private static string[] Names<T>(T[] controls, Func<T, string> name)
        {
            return controls.Select(name).ToArray();
        }

        [Fact]
        public void InitPlugin_OpensItsSkinLanguageAndDefaultConfig()
        {
            Assert.NotNull(plugin.SkinReaderOf);
            // The skin folder is Plugins/CorePlugin/Skins/<SKIN> under the start-up path, with
            // "Clean" being the SKIN value the default config holds.
            Assert.Equal(CFTools.CombinePath(startup, "Plugins", "CorePlugin", "Skins", "Clean"), plugin.CF_params.pluginSkinPath);
            // Both display names come from the language file: the next test renames that file and
            // still gets "Core Plugin".
            Assert.Equal("Core Plugin", plugin.CF_params.displayName);
            Assert.Equal("Core Settings", plugin.CF_params.settingsDisplayName);

            // No config.xml shipped with the plugin: the default is written where the reader looks.
            string config = CFTools.CombinePath(startup, "AppData", "Plugins", "CorePlugin", "config.xml");
            // The config lives under AppData/Plugins/CorePlugin, not next to the plugin's own
            // files, and init writes it when it is missing.
            Assert.Equal(config, plugin.CF_params.pluginConfigFile);
            Assert.True(File.Exists(config));
            Assert.Equal("Clean", plugin.Config.ReadField("/APPCONFIG/SKIN"));
            Assert.Equal("English", plugin.Config.ReadField("/APPCONFIG/APPLANG"));
        }

        [Fact]
        public void InitPlugin_WithOnlyANonEnglishLanguageFile_OpensItAndReadsItsConfig()
        {
            string languages = CFTools.CombinePath(startup, "Plugins", "CorePlugin", "Languages");
            // After the rename no English.xml is left, so init must fall back to the only language
            // file it finds.
            File.Move(CFTools.CombinePath(languages, "English.xml"), CFTools.CombinePath(languages, "Deutsch.xml"));
            // A second instance on the same folders; the using block disposes it so it does not
            // outlive the test.
            using (CorePlugin german = new CorePlugin())
            {
                // Constructing a plugin does not start it, so init is called here by hand.
                german.CF_pluginInit();
                Assert.Equal(CFTools.CombinePath(languages, "Deutsch.xml"), german.CF_params.pluginLanguageFile);
                Assert.Equal("Core Plugin", german.CF_params.displayName);
                Assert.Equal("Clean", german.Config.ReadField("/APPCONFIG/SKIN"));
            }
        }

        [Fact]
        public void InitSection_BuildsTheSectionFromTheSkinAndASecondReplacesIt()
        {
            Assert.Equal(new[] { "PLAY", "VOLUME" }, Names(plugin.buttonArray, b => b.Name));
            // Plugin skin 640x480 on a 1280x720 screen: x2 and x1.5.
            Assert.Equal(new Rectangle(20, 15, 200, 75), plugin.buttonArray[0].Bounds);
            // The CML action is copied from the skin's description of PLAY.
            Assert.Equal("CorePlugin.Play", plugin.buttonArray[0].CMLAction);
            Assert.True(plugin.buttonArray[1].sliderControl);
            Assert.Equal(new[] { "TITLE" }, Names(plugin.labelArray, l => l.Name));
            Assert.Equal(new[] { "COVER" }, Names(plugin.pictureboxArray, p => p.Name));
            Assert.Single(plugin.picturebox2Array);
            Assert.Equal(new[] { "POS" }, Names(plugin.positionindicatorArray, p => p.Name));
            Assert.Equal(new[] { "SPEED" }, Names(plugin.gaugeArray, g => g.Name));
            Assert.Equal(new[] { "BOX" }, Names(plugin.panelArray, p => p.Name));
            Assert.Equal(new[] { "SONGS" }, Names(plugin.listviewArray, l => l.Name));
            Assert.Equal(new[] { "BROWSE" }, Names(plugin.advancedlistArray, l => l.Name));
            Assert.NotNull(plugin.BackgroundImage);
            // The PAGE1 form size follows the same scaling: 320x240 in the skin gives 320*2=640 by
            // 240*1.5=360.
            Assert.Equal(new Size(640, 360), plugin.Size);

            // A second section replaces the first instead of adding to it: every array is rebuilt
            // from PAGE2 alone.
            plugin.InitSection("PAGE2");

            Assert.Equal(new[] { "BACK" }, Names(plugin.buttonArray, b => b.Name));
            Assert.Empty(plugin.labelArray);
            Assert.Empty(plugin.gaugeArray);
            Assert.Empty(plugin.listviewArray);
            // Nothing of the first section stays on the form.
            Assert.Empty(plugin.Controls.OfType<CFControls.CFPictureBox2>());
        }

        [Fact]
        public void LoadImages_WithoutAnOffImage_StillScalesAndTakesTheDownImage()
        {
            plugin.LoadImages(null, CFTools.CombinePath(plugin.CF_params.pluginSkinPath, "images", "page.png"));
            Assert.Null(plugin.BackgroundImage);
            Assert.Equal(new Size(64, 36), plugin.pagepressedbackground.Size);   // 32x24, x2 and x1.5
        }

        [Fact]
        public void CreateButton_FromCode_TakesTheSkinDescriptionAndTheHandler()
        {
            // With button loading off, InitSection skips the skin's buttons, so the only button is
            // the one made from code below.
            plugin.CF_displayHooks.loadControl.buttons = false;
            plugin.InitSection("PAGE1");
            Assert.Empty(plugin.buttonArray);

            // "Play" finds the skin's "PLAY", and the control is named in upper case, so the
            // lookup ignores case.
            plugin.CreateButton("Play", (s, e) => { });
            plugin.CreateLabel("Title");

            CFControls.CFButton play = plugin.buttonArray.Single();
            Assert.Equal("PLAY", play.Name);
            Assert.Equal(new Rectangle(20, 15, 200, 75), play.Bounds);
            Assert.True(play.HasClick);
            // A code handler replaces the skin's CML action.
            Assert.Equal("", play.CMLAction);
            // Labels were still loaded from the skin, so the code-made label joins TITLE: two in
            // all.
            Assert.Equal(2, plugin.labelArray.Length);
        }

        [Fact]
        public void RuntimeUpdates_SetTextSliderIndicatorAndGauge()
        {
            // The label reads its text from the host's Media.Title, so setting it there is what
            // the update below picks up.
            host.CMLTexts["Media.Title"] = "Song";
            // Set before CF_updateCMLText so the update refreshes label and button texts rather
            // than skipping them.
            plugin.rebuildLabelsButtons = true;
            plugin.CF_updateCMLText();
            Assert.Equal("Song", plugin.labelArray[0].Text);

            // Names are matched without regard to case: "Volume" reaches the VOLUME slider and
            // "Pos" the POS indicator.
            plugin.CF_setSlider("Volume", 40);
            Assert.Equal(40, plugin.buttonArray[1].sliderValue);
            // Only the current position, 3, is asserted; the 5 is passed but not checked.
            plugin.CF_setPositionIndicator("Pos", 5, 3);
            Assert.Equal(3, plugin.positionindicatorArray[0].currentposition);
            plugin.CF_setGauge("Speed", 120);
            Assert.Equal(120, plugin.gaugeArray[0].currentposition);
        }

        [Fact]
        public void MainControls_SendTheSectionsControlSetsToTheHost()
        {
            // Creating the section's main controls first removes the RADIO set and then creates
            // NOWPLAYING with False.
            plugin.MainControlsCreate();
            Assert.Contains("CF_Main_mainControlsRemove(, [RADIO])", host.Calls);
            Assert.Contains("CF_Main_mainControlsCreate(, [NOWPLAYING], False)", host.Calls);

            // Cleared so the restore's calls are checked on their own.
            host.Calls.Clear();
            // Restore undoes the create: NOWPLAYING is removed and RADIO is created again, this
            // time with True.
            plugin.MainControlsRestore();
            Assert.Contains("CF_Main_mainControlsRemove(, [NOWPLAYING])", host.Calls);
            Assert.Contains("CF_Main_mainControlsCreate(, [RADIO], True)", host.Calls);
        }

        [Fact]
        public void GetIconImage_ResolvesASkinIconAndScalesIt()
        {
            // Worked: an 8x8 skin icon scaled x2 and x1.5 gives the 16x12 asserted.
            Image icon = plugin.IconImage("Play");
            Assert.Equal(new Size(16, 12), icon.Size);
        }

        [Fact]
        public void SystemCommand_OnARearScreenNamesThatScreen()
        {
            // On the front screen an empty argument goes to the host empty.
            plugin.CF_systemCommand(CF_Actions.CLICKSOUND, "");
            plugin.CF_displayHooks.rearScreen = true;
            plugin.CF_displayHooks.displayNumber = 2;
            // Worked: display number 2 is sent as "rearscreen1", so the host gets a screen name
            // one below the display number.
            plugin.CF_systemCommand(CF_Actions.CLICKSOUND, "");
            // An argument the plugin passes in is sent unchanged, even while the rear-screen hook
            // is set.
            plugin.CF_systemCommand(CF_Actions.CLICKSOUND, "frontscreen");

            Assert.Equal(new[] {
                "CF_Main_systemCommands(CLICKSOUND, , , , )",
                "CF_Main_systemCommands(CLICKSOUND, rearscreen1, , , )",
                "CF_Main_systemCommands(CLICKSOUND, frontscreen, , , )" }, host.Calls.ToArray());
        }

        [Fact]
        public void HostCommands_ReachThePluginAndHostEventsAreRaised()
        {
            // "<plugin>.CML.ChangeSection" is routed by the host and taken by the plugin itself.
            Assert.True(CFPlugin.s_mainForm.CF_Main_cmlCommand("CorePlugin.CML.ChangeSection", new[] { "PAGE2" }, CF_ButtonState.Click, -1));
            Assert.Equal("BACK", plugin.buttonArray.Single().Name);

            int raised = 0;
            // One handler on each event, so a count of 2 shows each was raised exactly once.
            plugin.NextTrack += (s, e) => raised++;
            plugin.PluginEvent += (s, e) => raised++;
            plugin.CF_fireNextTrack();
            plugin.CF3_raisePluginEvent(new CFPlugin.CFPluginEventArgs("CorePlugin", "Done", ""));
            Assert.Equal(2, raised);
        }

        [Fact]
        public void Dialogs_GoThroughTheHost()
        {
            host.DialogAnswer = DialogResult.Yes;
            host.DialogResultValue = "42";
            string value, text;
            Assert.Equal(DialogResult.Yes, plugin.CF_systemDisplayDialog(CF_Dialogs.NumberPad, "Number?", out value, out text));
            Assert.Equal("42", value);
            // A plain message goes to the host as an OkBox dialog, recorded after the NumberPad
            // call.
            plugin.CF_displayMessage("Hello");
            Assert.Equal(new[] { "CF_Main_displayDialog(NumberPad, Number?, 1)", "CF_Main_displayDialog(OkBox, Hello, 1)" }, host.Calls.ToArray());
        }

        [Fact]
        public void PluginLog_IsWrittenUnderThePluginsFolder()
        {
            plugin.Log("hello log");
            string log = CFTools.CombinePath(startup, "AppData", "Plugins", "Coreplugin", "runtime.log");
            Assert.Contains("hello log", File.ReadAllText(log));
        }
    }
}
