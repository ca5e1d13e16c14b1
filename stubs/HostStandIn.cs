// STAND-IN for the host program (the main application that loads plugins and implements
// ICFMain). The real host is not part of this project and can't be had. This class only keeps
// settings and flags in memory, hands CML commands and plugin commands to the plugin they name,
// answers form, window-state, font and dialog queries plainly (a dialog plugin registered for a
// dialog is shown and answers it), answers navigation queries from the navigation plugin among its
// plugins and hands that plugin's voice prompts on, and records every call in Calls so
// a run can show what it was asked to do. It decides nothing for the library.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static valleza.Plugins.CFControls;

namespace valleza.Plugins
{
    public class HostStandIn : ICFMain
    {
        /// <summary>Every call, as "Name(arg, arg, ...)", in the order it came.</summary>
        public readonly List<string> Calls = new List<string>();
        public readonly Dictionary<CF_ConfigFlags, bool> ConfigFlags = new Dictionary<CF_ConfigFlags, bool>();
        public readonly Dictionary<CF_ConfigSettings, string> ConfigSettings = new Dictionary<CF_ConfigSettings, string>();
        /// <summary>The plugins by name (any case); commands "name.x" go to them.</summary>
        public readonly Dictionary<string, CFPlugin> Plugins = new Dictionary<string, CFPlugin>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Answers of CF_Main_getCMLText by expression.</summary>
        public readonly Dictionary<string, string> CMLTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public CFPlugin MainForm;
        public CFPlugin RearForm;
        public CFPlugin.FormWindowState WindowState = CFPlugin.FormWindowState.Normal;
        public CF_Actions CurrentLocation = CF_Actions.MAINMENU;
        /// <summary>What every dialog answers, with the result value it hands back.</summary>
        public DialogResult DialogAnswer = DialogResult.OK;
        public string DialogResultValue = "";
        /// <summary>
        /// Dialog plugins by the dialog they stand for: CF_Main_displayDialog shows the one named,
        /// hands it the params and results below, and returns the form's DialogResult. The library
        /// has no member on CFDialog that takes them, so a dialog plugin reads them here.
        /// </summary>
        public readonly Dictionary<CF_Dialogs, CFPlugin> DialogPlugins = new Dictionary<CF_Dialogs, CFPlugin>();
        public CFDialogParams OpenDialogParams;
        public CFDialogResults OpenDialogResults;
        /// <summary>What CF_Main_getVisibleModal answers for every screen.</summary>
        public bool VisibleModal;

        public HostStandIn()
        {
            ConfigSettings[CF_ConfigSettings.Skin] = "Clean";
            ConfigSettings[CF_ConfigSettings.Language] = "English";
        }

        /// <summary>Registers a plugin under its name and makes this the host of every plugin.</summary>
        public void AddPlugin(string name, CFPlugin plugin)
        {
            Plugins[name] = plugin;
            CFPlugin.s_mainForm = this;
            // A navigation plugin's voice prompts go on to every other plugin.
            if (plugin is CFNavPlugin)
                ((CFNavPlugin)plugin).CF_navVoiceEvent += (sender, e) =>
                {
                    Record("CF_navVoiceEvent", name);
                    foreach (CFPlugin p in new List<CFPlugin>(Plugins.Values)) if (p != plugin) p.CF_fireNavVoiceEvent(e);
                };
        }

        private void Record(string name, params object[] args)
        {
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] is string[]) parts[i] = "[" + string.Join(",", (string[])args[i]) + "]";
                else if (args[i] is CFControlDesc[])
                {
                    List<string> ids = new List<string>();
                    foreach (CFControlDesc d in (CFControlDesc[])args[i]) ids.Add(d.id);
                    parts[i] = "[" + string.Join(",", ids) + "]";
                }
                else parts[i] = args[i] == null ? "null" : args[i].ToString();
            }
            Calls.Add(name + "(" + string.Join(", ", parts) + ")");
        }

        private CFPlugin PluginOf(string command)
        {
            if (command == null) return null;
            int dot = command.IndexOf('.');
            CFPlugin plugin;
            return dot > 0 && Plugins.TryGetValue(command.Substring(0, dot), out plugin) ? plugin : null;
        }

        // Speech
        public void CF_Main_textToSpeech(string text, bool synchronous) { Record("CF_Main_textToSpeech", text, synchronous); }
        public void CF_Main_textToSpeechStop() { Record("CF_Main_textToSpeechStop"); }

        // Config
        public bool CF_Main_getConfigFlag(CF_ConfigFlags flag) { bool v; return ConfigFlags.TryGetValue(flag, out v) && v; }
        public void CF_Main_setConfigFlag(CF_ConfigFlags flag, bool value) { Record("CF_Main_setConfigFlag", flag, value); ConfigFlags[flag] = value; }
        public string CF_Main_getConfigSetting(CF_ConfigSettings setting) { string v; return ConfigSettings.TryGetValue(setting, out v) ? v : ""; }
        public void CF_Main_setConfigSetting(CF_ConfigSettings setting, string value) { Record("CF_Main_setConfigSetting", setting, value); ConfigSettings[setting] = value; }
        public void CF_Main_reloadConfigFiles() { Record("CF_Main_reloadConfigFiles"); }

        // Commands and CML
        public void CF_Main_systemCommands(CF_Actions command, string param1, string param2, string param3, string param4)
        {
            Record("CF_Main_systemCommands", command, param1, param2, param3, param4);
            CFPlugin plugin;
            if (command == CF_Actions.PLUGIN && param1 != null && Plugins.TryGetValue(param1, out plugin))
                plugin.CF_pluginCommand(param2, param3, param4);
        }
        public bool CF_Main_cmlCommand(string command, string[] strparams, CF_ButtonState state, int zone)
        {
            Record("CF_Main_cmlCommand", command, strparams, state, zone);
            CFPlugin plugin = PluginOf(command);
            return plugin != null && plugin.CF_pluginCMLCommand(command, strparams, state, zone);
        }
        public string CF_Main_getCMLText(string expression, int screen)
        {
            string v;
            return expression != null && CMLTexts.TryGetValue(expression, out v) ? v : "";
        }
        public bool CF_Main_createVoiceCommand(string speech, string cml) { Record("CF_Main_createVoiceCommand", speech, cml); return true; }
        public void CF_Main_enableCFAction(CF_Actions action, bool enable) { Record("CF_Main_enableCFAction", action, enable); }
        public bool CF_Main_getCFActionEnabled(CF_Actions action) { return true; }
        public void CF_Main_enableCMLCommand(string command, bool enable) { Record("CF_Main_enableCMLCommand", command, enable); }
        public bool CF_Main_getCMLCommandEnabled(string command) { return true; }
        public string CF_Main_getButtonAction(int number, int zone, out CF_Actions action) { action = CF_Actions.NOTHING; return ""; }
        public void CF_Main_loadHotkey(string key, string cml) { Record("CF_Main_loadHotkey", key, cml); }
        public void CF_Main_oemCommand(string command, string param) { Record("CF_Main_oemCommand", command, param); }
        public void CF_Main_mixerCommand(string command, string param) { Record("CF_Main_mixerCommand", command, param); }
        public void CF_Main_vrCommand(string command, string param) { Record("CF_Main_vrCommand", command, param); }
        public void CF_Main_btCommand(string command, string param) { Record("CF_Main_btCommand", command, param); }

        // Plugins and forms
        public string CF_Main_getPluginData(string plugin, string command, string param)
        {
            CFPlugin p;
            return plugin != null && Plugins.TryGetValue(plugin, out p) ? p.CF_pluginData(command, param) : "";
        }
        public void CF_Main_raisePluginEvent(CFPlugin.CFPluginEventArgs e)
        {
            Record("CF_Main_raisePluginEvent", e.pluginName, e.eventName, e.eventData);
            foreach (CFPlugin p in Plugins.Values) p.CF_firePluginEvent(e);
        }
        public CFPlugin CF_Main_getMainForm() { return MainForm; }
        public CFPlugin CF_Main_getRearForm() { return RearForm; }
        public CFPlugin CF_Main_getPluginForm(string pluginname) { CFPlugin p; return pluginname != null && Plugins.TryGetValue(pluginname, out p) ? p : null; }
        public CFPlugin.FormWindowState CF_Main_getWindowState() { return WindowState; }
        public void CF_Main_setWindowState(CFPlugin.FormWindowState state) { Record("CF_Main_setWindowState", state); WindowState = state; }
        public CF_Actions CF_Main_getCurrentLocation(out string param1) { param1 = ""; return CurrentLocation; }
        public Font CF_Main_getFont(string name, float size, FontStyle style) { return new Font(name, size, style); }
        public bool CF_Main_getGPSVisible() { return false; }
        public bool CF_Main_getMute(int zone) { return false; }
        public bool CF_connectionEstablished() { return false; }
        public DialogResult CF_Main_displayDialog(CF_Dialogs dialog, CFDialogParams dlgParams, CFDialogResults dlgResults)
        {
            Record("CF_Main_displayDialog", dialog, dlgParams.displaytext, dlgParams.display);
            CFPlugin dlg;
            if (DialogPlugins.TryGetValue(dialog, out dlg))
            {
                OpenDialogParams = dlgParams;
                OpenDialogResults = dlgResults;
                dlg.DialogResult = DialogResult.None;
                dlg.CF_pluginShow();
                return dlg.DialogResult;
            }
            dlgResults.resultvalue = DialogResultValue;
            return DialogAnswer;
        }
        public bool CF_Main_getVisibleModal(int screen) { return VisibleModal; }
        public void CF_Main_setVisibleModal(bool modal, int screen) { Record("CF_Main_setVisibleModal", modal, screen); }
        public void CF_Main_sectionFocus(bool tabbing, int screen) { Record("CF_Main_sectionFocus", tabbing, screen); }
        public void CF_Main_updateSectionText(CF_Sections section, string label, string text, int zone) { Record("CF_Main_updateSectionText", section, label, text, zone); }
        public void CF_Main_mainControlsRemove(CFPlugin plugin, CFControlDesc[] controls) { Record("CF_Main_mainControlsRemove", plugin == null ? null : plugin.Name, controls); }
        public void CF_Main_mainControlsCreate(CFPlugin plugin, CFControlDesc[] controls, bool restoreNowPlaying) { Record("CF_Main_mainControlsCreate", plugin == null ? null : plugin.Name, controls, restoreNowPlaying); }
        public void CF_Main_changeSkin(string skin, bool night) { Record("CF_Main_changeSkin", skin, night); }
        public void CF_Main_setMainBackground(string background) { Record("CF_Main_setMainBackground", background); }
        public void CF_Main_closeApplication() { Record("CF_Main_closeApplication"); }
        public void CF_Main_systemRestart() { Record("CF_Main_systemRestart"); }
        public void CF_Main_loadExternalApplication(string name, bool pauseMusic, bool gui, string mixerDevice, string mixerInput, int display, string path, string args, string windowName, bool fullscreen)
        { Record("CF_Main_loadExternalApplication", name, path, args, display); }
        public void CF_Main_changeVis(int vis) { Record("CF_Main_changeVis", vis); }

        // Audio and mixer
        public int CF_Main_getAudioLevel(CF_AudioLevels level) { return 0; }
        public void CF_Main_setAudioLevel(CF_AudioLevels level, int value) { Record("CF_Main_setAudioLevel", level, value); }
        public float CF_Main_getMixerLevel(string device, string input, bool record) { return 0; }
        public void CF_Main_setMixerLevel(string device, string input, int value, bool showdialog, bool record) { Record("CF_Main_setMixerLevel", device, input, value); }
        public void CF_Main_setMixerMute(string device, string input, bool mute) { Record("CF_Main_setMixerMute", device, input, mute); }
        public void CF_Main_setMixerMute(string device, string input, bool mute, bool record) { Record("CF_Main_setMixerMute", device, input, mute, record); }
        public void CF_Main_setMixerRecordSelection(string device, string input) { Record("CF_Main_setMixerRecordSelection", device, input); }
        public void CF_Main_startRecordVoice(string device, string input, string file) { Record("CF_Main_startRecordVoice", device, input, file); }
        public string CF_Main_stopRecordVoice() { Record("CF_Main_stopRecordVoice"); return ""; }
        public void CF_Main_initRecord(string device, string line) { Record("CF_Main_initRecord", device, line); }
        public void CF_Main_clearRecordBuffer(bool play) { Record("CF_Main_clearRecordBuffer", play); }
        public MixerDeviceInput[] CF_Main_getPlaybackDevices() { return new MixerDeviceInput[0]; }
        public MixerDeviceInput[] CF_Main_getRecordDevices() { return new MixerDeviceInput[0]; }
        public void CF_Main_bassSetVis(int stream, bool pause, int zone) { Record("CF_Main_bassSetVis", stream, pause, zone); }
        public CF_AudioStatus CF_Main_getMainAudioStatus() { return CF_AudioStatus.Stopped; }

        // Media
        public bool CF_Main_getCDRipState() { return false; }
        public double CF_Main_getAudioFileDuration(string file) { return 0; }
        public int CF_Main_playAudioFile(string file, AudioCmpltHandler handler) { Record("CF_Main_playAudioFile", file); return 0; }
        public void CF_Main_controlAudioFile(int handle, CF_AudioAction action) { Record("CF_Main_controlAudioFile", handle, action); }
        public int CF_Main_playAudioStream(string url, AudioCmpltHandler handler, string userAgent) { Record("CF_Main_playAudioStream", url); return 0; }
        public void CF_Main_controlAudioStream(int handle, CF_AudioAction action) { Record("CF_Main_controlAudioStream", handle, action); }
        public CF_AudioStatus CF_Main_getAudioStatus(int handle) { return CF_AudioStatus.Stopped; }
        public CFTagInformation CF_Main_getTagInformation(string file) { return new CFTagInformation(); }
        public CFTagInformation CF_Main_getTagInformationStream(int handle) { return new CFTagInformation(); }
        public void CF_Main_updateBufferStatus(string plugin, bool buffering) { Record("CF_Main_updateBufferStatus", plugin, buffering); }
        public bool CF_Main_checkFormat(string[] files, CFTools.ExtensionType type) { return false; }
        public void CF_Main_loadMediaPlaylist(CFListViewItem[] items, int start, bool piclist, bool append) { Record("CF_Main_loadMediaPlaylist", items == null ? 0 : items.Length, start, piclist, append); }
        public void CF_Main_clearPlaylists() { Record("CF_Main_clearPlaylists"); }
        public void CF_Main_setPlayPauseButton(bool pause, int zone) { Record("CF_Main_setPlayPauseButton", pause, zone); }

        // Navigation: answered by the navigation plugin among Plugins, if there is one.
        private CFNavPlugin Nav
        {
            get { foreach (CFPlugin p in Plugins.Values) if (p is CFNavPlugin) return (CFNavPlugin)p; return null; }
        }
        public string CF_Main_navGetInfo(CFNavInfo info) { return Nav != null ? Nav.CF_navGetInfo(info) : ""; }
        public CFNavInfoBundle CF_Main_navGetInfoBundle() { return Nav != null ? Nav.CF_navGetInfoBundle() : null; }
        public void CF_Main_navSetDestination(CFNavLocation location, bool openNav, bool fullScreen) { Record("CF_Main_navSetDestination", openNav, fullScreen); if (Nav != null) Nav.CF_navSetDestination(location, openNav, fullScreen); }
        public CFNavLocation CF_Main_navGetDestination() { return Nav != null ? Nav.CF_navGetDestination() : null; }
        public CFNavLocation CF_Main_navGetLocation() { return Nav != null ? Nav.CF_navGetLocation() : null; }
        public bool CF_Main_navIsVisible() { return Nav != null && Nav.CF_navIsVisible(); }
        public void CF_Main_navZoomIn() { Record("CF_Main_navZoomIn"); if (Nav != null) Nav.CF_navZoomIn(); }
        public void CF_Main_navZoomOut() { Record("CF_Main_navZoomOut"); if (Nav != null) Nav.CF_navZoomOut(); }
        public void CF_Main_navCancelRoute() { Record("CF_Main_navCancelRoute"); if (Nav != null) Nav.CF_navCancelRoute(); }
        public void CF_Main_navShowMenu() { Record("CF_Main_navShowMenu"); if (Nav != null) Nav.CF_navShowMenu(); }
        public void CF_Main_navShowViewMenu() { Record("CF_Main_navShowViewMenu"); if (Nav != null) Nav.CF_navShowViewMenu(); }
        public CFPOICategory[] CF_Main_navGetPOICategories() { return Nav != null ? Nav.CF_navGetPOICategories() : new CFPOICategory[0]; }
        public CFPOICategory[] CF_Main_navGetPOISubCategories(int poinumber) { return Nav != null ? Nav.CF_navGetPOISubCategories(poinumber) : new CFPOICategory[0]; }
        public CFNavLocation[] CF_Main_navGetPOILocations(int poinumber, int subpoinumber) { return Nav != null ? Nav.CF_navGetPOILocations(poinumber, subpoinumber) : new CFNavLocation[0]; }
        public bool CF_Main_navIsPOICategoryVisible(int poinumber) { return Nav != null && Nav.CF_navIsPOICategoryVisible(poinumber); }
        public void CF_Main_navShowPOICategory(int poinumber, bool visible) { Record("CF_Main_navShowPOICategory", poinumber, visible); if (Nav != null) Nav.CF_navShowPOICategory(poinumber, visible); }
        public CFNavLocation[] CF_Main_navGetHistory(int maxlocations) { return Nav != null ? Nav.CF_navGetHistory(maxlocations) : new CFNavLocation[0]; }

        // Phone
        public bool CF_Main_getCallStatus() { return false; }
        public void CF_Main_dial(string number) { Record("CF_Main_dial", number); }
        public Contact CF_Main_getContact(string number) { return null; }
        public List<Contact> CF_Main_getCallList(Bluetooth.CallListType type) { return new List<Contact>(); }

        // Data and apps
        public System.Data.DataTable CF_Main_databaseQuery(string query) { Record("CF_Main_databaseQuery", query); return new System.Data.DataTable(); }
        public void CF_Main_databaseNonQuery(string query) { Record("CF_Main_databaseNonQuery", query); }
        public CFAppInfo[] CF_Main_getInstalledAppInfo() { return new CFAppInfo[0]; }
        public CFAppInstallStatus CF_Main_installAppPackage(string path, bool status, bool upgrade, bool addButton) { Record("CF_Main_installAppPackage", path); return default(CFAppInstallStatus); }
        public bool CF_Main_removeAppPackage(CFAppInfo app, bool confirm, bool status) { Record("CF_Main_removeAppPackage"); return false; }
    }
}
