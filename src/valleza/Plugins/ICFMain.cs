/*
 * Declares every service a plugin can ask of the host: speech, configuration flags and settings,
 * CML and system commands, forms and dialogs, audio and mixer control, media playback, navigation,
 * phone, database and app packages. A class that implements it must supply every member. Several
 * members return one value and hand back a second through an out parameter. The playback members
 * return an integer handle that the matching control and status members take.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace valleza.Plugins
{
    /// <summary>
    /// The interface of the host program (the main form, a CFPlugin of type valleza.CFMain). Every
    /// plugin reaches the host through the one static reference CFPlugin.s_mainForm (also named
    /// mainClass and _CF_Main), which the host sets.
    /// </summary>
    public interface ICFMain
    {
        // Speech
        void CF_Main_textToSpeech(string text, bool synchronous);
        void CF_Main_textToSpeechStop();

        // Config
        bool CF_Main_getConfigFlag(CF_ConfigFlags flag);
        void CF_Main_setConfigFlag(CF_ConfigFlags flag, bool value);
        string CF_Main_getConfigSetting(CF_ConfigSettings setting);
        void CF_Main_setConfigSetting(CF_ConfigSettings setting, string value);
        void CF_Main_reloadConfigFiles();

        // Commands and CML
        void CF_Main_systemCommands(CF_Actions command, string param1, string param2, string param3, string param4);
        /// <summary>
        /// Takes the command and its parameters as separate arguments, which is the shape
        /// CFTools.ParseCMLParams produces, together with a button state and a zone.
        /// </summary>
        bool CF_Main_cmlCommand(string command, string[] strparams, CF_ButtonState state, int zone);
        string CF_Main_getCMLText(string expression, int screen);
        bool CF_Main_createVoiceCommand(string speech, string cml);
        void CF_Main_enableCFAction(CF_Actions action, bool enable);
        bool CF_Main_getCFActionEnabled(CF_Actions action);
        void CF_Main_enableCMLCommand(string command, bool enable);
        bool CF_Main_getCMLCommandEnabled(string command);
        /// <summary>
        /// The action comes back through the out parameter beside the string result, so every
        /// implementation must assign it on every path.
        /// </summary>
        string CF_Main_getButtonAction(int number, int zone, out CF_Actions action);
        void CF_Main_loadHotkey(string key, string cml);
        void CF_Main_oemCommand(string command, string param);
        void CF_Main_mixerCommand(string command, string param);
        void CF_Main_vrCommand(string command, string param);
        void CF_Main_btCommand(string command, string param);

        // Plugins and forms
        string CF_Main_getPluginData(string plugin, string command, string param);
        void CF_Main_raisePluginEvent(CFPlugin.CFPluginEventArgs e);
        CFPlugin CF_Main_getMainForm();
        CFPlugin CF_Main_getRearForm();
        CFPlugin CF_Main_getPluginForm(string pluginname);
        CFPlugin.FormWindowState CF_Main_getWindowState();
        void CF_Main_setWindowState(CFPlugin.FormWindowState state);
        /// <summary>
        /// Follows the same pattern: the location is the return value, and its parameter comes back
        /// in param1.
        /// </summary>
        CF_Actions CF_Main_getCurrentLocation(out string param1);
        Font CF_Main_getFont(string name, float size, FontStyle style);
        bool CF_Main_getGPSVisible();
        bool CF_Main_getMute(int zone);
        bool CF_connectionEstablished();
        /// <summary>
        /// The outcome is the DialogResult. Any further answer has to come back inside dlgResults,
        /// the only other object passed.
        /// </summary>
        DialogResult CF_Main_displayDialog(CF_Dialogs dialog, CFDialogParams dlgParams, CFDialogResults dlgResults);
        bool CF_Main_getVisibleModal(int screen);
        void CF_Main_setVisibleModal(bool modal, int screen);
        void CF_Main_sectionFocus(bool tabbing, int screen);
        void CF_Main_updateSectionText(CF_Sections section, string label, string text, int zone);
        void CF_Main_mainControlsRemove(CFPlugin plugin, CFControlDesc[] controls);
        /// <summary>
        /// Create and Remove both take the owning plugin and an array of control descriptors. Only
        /// Create has the restoreNowPlaying flag.
        /// </summary>
        void CF_Main_mainControlsCreate(CFPlugin plugin, CFControlDesc[] controls, bool restoreNowPlaying);
        void CF_Main_changeSkin(string skin, bool night);
        void CF_Main_setMainBackground(string background);
        void CF_Main_closeApplication();
        void CF_Main_systemRestart();
        void CF_Main_loadExternalApplication(string name, bool pauseMusic, bool gui, string mixerDevice, string mixerInput, int display, string path, string args, string windowName, bool fullscreen);
        void CF_Main_changeVis(int vis);

        // Audio and mixer
        int CF_Main_getAudioLevel(CF_AudioLevels level);
        void CF_Main_setAudioLevel(CF_AudioLevels level, int value);
        float CF_Main_getMixerLevel(string device, string input, bool record);
        void CF_Main_setMixerLevel(string device, string input, int value, bool showdialog, bool record);
        void CF_Main_setMixerMute(string device, string input, bool mute);
        /// <summary>
        /// This overload adds the record flag to the three-argument one before it, and an
        /// implementer must supply both.
        /// </summary>
        void CF_Main_setMixerMute(string device, string input, bool mute, bool record);
        void CF_Main_setMixerRecordSelection(string device, string input);
        void CF_Main_startRecordVoice(string device, string input, string file);
        string CF_Main_stopRecordVoice();
        void CF_Main_initRecord(string device, string line);
        void CF_Main_clearRecordBuffer(bool play);
        MixerDeviceInput[] CF_Main_getPlaybackDevices();
        MixerDeviceInput[] CF_Main_getRecordDevices();
        void CF_Main_bassSetVis(int stream, bool pause, int zone);
        CF_AudioStatus CF_Main_getMainAudioStatus();

        // Media
        bool CF_Main_getCDRipState();
        double CF_Main_getAudioFileDuration(string file);
        /// <summary>
        /// Returns an int handle for the file. controlAudioFile and getAudioStatus take that
        /// handle, and the handler is passed along with the file.
        /// </summary>
        int CF_Main_playAudioFile(string file, AudioCmpltHandler handler);
        void CF_Main_controlAudioFile(int handle, CF_AudioAction action);
        /// <summary>
        /// Streams get handles in the same way, and controlAudioStream takes them; this call also
        /// carries a user agent string.
        /// </summary>
        int CF_Main_playAudioStream(string url, AudioCmpltHandler handler, string userAgent);
        void CF_Main_controlAudioStream(int handle, CF_AudioAction action);
        CF_AudioStatus CF_Main_getAudioStatus(int handle);
        CFTagInformation CF_Main_getTagInformation(string file);
        CFTagInformation CF_Main_getTagInformationStream(int handle);
        void CF_Main_updateBufferStatus(string plugin, bool buffering);
        /// <summary>
        /// Uses the same CFTools.ExtensionType as CFTools.checkExtension, but takes a whole array
        /// of files.
        /// </summary>
        bool CF_Main_checkFormat(string[] files, CFTools.ExtensionType type);
        void CF_Main_loadMediaPlaylist(CFControls.CFListViewItem[] items, int start, bool piclist, bool append);
        void CF_Main_clearPlaylists();
        void CF_Main_setPlayPauseButton(bool pause, int zone);

        // Navigation
        string CF_Main_navGetInfo(CFNavInfo info);
        CFNavInfoBundle CF_Main_navGetInfoBundle();
        void CF_Main_navSetDestination(CFNavLocation location, bool openNav, bool fullScreen);
        CFNavLocation CF_Main_navGetDestination();
        CFNavLocation CF_Main_navGetLocation();
        bool CF_Main_navIsVisible();
        void CF_Main_navZoomIn();
        void CF_Main_navZoomOut();
        void CF_Main_navCancelRoute();
        void CF_Main_navShowMenu();
        void CF_Main_navShowViewMenu();
        CFPOICategory[] CF_Main_navGetPOICategories();
        CFPOICategory[] CF_Main_navGetPOISubCategories(int poinumber);
        /// <summary>
        /// Categories are addressed by their numbers rather than by CFPOICategory objects:
        /// poinumber picks the category and subpoinumber the sub-category.
        /// </summary>
        CFNavLocation[] CF_Main_navGetPOILocations(int poinumber, int subpoinumber);
        bool CF_Main_navIsPOICategoryVisible(int poinumber);
        void CF_Main_navShowPOICategory(int poinumber, bool visible);
        CFNavLocation[] CF_Main_navGetHistory(int maxlocations);

        // Phone
        bool CF_Main_getCallStatus();
        void CF_Main_dial(string number);
        Contact CF_Main_getContact(string number);
        /// <summary>
        /// The type argument selects which call list comes back. It returns a List&lt;Contact&gt;,
        /// unlike the other collection members, which return arrays.
        /// </summary>
        List<Contact> CF_Main_getCallList(Bluetooth.CallListType type);

        // Data and apps
        System.Data.DataTable CF_Main_databaseQuery(string query);
        void CF_Main_databaseNonQuery(string query);
        CFAppInfo[] CF_Main_getInstalledAppInfo();
        CFAppInstallStatus CF_Main_installAppPackage(string path, bool status, bool upgrade, bool addButton);
        bool CF_Main_removeAppPackage(CFAppInfo app, bool confirm, bool status);
    }
}
