/*
 * Tests for the skin, language and path readers, run against a fresh copy of the test data that is
 * swapped in as the program's startup folder. The readers keep their state in static members, so
 * the constructor and Dispose wrap every test: copy the data, point CFTools.StartupPath at the
 * copy, load TestSkin at 1280x720, and afterwards restore the old path and delete the copy. xUnit
 * creates a new instance for each test, so each test sees a freshly loaded skin. The tests that
 * change the culture, the AppData path or a skin file put things back or work only on the
 * temporary copy.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using valleza.Plugins;
using Xunit;

namespace valleza.Plugins.Tests
{
    // Skin, language and path readers over a temp copy of tests/data as StartupPath.
    public class SkinReaderTests : IDisposable
    {
        private readonly string startup;
        /// <summary>
        /// Captured in the field initializer, before the constructor overwrites StartupPath, so
        /// Dispose can put the original value back.
        /// </summary>
        private readonly string oldStartup = CFTools.StartupPath;

        public SkinReaderTests()
        {
            // Each test instance gets its own folder, named with a GUID. This matters because one
            // test writes skin attributes to disk, and those writes must not reach tests/data or
            // another instance's copy.
            startup = Path.Combine(Path.GetTempPath(), "cfskin-" + Guid.NewGuid().ToString("N"));
            TestData.CopyDir(TestData.Dir(), startup);
            CFTools.StartupPath = startup;
            // Every test starts from TestSkin loaded at a single 1280x720 resolution. If this load
            // fails, the constructor throws and no test in the class runs.
            Assert.True(SkinReader.Load("TestSkin", new[] { 1280 }, new[] { 720 }, 0, 0));
        }

        public void Dispose()
        {
            CFTools.StartupPath = oldStartup;
            // A failed delete is swallowed, so cleanup never turns a passing test into a failure.
            try { Directory.Delete(startup, true); } catch { }
        }

        private string PluginSkinPath
        {
            get { return CFTools.CombinePath(startup, "Plugins", "TestPlugin", "Skins", "Clean"); }
        }

        [Fact]
        public void Load_ReadsTheMainSkinItsSectionAndControls()
        {
            Assert.Equal("TestSkin", SkinReader.currentSkin);
            // The skin's width is 800 (see the attributes test), so 1280 / 800 = 1.6.
            Assert.Equal(1.6, SkinReader.CFDimensions.widthRatio[0], 6);
            Assert.Equal(1.5, SkinReader.CFDimensions.heightRatio[0], 6);
            Assert.Equal("MainOff", SkinReader.GetSectionAttribute("main", "off", null));
            // No globalbuttoncount in the skin: the CFSkinAttributes default, 4.
            Assert.Equal(4, SkinReader.CF_skinAttributes.globalbuttoncount);

            // The section is named "Main" here but "MAIN" and "main" elsewhere, so section lookups
            // are expected to ignore case.
            var controls = SkinReader.GetControls("Main", null, null);
            // iconImage in mixed case no longer drops the controls after it.
            Assert.Equal(new[] { "PLAYBUTTON", "TITLE", "SONGS", "BROWSE" }, Array.ConvertAll(controls, c => c.Id));
            var play = controls[0];
            Assert.Equal(CFSkinControlType.Button, play.Type);
            Assert.Equal(new Rectangle(10, 10, 100, 50), play.Bounds);
            Assert.Equal("Valleza.Main.Play", play.Action);
            Assert.Equal("Play", play.Icon.Image);
            Assert.Equal("Normal", play.FontClass);
            Assert.True(play.Enabled);
            // Checks that nested list-view and advanced-list settings are read along with each
            // control.
            Assert.Equal("images/row.png", controls[2].ListView.Images[0].Path);
            Assert.Equal(43, controls[2].ListView.RowHeight);
            Assert.Equal("data/list.xml", controls[3].AdvancedList.XmlFile);
            Assert.NotNull(controls[3].AdvancedList.Layout.SelectSingleNode("/LAYOUT/TEMPLATES"));

            // A list name narrows the result to the controls in that list. A name the skin does
            // not have gives an empty array, not null.
            Assert.Single(SkinReader.GetControls("MAIN", null, null, "SHOWNOWPLAYINGCONTROLS", false));
            Assert.Empty(SkinReader.GetControls("MAIN", null, null, "NOSUCHLIST", false));

            // The font class of a control, looked up by its FONTCLASS value.
            SkinFonts.SkinFontInfo font = SkinReader.skinStates[play.FontClass];
            Assert.Equal("Arial", font.FontName);
            Assert.Equal(14, font.Size);
            Assert.True(font.WordWrap);
            Assert.Equal("left", font.Alignment);
            Assert.True(SkinReader.advancedListImages.ContainsKey("_Default"));
            Assert.Equal("#ABC", SkinReader.advancedListTexts["_IndexChars"]);
        }

        [Fact]
        public void GetControls_MatchesByIdOrActionInAnyCase()
        {
            Assert.Equal("PLAYBUTTON", SkinReader.GetControls("MAIN", "Valleza.Main.Play", null)[0].Id);
            // GetControl returns the one match or null, and matches the id regardless of case.
            Assert.Equal("PLAYBUTTON", SkinReader.GetControl("main", "playbutton", null).Id);
            Assert.Null(SkinReader.GetControl("MAIN", "Nothing", null));
            Assert.Equal("VOLUP", SkinReader.GetControls("volume", "valleza.volume.up", null)[0].Id);
            Assert.True(SkinReader.DialogExists("volume", null));
            Assert.True(SkinReader.SectionExists("Main", null));
            Assert.False(SkinReader.SectionExists("Other", null));
        }

        [Fact]
        public void GetControls_ReadsDottedDecimalsUnderACommaCulture()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator. A culture-sensitive parse of "1.5"
            // would misread or reject it, so this checks that skin numbers are parsed
            // independently of culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var title = SkinReader.GetControls("DECIMALS", null, new SkinReader(Path.Combine(startup, "DecimalsSkin")))[0];
                Assert.Equal(1.5f, title.AutoSizeMin);
                Assert.Equal(0.5, title.Icon.SizeRatio);
            }
            finally
            {
                // Restored in finally because the culture belongs to the thread and would
                // otherwise leak into later tests.
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        [Fact]
        public void PluginReader_OpensItsOwnSkin()
        {
            SkinReader reader = new SkinReader(PluginSkinPath);

            // The expected ratios equal the loaded 1280x720 divided by this section's 640x480:
            // 1280 / 640 = 2.0 and 720 / 480 = 1.5.
            Assert.Equal(2.0, reader.skinWidthRatio[0], 6);
            Assert.Equal(1.5, reader.skinHeightRatio[0], 6);
            Assert.Equal("0;0;640;480", reader.GetSectionAttribute("myplugin", "bounds"));
            var controls = SkinReader.GetControls("MYPLUGIN", null, reader);
            Assert.Equal("CLOSE", Assert.Single(controls).Id);
            Assert.Equal("540;0;100;60", reader.GetControlAttribute("MyPlugin", "valleza.main.exit", "bounds"));
            // Passing null means the main skin, so a plugin reader's sections must not show up
            // there.
            Assert.False(SkinReader.SectionExists("MYPLUGIN", null));
        }

        [Fact]
        public void Attributes_AreReadAndOneIsWrittenBackToItsOwnFile()
        {
            Assert.Equal("800", SkinReader.GetSkinAttribute("width", null));
            // A missing attribute gives an empty string, not null.
            Assert.Equal("", SkinReader.GetSkinAttribute("nosuch", null));
            Assert.Equal("10;10;100;50", SkinReader.GetControlAttribute("main", "valleza.main.play", "bounds", null));
            Assert.Equal("0;0;100;100", SkinReader.GetControlAttribute("Volume", "VolUp", "bounds", null));
            Assert.Equal("", SkinReader.GetControlAttribute("main", "nosuch", "bounds", null));

            string mainFile = CFTools.CombinePath(startup, "Skins", "TestSkin", "skin.xml");
            string mainBefore = File.ReadAllText(mainFile);
            SkinReader reader = new SkinReader(PluginSkinPath);
            // When a reader is passed, the write goes to that reader's skin file.
            SkinReader.SetSkinAttribute("backgroundimage", "plugin.png", reader);

            // A new reader rereads the file, which shows the value was saved to disk and not just
            // cached in memory.
            Assert.Equal("plugin.png", new SkinReader(PluginSkinPath).GetSkinAttribute("backgroundimage"));
            // The main skin.xml is compared byte for byte with its earlier text to show it was not
            // touched.
            Assert.Equal(mainBefore, File.ReadAllText(mainFile));

            SkinReader.SetSkinAttribute("backgroundimage", "main.png", null);
            // A reload is needed before the new value shows up through the static getters. The
            // next test's constructor loads 1280x720 again.
            Assert.True(SkinReader.Load("TestSkin", new[] { 800 }, new[] { 480 }, 0, 0));
            Assert.Equal("main.png", SkinReader.GetSkinAttribute("backgroundimage", null));
        }

        [Fact]
        public void IconAndImagePaths_ResolveThroughTheSectionAndTheTables()
        {
            Assert.Equal("icons/play.png", SkinReader.GetSkinIconPath("MAIN", "", null));
            // The requested attribute wins over the section's ICON.
            Assert.Equal("icons/play_off.png", SkinReader.GetSkinIconPath("MAIN", "disabledicon", null));
            Assert.Equal("", SkinReader.GetSkinIconPath("VOLUME", "disabledicon", null));
            // A bare key is looked up in the skin's tables to get a path.
            Assert.Equal("buttons/btn.png", SkinReader.GetSkinIconPath("", "btn", null));
            // A value that matches no key, here a file name, is returned unchanged.
            Assert.Equal("other.gif", SkinReader.GetSkinIconPath("", "other.gif", null));
            Assert.Equal("images/main_off.png", SkinReader.GetSkinImagePath("MAIN", "Off", null));
            Assert.Equal("", SkinReader.GetSkinImagePath("MAIN", "Nothing", null));
        }

        [Fact]
        public void EffectsAndTransitions_AreScaledAndKeyed()
        {
            // Effect bounds come back scaled to the loaded 1280x720 resolution.
            Assert.Equal(new Rectangle(0, 0, 1280, 720), SkinReader.effectsHash["fade"].Bounds);
            Assert.Equal("default", CFTools.effectprofile);
            Assert.Equal(12, SkinReader.minscrolldistance);
            Assert.Equal(1.5f, SkinReader.decellerationfactor);
            Assert.Equal("fade", SkinReader.sectionTransitions["MAIN"]);

            // A skin that has SCREENS instead of SECTIONS is read through the fallback.
            SkinReader screens = new SkinReader(CFTools.CombinePath(startup, "Skins", "ScreensSkin"));
            // Building the reader also fills the static sectionTransitions table, which is why
            // HOME can be read without using the instance.
            Assert.Equal("slide", SkinReader.sectionTransitions["HOME"]);
            Assert.Equal("1;2;30;40", SkinReader.GetControlAttribute("home", "ok", "bounds", screens));
        }

        [Fact]
        public void Languages_ReadGlobalAndPluginTextsWithTheEnglishFallback()
        {
            // The German file is read, yet the texts checked below are English, which relies on
            // the English fallback.
            Assert.True(LanguageReader.ReadLang("German"));
            Assert.Equal("Play", LanguageReader.GetText("/APPLANG/MAIN/PLAY"));
            // The path is given without a leading slash and is still resolved.
            Assert.Equal("Rock & Roll", LanguageReader.GetText("APPLANG/MAIN/AMP"));
            Assert.Equal("", LanguageReader.GetText("/APPLANG/MAIN/NOSUCH"));

            LanguageReader plugin = new LanguageReader(CFTools.CombinePath(startup, "Plugins", "TestPlugin", "Languages", "English.xml"));
            // Plugin paths are matched regardless of case.
            Assert.Equal("Start", plugin.ReadField("/applang/main/play"));
            Assert.Equal("Test Plugin", plugin.ReadField("/APPLANG/DISPLAYNAME"));
            // A missing language file makes the constructor throw instead of returning an empty
            // reader.
            Assert.Throws<FileNotFoundException>(() => new LanguageReader(Path.Combine(startup, "missing.xml")));
        }

        [Fact]
        public void CFPath_BuildsTheProgramsPaths()
        {
            string oldAppData = CFTools.AppDataPath;
            // Redirected into the temporary folder and restored in finally, because AppDataPath is
            // shared static state.
            CFTools.AppDataPath = Path.Combine(startup, "AppData");
            try
            {
                Assert.Equal(CFTools.CombinePath(startup, "AppData", "System", "config.xml"), CFPath.SystemConfigFile);
                Assert.Equal(CFTools.CombinePath(startup, "AppData", "System", "throwscrolling.xml"), CFPath.SystemThrowScrollingFile);
                // The skin folder is built from StartupPath, not from AppDataPath.
                Assert.Equal(CFTools.CombinePath(startup, "Skins"), CFPath.SkinFolder);
            }
            finally
            {
                CFTools.AppDataPath = oldAppData;
            }
        }
    }
}
