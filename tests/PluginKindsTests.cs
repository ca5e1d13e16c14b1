/*
 * Exercises four plugin kinds against HostStandIn: a dialog, an application, a navigation plugin
 * and a Bluetooth driver. Small subclasses supply each kind's side. AskDialog answers from a
 * callback while it is being shown, and FixedNav returns fixed values and records the destination
 * it is given. FakeBluetooth reports through CFBluetooth's static events. Plugins are registered
 * with the host through Add, which also queues them for disposal. Dispose restores the static
 * paths and user and clears the static events, so no handler or setting leaks into other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using valleza.Plugins;
using valleza.Plugins.Bluetooth;
using Xunit;

namespace valleza.Plugins.Tests
{
    // A dialog plugin: shows the skin's ASKNAME dialog, puts the caller's text in its label, and
    // answers through the host stand-in's results when the "user" presses a button.
    internal class AskDialog : CFDialog
    {
        /// <summary>
        /// Runs inside CF_pluginShow, after the label holds the caller's text, so a test can read
        /// the question and answer it in one place.
        /// </summary>
        public Action<AskDialog> UserAnswer;
        public override void CF_localskinsetup() { }
        /// <summary>
        /// Builds the dialog from the skin's AskName dialog; the skin must already be loaded.
        /// </summary>
        public override void CF_pluginInit() { CF3_initDialog("AskName"); }

        public override void CF_pluginShow()
        {
            base.CF_pluginShow();
            // The caller's text reaches the dialog only through the host's OpenDialogParams.
            labelArray[CF_getLabelID("Question")].Text = Host.OpenDialogParams.displaytext;
            if (UserAnswer != null) UserAnswer(this);
        }

        public void Answer(DialogResult result, string value)
        {
            // The value is stored on the host before hiding, because the caller reads its out
            // value from there.
            Host.OpenDialogResults.resultvalue = value;
            DialogResult = result;
            CF_pluginHide();
        }

        /// <summary>
        /// The dialog finds its host through the static main form, not through a field of its own.
        /// </summary>
        private static HostStandIn Host { get { return (HostStandIn)CFPlugin.s_mainForm; } }
    }

    internal class KindsApp : CFApplication
    {
        public void Init(string user, string language) { CFApp_Init(user, "KindsSkin", 800, 480, 800, 480, 0, 0, language); }
    }

    // A plugin that only asks the host.
    internal class AskingPlugin : CFPlugin { }

    internal class FixedNav : CFNavPlugin
    {
        /// <summary>
        /// Fixed answers that the tests read back through a plugin that asks the host.
        /// </summary>
        public CFNavLocation Here = new CFNavLocation { street = "Main St", latitude = 52.5, longitude = 13.4 };
        public CFNavLocation Dest = new CFNavLocation { city = "Hamburg" };
        public string Set = "";
        /// <summary>
        /// When set, CF_navGetInfo throws, to show how a failing answer is handled.
        /// </summary>
        public bool Throw;

        public override event CFNavVoiceEventHandler CF_navVoiceEvent;
        public void Speak() { CF_navVoiceEvent(this, EventArgs.Empty); }

        public override string CF_navGetInfo(CFNavInfo infoType)
        {
            if (Throw) throw new InvalidOperationException("no fix");
            // Only InRoute answers "True"; every other info type answers "".
            return infoType == CFNavInfo.InRoute ? "True" : "";
        }
        public override CFNavLocation CF_navGetLocation() { return Here; }
        public override CFNavLocation CF_navGetDestination() { return Dest; }
        /// <summary>
        /// Not reached by the test below. Its Set value shows False,False, so the call arrives at
        /// the three-argument form.
        /// </summary>
        public override void CF_navSetDestination(CFNavLocation l) { CF_navSetDestination(l, true, true); }
        /// <summary>
        /// Records city, openNav and fullScreen joined by commas, e.g. "Kiel,False,False".
        /// </summary>
        public override void CF_navSetDestination(CFNavLocation l, bool openNav, bool fullScreen) { Set = l.city + "," + openNav + "," + fullScreen; }
        public override CFPOICategory[] CF_navGetPOICategories() { return new[] { new CFPOICategory { name = "Fuel", number = 7 } }; }
        /// <summary>
        /// Only category 7 has a location, a single "Station".
        /// </summary>
        public override CFNavLocation[] CF_navGetPOILocations(int poinumber, int subpoinumber) { return poinumber == 7 ? new[] { new CFNavLocation { description = "Station" } } : new CFNavLocation[0]; }
        public override CFPOICategory[] CF_navGetPOISubCategories(int poinumber) { return new CFPOICategory[0]; }
        public override bool CF_navIsPOICategoryVisible(int poinumber) { return false; }
        public override bool CF_navIsVisible() { return false; }
        public override CFNavLocation[] CF_navGetHistory(int maxlocations) { return new CFNavLocation[0]; }
        public override CFNavInfoBundle CF_navGetInfoBundle() { return new CFNavInfoBundle(); }
        public override void CF_localskinsetup() { }
        public override void CF_pluginInit() { }
        public override void CF_navCancelRoute() { }
        public override void CF_navShowMenu() { }
        public override void CF_navShowPOICategory(int poinumber, bool visible) { }
        public override void CF_navShowViewMenu() { }
        public override void CF_navZoomIn() { }
        public override void CF_navZoomOut() { }
    }

    // A Bluetooth driver: its phone dials and reports the call, its phonebook and call list arrive
    // through the events, and its streaming audio takes AVRCP commands. General access stays the base.
    internal class FakeBluetooth : CFBluetooth
    {
        /// <summary>
        /// Only Phone and StreamingAudio are replaced, so General keeps the base answers, e.g.
        /// GENERIC from SetLocalDevName.
        /// </summary>
        public FakeBluetooth() { Phone = new FakePhone(); StreamingAudio = new FakeAudio(); }

        private class FakePhone : CFBluetoothPhone
        {
            public override int Dial(string number)
            {
                // Dialing reports the outgoing state and the number through the static PhoneEvent
                // before returning NONE.
                PhoneEvent(new PhoneEventInfo { hf_event = Bluetooth.PhoneEvent.StateChanged, hf_state = PhoneState.OutgoingCall, str_data = number });
                return BTError.NONE;
            }
            public override int GetPhonebook()
            {
                PIMEvent(new List<Contact> { new Contact { FirstName = "Ann" } });
                return BTError.NONE;
            }
            public override int GetCallList(CallListType type)
            {
                CallListEvent(type, new List<Contact> { new Contact { LastName = "Missed" } });
                return BTError.NONE;
            }
        }

        private class FakeAudio : CFStreamingAudio
        {
            public override int DoCommand(AVRCPCommand command)
            {
                // Play reports Streaming; any other command reports Paused.
                A2DPEvent(new A2DPEventInfo { a2dp_event = Bluetooth.A2DPEvent.StateChanged, a2dp_state = command == AVRCPCommand.Play ? A2DPState.Streaming : A2DPState.Paused });
                return BTError.NONE;
            }
        }
    }

    // The plugin kinds on the host stand-in: dialog, application, navigation and Bluetooth.
    // StartupPath is tests/data/PluginKinds (read only); logs go to a temp AppDataPath.
    public class PluginKindsTests : IDisposable
    {
        private readonly string oldStartup = CFTools.StartupPath;
        private readonly string oldAppData = CFTools.AppDataPath;
        private readonly string oldUser = CFTools.CurrentUser;
        private readonly string appData = Path.Combine(Path.GetTempPath(), "cfkinds-" + Guid.NewGuid().ToString("N"));
        private readonly HostStandIn host = new HostStandIn();
        private readonly List<Form> forms = new List<Form>();

        public PluginKindsTests()
        {
            // CFPlugin.s_mainForm is cleared in Dispose, after the forms.
            CFTools.StartupPath = Path.Combine(TestData.Dir(), "PluginKinds");
            CFTools.AppDataPath = appData;
        }

        public void Dispose()
        {
            foreach (Form f in forms) f.Dispose();
            CFPlugin.s_mainForm = null;
            // The events are static, so handlers added by one test would otherwise fire in the
            // next.
            CFBluetooth.PhoneEvent = null;
            CFBluetooth.PIMEvent = null;
            CFBluetooth.CallListEvent = null;
            CFBluetooth.A2DPEvent = null;
            CFTools.StartupPath = oldStartup;
            CFTools.AppDataPath = oldAppData;
            CFTools.CurrentUser = oldUser;
            try { Directory.Delete(appData, true); } catch { }
        }

        private T Add<T>(string name, T plugin) where T : CFPlugin
        {
            forms.Add(plugin);
            // The name given here is the one the host shows, e.g. "Nav" in the voice event call.
            host.AddPlugin(name, plugin);
            return plugin;
        }

        [Fact]
        public void DialogPlugin_ShowsItsSkinDialogAndReturnsItsResultToTheCaller()
        {
            // The skin is loaded first, so CF_pluginInit finds the AskName dialog.
            Assert.True(SkinReader.Load("KindsSkin", new[] { 800 }, new[] { 480 }, 0, 0));
            AskDialog dialog = Add("AskDialog", new AskDialog());
            dialog.CF_pluginInit();
            // Registered under OSK, so a caller asking for that dialog gets this plugin.
            host.DialogPlugins[CF_Dialogs.OSK] = dialog;
            string shown = null;
            dialog.UserAnswer = d => { shown = d.labelArray[0].Text; d.Answer(DialogResult.OK, "Bob"); };
            AskingPlugin caller = Add("Caller", new AskingPlugin());

            string value, text;
            // The answer is given during the show, so result and value are already set when this
            // call returns.
            DialogResult result = caller.CF_systemDisplayDialog(CF_Dialogs.OSK, "Your name?", out value, out text);

            Assert.Equal(new[] { "QUESTION" }, Array.ConvertAll(dialog.labelArray, l => l.Name));
            Assert.Equal(new[] { "OK" }, Array.ConvertAll(dialog.buttonArray, b => b.Name));
            Assert.Equal("Your name?", shown);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Bob", value);
            Assert.Same(caller, host.OpenDialogParams.dlgowner);
            // Its buttons' commands, which it doesn't take itself, go on to the host.
            Assert.False(dialog.CF_pluginCMLCommand("Valleza.Dialog.Ok", new string[0], CF_ButtonState.Click, -1));
        }

        [Fact]
        public void DisplayDialog_TakesTheCallersDisplayUnlessOneAbove1IsNamed()
        {
            AskingPlugin caller = Add("Caller", new AskingPlugin());
            // With displayNumber 2, a dialog that names no display goes to 2, and one naming 3
            // goes to 3.
            caller.CF_displayHooks.displayNumber = 2;

            caller.CF_displayDialog(CF_Dialogs.OkBox, new CFDialogParams("a"));
            caller.CF_displayDialog(CF_Dialogs.OkBox, new CFDialogParams("b") { display = 3 });

            Assert.Equal(new[] { "CF_Main_displayDialog(OkBox, a, 2)", "CF_Main_displayDialog(OkBox, b, 3)" }, host.Calls.ToArray());
        }

        [Fact]
        public void ApplicationPlugin_StartsWithItsUserAndLanguage()
        {
            KindsApp app = Add("App", new KindsApp());

            app.Init("bob", "German");
            Assert.Equal("bob", CFTools.CurrentUser);
            // The German language file gives "Gut" for this path, and setting the user makes it
            // the current user.
            Assert.Equal("Gut", LanguageReader.GetText("/APPLANG/DIALOG/OK"));

            // A language without a file falls back to English.
            app.Init("bob", "Klingon");
            Assert.Equal("OK", LanguageReader.GetText("/APPLANG/DIALOG/OK"));
        }

        [Fact]
        public void NavPlugin_AnswersReachAPluginAskingThroughCFPlugin()
        {
            FixedNav nav = Add("Nav", new FixedNav());
            AskingPlugin asker = Add("Asker", new AskingPlugin());

            // The asker holds no navigation code, so its calls reach FixedNav through the host.
            Assert.Equal("Main St", asker.CF_navGetLocation().street);
            Assert.Equal(52.5, asker.CF_navGetLocation().latitude);
            Assert.Equal("Hamburg", asker.CF_navGetDestination().city);
            Assert.Equal("True", asker.CF_navGetInfo(CFNavInfo.InRoute));
            Assert.Equal("Fuel", asker.CF_navGetPOICategories()[0].name);
            Assert.Equal("Station", asker.CF_navGetPOILocations(7, 0)[0].description);

            // The one-argument form neither opens the map nor goes full screen.
            asker.CF_navSetDestination(new CFNavLocation { city = "Kiel" });
            Assert.Equal("Kiel,False,False", nav.Set);
        }

        [Fact]
        public void NavPlugin_VoicePromptIsHandedOnAndAFailingAnswerIsLoggedAsEmpty()
        {
            FixedNav nav = Add("Nav", new FixedNav());
            AskingPlugin asker = Add("Asker", new AskingPlugin());
            object heardFrom = null;
            asker.CF_navVoiceEvent += (s, e) => heardFrom = s;

            nav.Speak();
            // The voice event is passed on with the asker as sender, and the host records it under
            // the nav plugin's name.
            Assert.Same(asker, heardFrom);
            Assert.Contains("CF_navVoiceEvent(Nav)", host.Calls);

            nav.Throw = true;
            // The exception doesn't reach the caller. The answer becomes "", and the message goes
            // to error.log under AppDataPath.
            Assert.Equal("", asker.CF_navGetInfo(CFNavInfo.Speed));
            Assert.Contains("no fix", File.ReadAllText(Path.Combine(appData, "error.log")));
        }

        [Fact]
        public void Bluetooth_BaseAnswersGenericUntilADriverOverridesAndEventsReachEverySubscriber()
        {
            CFBluetooth bare = new CFBluetooth();
            // A bare CFBluetooth answers GENERIC and Disabled everywhere until a driver overrides
            // it.
            Assert.Equal(BTError.GENERIC, bare.Phone.Dial("123"));
            Assert.Equal(PhoneState.Disabled, bare.Phone.State);
            Assert.Equal("", bare.General.GetLocalDevName());
            Assert.Equal(A2DPState.Disabled, bare.StreamingAudio.State);

            List<string> heard = new List<string>();
            CFBluetooth.PhoneEvent += i => heard.Add("a:" + i.hf_state + " " + i.str_data);
            // Two handlers on the same static event both run, in the order they were added, as the
            // first two heard entries show.
            CFBluetooth.PhoneEvent += i => heard.Add("b:" + i.hf_state);
            CFBluetooth.PIMEvent += c => heard.Add("pim:" + c[0].FirstName);
            CFBluetooth.CallListEvent += (t, c) => heard.Add(t + ":" + c[0].LastName);
            CFBluetooth.A2DPEvent += i => heard.Add("a2dp:" + i.a2dp_state);

            CFBluetooth driver = new FakeBluetooth();
            Assert.Equal(BTError.NONE, driver.Phone.Dial("555"));
            Assert.Equal(BTError.NONE, driver.Phone.GetPhonebook());
            Assert.Equal(BTError.NONE, driver.Phone.GetCallList(CallListType.Missed));
            Assert.Equal(BTError.NONE, driver.StreamingAudio.DoCommand(AVRCPCommand.Play));
            Assert.Equal(BTError.GENERIC, driver.General.SetLocalDevName("car"));

            // The events fire in call order, each carrying what the driver passed.
            Assert.Equal(new[] { "a:OutgoingCall 555", "b:OutgoingCall", "pim:Ann", "Missed:Missed", "a2dp:Streaming" }, heard.ToArray());
        }

        [Fact]
        public void BluetoothLog_GoesUnderAppDataAndDropsEmptyAndOverlongEntries()
        {
            // An empty entry and a 513-character entry are both dropped, leaving only "paired".
            CFBluetooth.WriteLog("");
            CFBluetooth.WriteLog(new string('x', 513));
            CFBluetooth.WriteLog("paired");

            string[] lines = File.ReadAllLines(Path.Combine(appData, "Bluetooth", "bluetooth.log"));
            Assert.Single(lines);
            // The single line ends with the message after a space, whatever the logger puts in
            // front of it.
            Assert.EndsWith(" paired", lines[0]);
        }
    }
}
