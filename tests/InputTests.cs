/*
 * Drives CorePlugin through InputPlugin, a subclass that calls the form's protected mouse and key
 * handlers directly, and checks the outcome three ways. Painted pixels come from DrawToBitmap,
 * host commands from the host's recorded Calls, and state from fields such as currButton and
 * sliderValue. Tests dress controls with single-colour images from Solid, so one pixel shows which
 * image was drawn. Hold and auto-hide rely on WinForms timers. RunTimersUntil pumps the message
 * loop on the test thread so they can tick.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using valleza.Plugins;
using Xunit;

namespace valleza.Plugins.Tests
{
    // CorePlugin with the form's own input entry points opened to the tests.
    internal class InputPlugin : CorePlugin
    {
        /// <summary>
        /// Press raises mouse-down only. Tests that need a hold leave the button down and pump
        /// timers before calling Release.
        /// </summary>
        public void Press(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        public void Release(int x, int y)
        {
            // Mouse-up tests the release against the real pointer, so the pointer is put there.
            Cursor.Position = new Point(Bounds.X + x, Bounds.Y + y);
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }
        /// <summary>
        /// Press and release come back to back at the same point, so no hold time can elapse
        /// between them.
        /// </summary>
        public void Click(int x, int y) { Press(x, y); Release(x, y); }
        /// <summary>
        /// Each key is sent as a down followed by an up, in that order.
        /// </summary>
        public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); OnKeyUp(new KeyEventArgs(key)); }
        public CFControls.CFButton Button(string name) { return buttonArray[CF_getButtonID(name)]; }
    }

    // Painting, mouse, keyboard and timers of CFPlugin, on the host stand-in, over a temp copy of
    // tests/data (skin sections PAGE1 and INPUT of CorePlugin).
    public class InputTests : PluginFixture
    {
        /// <summary>
        /// The instance handed to the base constructor is read back with its InputPlugin type.
        /// </summary>
        private InputPlugin plugin => (InputPlugin)started;

        public InputTests() : base(new InputPlugin()) { }

        private static Bitmap Solid(Color color, int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(color);
            return bmp;
        }

        private Bitmap Paint()
        {
            // The bitmap matches the plugin's size, so pixel coordinates equal plugin coordinates
            // in the assertions.
            Bitmap bmp = new Bitmap(plugin.Width, plugin.Height);
            plugin.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
            return bmp;
        }

        // Runs the form's timers until the condition holds (at most 3 s).
        private static bool RunTimersUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // DoEvents lets pending timer messages run on this thread, and the 20 ms sleep keeps
            // the loop from spinning. The limit is 3000 ms.
            while (!done() && watch.ElapsedMilliseconds < 3000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // The condition is checked once more, so a state reached at the deadline still counts
            // as success.
            return done();
        }

        /// <summary>
        /// Thresholds are used instead of exact red, so a scaled or blended red image still
        /// matches.
        /// </summary>
        private static bool IsRed(Color c) { return c.R > 150 && c.G < 80 && c.B < 80; }

        /// <summary>
        /// Colour of the page at a spot covered by no control; the assertions compare against it.
        /// </summary>
        private static readonly Color Page = Color.FromArgb(30, 30, 60);

        // PAGE1 (x2, x1.5): Play button 20;15;200;75 with its icon at the left, Title label
        // 240;15;380;45, Cover picture 20;105;100;75, Volume slider 20;195;400;30, Pos 440;195;180;30.
        private void DressSliderAndIndicator(CFControls.CFSliderAlignment alignment)
        {
            CFControls.CFButton volume = plugin.Button("Volume");
            volume.sliderAlignment = alignment;
            volume.sliderforeground = Solid(Color.Yellow, 400, 30);
            volume.slideroff = Solid(Color.Blue, 10, 30);
            // The thumb spans x 215..225 inside the slider's 20..420. With LEFT alignment the fill
            // covers 20 up to the thumb, so x 100 is yellow, 220 is the blue thumb and 300 is
            // page. With RIGHT alignment the fill runs from the thumb to 420, so 300 is yellow and
            // 100 is page.
            volume.sliderBounds = new Rectangle(215, 195, 10, 30);
            CFControls.CFPositionIndicator pos = plugin.positionindicatorArray[0];
            pos.offimage = Solid(Color.Gray, 10, 10);
            pos.downimage = Solid(Color.Lime, 10, 10);
            // Each indicator cell draws a 10×10 image at its own origin. Horizontal, left-aligned
            // cells start at 440, so x 445 lies in cell one and 455 in cell two.
            pos.indicatorImageBounds = new Rectangle(0, 0, 10, 10);
            pos.orientation = CFControls.CFOrientation.HORIZONTAL;
            pos.alignment = CFControls.CFPositionIndicatorAlign.LEFT;
        }

        [Fact]
        public void Paint_DrawsTheSectionsControlsAndButtonStates()
        {
            DressSliderAndIndicator(CFControls.CFSliderAlignment.LEFT);
            // Six wide glyphs make sure the label text covers some x in 240..439 on row 37.
            plugin.labelArray[0].Text = "WWWWWW";
            Bitmap bmp = Paint();

            Assert.Equal(Page, bmp.GetPixel(630, 300));                       // background
            Assert.True(IsRed(bmp.GetPixel(40, 140)));                        // picture
            Assert.True(IsRed(bmp.GetPixel(21, 47)));                     // button icon
            Assert.Contains(Enumerable.Range(240, 200), x => bmp.GetPixel(x, 37).R > 200); // label text
            Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(100, 210).ToArgb());  // slider fill up to the thumb
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(220, 210).ToArgb());    // thumb
            Assert.Equal(Page, bmp.GetPixel(300, 210));
            Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(445, 210).ToArgb());    // position 1 of 5
            Assert.Equal(Color.Gray.ToArgb(), bmp.GetPixel(455, 210).ToArgb());

            // Down: the pressed page image under the pressed button.
            plugin.pagepressedbackground = Solid(Color.Green, 640, 360);
            // (150,30) lies inside Play. Its down state puts the pressed page image under it, so
            // (200,20), still inside Play, turns green.
            plugin.Press(150, 30);
            Assert.Equal(Color.Green.ToArgb(), Paint().GetPixel(200, 20).ToArgb());
            // Released before the next paint, so the disabled check below isn't drawn in the down
            // state.
            plugin.Release(150, 30);

            // Disabled: a dynamic button shows its disabled image.
            CFControls.CFButton play = plugin.Button("Play");
            play.dynamicButton = true;
            play.disabledimage = "Play";
            plugin.CF_setButtonEnableFlag("Play", false);
            // The pixel turns red only if the disabled image covers the button. Setting
            // dynamicButton is what lets the enable flag take effect.
            Assert.True(IsRed(Paint().GetPixel(200, 20)));
        }

        [Fact]
        public void Paint_RightAlignedSliderFillsFromTheThumbToTheRightEnd()
        {
            DressSliderAndIndicator(CFControls.CFSliderAlignment.RIGHT);
            Bitmap bmp = Paint();
            Assert.Equal(Page, bmp.GetPixel(100, 210));
            Assert.Equal(Color.Yellow.ToArgb(), bmp.GetPixel(300, 210).ToArgb());
        }

        [Fact]
        public void Click_RunsTheCMLActionThroughTheHostOrTheClickHandler()
        {
            plugin.Click(150, 30);
            // A click gives exactly these two calls, in this order: the click sound, then Play's
            // CML action with state Click and -1.
            Assert.Equal(new[] { "CF_Main_systemCommands(CLICKSOUND, , , , )", "CF_Main_cmlCommand(CorePlugin.Play, [], Click, -1)" }, host.Calls.ToArray());

            int clicks = 0;
            // With button loading off, InitSection doesn't recreate Play from the skin. Play then
            // exists only as created by CreateButton with a handler, and the same click reaches
            // that handler instead.
            plugin.CF_displayHooks.loadControl.buttons = false;
            plugin.InitSection("PAGE1");
            plugin.CreateButton("Play", (s, e) => clicks++);
            plugin.Click(150, 30);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void Click_WithHoldTimeZero_NeitherBeepsNorRunsTheHoldAction()
        {
            // HoldTime is left at its default 0. The hold action is set so the test can show it
            // isn't run.
            plugin.Button("Play").CMLHoldAction = "CorePlugin.Hold";
            plugin.Click(150, 30);
            Assert.DoesNotContain(host.Calls, c => c.Contains("BEEPSOUND") || c.Contains("CorePlugin.Hold"));
        }

        [Fact]
        public void Hold_FiresTheHoldActionOnceHoldTimeIsReached()
        {
            CFControls.CFButton play = plugin.Button("Play");
            play.HoldTime = 3;
            play.CMLHoldAction = "CorePlugin.Hold";
            play.HoldParam = 1;
            plugin.Press(150, 30);
            // The hold fires from a timer while the button stays down. A hold sends the hold
            // action with HoldTimeExp, and a beep.
            Assert.True(RunTimersUntil(() => host.Calls.Contains("CF_Main_cmlCommand(CorePlugin.Hold, [], HoldTimeExp, -1)")));
            Assert.Contains("CF_Main_systemCommands(BEEPSOUND, , , , )", host.Calls);

            plugin.Release(150, 30);
            // Releasing after the hold sends the hold action again, this time as HoldClick, and
            // that is the last call made.
            Assert.Equal("CF_Main_cmlCommand(CorePlugin.Hold, [], HoldClick, -1)", host.Calls.Last());
        }

        [Fact]
        public void Drag_MovesTheSliderToWhereItIsReleased()
        {
            // Horizontal, left-aligned, 0..100 over x 20..420, no thumb image.
            CFControls.CFButton volume = plugin.Button("Volume");
            volume.sliderEnabled = true;
            plugin.Press(120, 210);
            // The value is derived from the press x: (120 − 20) / 400 × 100 = 25.
            Assert.Equal(25, volume.sliderValue);
            plugin.Release(320, 210);
            // On release at 320: (320 − 20) / 400 × 100 = 75. The thumb's left edge follows the
            // release point.
            Assert.Equal(75, volume.sliderValue);
            Assert.Equal(320, volume.sliderBounds.X);
        }

        [Fact]
        public void Keyboard_MovesThroughTheButtonsInTabOrderAndEnterRunsTheHighlightedOne()
        {
            plugin.InitSection("INPUT");
            plugin.Key(Keys.Down);
            // The first Down highlights INPUT's first tab entry; no button is highlighted before
            // that.
            Assert.Equal("PREV", plugin.currButton.Name);
            plugin.Key(Keys.Down);
            Assert.Equal("NEXT", plugin.currButton.Name);

            // HoldTime 0 (the default): Enter is a click.
            plugin.Key(Keys.Return);
            Assert.Equal("CF_Main_cmlCommand(CorePlugin.Next, [], Click, -1)", host.Calls.Last());

            plugin.Key(Keys.Up);
            Assert.Equal("PREV", plugin.currButton.Name);
        }

        [Fact]
        public void Keyboard_EnterTestsTheHighlightedButtonNotTheLastPressedOne()
        {
            plugin.InitSection("INPUT");
            plugin.Key(Keys.Down);                      // PREV highlighted
            // (40,90) lies inside MUTE. The mouse press doesn't move the keyboard highlight, which
            // stays on PREV.
            plugin.Click(40, 90);                        // MUTE (not in the tab order) pressed by mouse
            CFControls.CFButton mute = plugin.Button("Mute");
            mute.dynamicButton = true;
            plugin.CF_setButtonEnableFlag("Mute", false);

            plugin.Key(Keys.Return);
            // Enter acts on PREV, so disabling the last pressed MUTE makes no difference.
            Assert.Equal("CF_Main_cmlCommand(CorePlugin.Prev, [], Click, -1)", host.Calls.Last());
        }

        [Fact]
        public void Release_OfADynamicButtonDisabledWhileHeld_ReleasesIt()
        {
            CFControls.CFButton play = plugin.Button("Play");
            play.dynamicButton = true;
            play.downimage = "Play";
            plugin.Press(150, 30);
            // The button is disabled while it is still down, so its release has to undo the down
            // state itself.
            plugin.CF_setButtonEnableFlag("Play", false);
            plugin.Release(150, 30);
            plugin.CF_setButtonEnableFlag("Play", true);
            // The down image "Play" paints red, so a red pixel after re-enabling would mean the
            // down state stuck.
            Assert.False(IsRed(Paint().GetPixel(200, 20)));   // not left with its down image
        }

        private string ErrorLog()
        {
            string log = Path.Combine(CFTools.AppDataPath, "error.log");
            // A missing log reads as "", so a run that never logged anything passes the empty
            // check.
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        // PAGE2's Back (0;0;160;60, in the tab order) changes to the section INPUT.
        [Fact]
        public void ClickOrEnter_ThatChangesTheSection_EndsWithoutAnError()
        {
            plugin.InitSection("PAGE2");
            // (40,30) lies inside Back. The click both changes the section and finishes its own
            // mouse-up handling.
            plugin.Click(40, 30);
            Assert.Equal("INPUT", plugin.getSection());

            plugin.InitSection("PAGE2");
            // Back is PAGE2's first tab entry, so one Down highlights it before Enter.
            plugin.Key(Keys.Down);
            plugin.Key(Keys.Return);
            Assert.Equal("INPUT", plugin.getSection());
            Assert.Equal("", ErrorLog());
        }

        [Fact]
        public void Keyboard_SkipsADisabledButtonAndReachesItOnceEnabled()
        {
            plugin.InitSection("INPUT");
            plugin.Key(Keys.Down);                      // PREV, then disabled
            plugin.CF_setButtonEnableFlag("Prev", false);
            // Down from the disabled PREV moves on to NEXT. Up from NEXT can't land on the
            // disabled PREV, so NEXT stays highlighted.
            plugin.Key(Keys.Down);
            plugin.Key(Keys.Up);
            Assert.Equal("NEXT", plugin.currButton.Name);
            plugin.Key(Keys.Return);
            Assert.Equal("CF_Main_cmlCommand(CorePlugin.Next, [], Click, -1)", host.Calls.Last());

            plugin.CF_setButtonEnableFlag("Prev", true);
            // Once PREV is enabled again, the next step from NEXT lands on it.
            plugin.Key(Keys.Down);
            Assert.Equal("PREV", plugin.currButton.Name);
        }

        [Fact]
        public void Keyboard_AfterAClickThatChangesTheSection_StartsAtItsFirstEntry()
        {
            plugin.InitSection("PAGE2");
            plugin.Key(Keys.Down);                      // BACK highlighted, then clicked
            // The click on Back loads INPUT. The highlight isn't carried over from PAGE2, so the
            // next Down starts at INPUT's first entry.
            plugin.Click(40, 30);
            plugin.Key(Keys.Down);
            Assert.Equal("PREV", plugin.currButton.Name);
        }

        // Up/Down step onto buttons and Left/Right onto sliders; Up/Down move a highlighted slider
        // when the step would land on a slider again (here the slider itself).
        private void SliderOnlyInTabOrder()
        {
            // With both buttons at TabIndex 0, Level is the only control that keys can reach.
            plugin.Button("Next").TabIndex = 0;
            plugin.Button("Prev").TabIndex = 0;
        }

        [Fact]
        public void Keyboard_RightPicksTheSliderAndDownMovesIt()
        {
            plugin.InitSection("INPUT");
            CFControls.CFButton level = plugin.Button("Level");
            // Starting at 50 gives a known base for the value Down produces.
            plugin.CF_setSlider("Level", 50);
            SliderOnlyInTabOrder();
            plugin.Key(Keys.Right);
            Assert.Same(level, plugin.currButton);
            plugin.Key(Keys.Down);
            // The skin gives no alignment, so the slider is TOP-aligned: its value grows downward
            // (thumb 3 px down of 138 px), as on the mouse path.
            Assert.Equal(87, level.sliderBounds.Y);
            Assert.Equal(52, level.sliderValue);
        }

        [Fact]
        public void AutoHide_HidesTheSectionAfterItsTime()
        {
            plugin.InitSection("INPUT");
            plugin.Visible = true;
            // INPUT has an auto-hide time, so after being shown the plugin hides without any
            // input.
            Assert.True(RunTimersUntil(() => !plugin.Visible));

            // A section without autohide doesn't inherit the last one's timer.
            plugin.InitSection("INPUT");
            plugin.Visible = true;
            // Switching to PAGE1 must stop INPUT's running timer. The plugin then stays visible
            // for the whole 3 s wait, and the result is false.
            plugin.InitSection("PAGE1");
            Assert.False(RunTimersUntil(() => !plugin.Visible));
        }

        [Fact]
        public void AutoHide_AResetWithThePointerOverThePluginRestartsItsTime()
        {
            plugin.InitSection("INPUT");                // autohide 300 ms
            plugin.Visible = true;
            // The pointer is placed inside the plugin's bounds, which a reset needs in order to
            // restart the time.
            Cursor.Position = new Point(plugin.Bounds.X + 300, plugin.Bounds.Y + 300);
            Stopwatch watch = Stopwatch.StartNew();
            RunTimersUntil(() => watch.ElapsedMilliseconds >= 200);
            // The reset at 200 ms restarts the 300 ms period. Without it the plugin would hide at
            // 300 ms, so at 400 ms it must still be visible.
            plugin.CF_resetAutoHideTimer();
            RunTimersUntil(() => watch.ElapsedMilliseconds >= 400);
            Assert.True(plugin.Visible);
            Assert.True(RunTimersUntil(() => !plugin.Visible));
        }

        [Fact]
        public void Show_UpdatesTheCMLTextAndSendsTheControlSets()
        {
            host.CMLTexts["Media.Title"] = "Song";
            // Controls are created and the calls cleared first, so only the calls caused by
            // showing are checked.
            plugin.MainControlsCreate();
            host.Calls.Clear();
            plugin.Visible = true;
            // Showing fills label 0 from the host's CML text, asks the host for the NOWPLAYING
            // controls and starts the text update timer.
            Assert.Equal("Song", plugin.labelArray[0].Text);
            Assert.Contains("CF_Main_mainControlsCreate(, [NOWPLAYING], False)", host.Calls);
            Assert.True(plugin.updateTextTimer.Enabled);

            // Hidden: the host is asked to restore the main controls the plugin changed.
            host.Calls.Clear();
            plugin.Visible = false;
            // Hiding sends the RADIO set with True.
            Assert.Contains("CF_Main_mainControlsCreate(, [RADIO], True)", host.Calls);
        }

        [Fact]
        public void Show_WithAModalOpen_StillRunsTheRestOfTheHandlerWithoutUser32()
        {
            // The host reports a modal as visible. Showing must still reach the host call and
            // start the timer.
            host.VisibleModal = true;
            plugin.MainControlsCreate();
            host.Calls.Clear();
            plugin.Visible = true;
            Assert.Contains("CF_Main_mainControlsCreate(, [NOWPLAYING], False)", host.Calls);
            Assert.True(plugin.updateTextTimer.Enabled);
        }
    }
}
