/*
 * Sets up a plugin form for one skin section and passes plugin requests on to the main form.
 * CF3_initSection clears the form and picks either the main skin or the plugin's own skin reader.
 * It then loads the section's off and down images and builds each enabled skin control whose
 * display-hook flag is on. Last, it sizes and places the form and sets up its hide timers. Most
 * other methods are thin wrappers around s_mainForm that log any exception and return a default
 * value. The control-set methods read named sets of controls from the skin and hide or show them,
 * either on this form (ControlsCreate) or on the main form (CF3_mainControlsCreate); both store
 * the set name in the static SkinReader.activeControlSet while reading and reset it to an empty
 * string afterwards.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using valleza.Plugins;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Linq;
using System.Web;

namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        #region CFPlugin Members

        /// <summary>
        /// Builds the form for one skin section in four stages: skin and image setup, control
        /// creation, bounds, and auto-hide. Each stage has its own try block, so a failure in one
        /// is logged with its tag (1, 2a/2b, 3, 4) and the later stages still run. A null or empty
        /// sectionID leaves the form untouched.
        /// </summary>
        protected void CF3_initSection(string sectionID)
        {
            // Everything runs only when ExecutionGuard.Current.IsAllowed(92) returns true;
            // otherwise the call returns at once.
            if (ExecutionGuard.Current.IsAllowed(92))
            {
                if (sectionID == null || sectionID == "")
                    return;

                // The plugin name is read before any clearing. A non-empty name selects the
                // plugin's own skin and language readers; a null or empty one selects the main
                // skin.
                string savedPluginName = CF_params.pluginName;
                bool useCustomSkinReader = (savedPluginName != null && savedPluginName != "");

                // Remove any existing controls before we init section
                CF_clearControls();

                // Clear the icon path cache.
                this.ClearIconPathCache();

                // Uppercased so the later comparisons with "MAIN" and "VOLUME" match whatever
                // casing is passed in, e.g. "main" becomes "MAIN".
                currentSection = sectionID.ToUpper();

                // Written back after CF_clearControls and ClearIconPathCache, so the name used
                // below and in the error logs is the one read on entry, whatever those calls did
                // to it.
                CF_params.pluginName = savedPluginName;

                CFTools.writeLog("CFPLUGIN", "CF3_initSection", "sectionid = " + sectionID + ", plugin = " + useCustomSkinReader.ToString());

                // From here on the local sectionID holds the uppercased form, so every skin lookup
                // below uses it.
                sectionID = currentSection;

                try
                {
                    // With no plugin name the plugin reader is set to null. The SkinReader lookups
                    // and the ratio choice below then fall back to the main skin, and all paths
                    // point at the application's Skins and Languages folders and the system config
                    // file.
                    if (!useCustomSkinReader) // Main valleza skin
                    {
                        pluginSkinReader = null;

                        CF_params.pluginSkin = SkinReader.currentSkin;
                        CF_params.pluginLanguage = CF_getConfigSetting(CF_ConfigSettings.Language);

                        // Built with DirectorySeparatorChar rather than a fixed slash; for a skin
                        // named X under startup path S this gives S\Skins\X on Windows.
                        CF_params.pluginSkinPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin;
                        CF_params.pluginLanguagePath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Languages";
                        CF_params.pluginLanguageFile = CF_params.pluginLanguagePath + Path.DirectorySeparatorChar + CF_params.pluginLanguage + ".xml";

                        CF_params.pluginConfigFile = CFPath.SystemConfigFile;
                    }
                    else if (pluginSkinReader == null || pluginLang == null)
                    {
                        // The plugin readers are rebuilt by CF3_initPlugin in three cases, checked
                        // in this order: they do not exist yet, the configured skin or language
                        // differs from the one the plugin loaded, or reinitPlugins is set. If none
                        // applies, the existing readers are reused as they are.
                        CFTools.writeLog("CFPLUGIN", "CF3_initSection", "Calling CF_initPlugin() to initialize plugin skin and lang readers");
                        CF3_initPlugin(CF_params.pluginName, CF_params.isGUI);
                    }
                    else if (CF_params.pluginSkin != CF_getConfigSetting(CF_ConfigSettings.Skin) || CF_params.pluginLanguage != CF_getConfigSetting(CF_ConfigSettings.Language))
                    {
                        CFTools.writeLog("CFPLUGIN", "CF3_initSection", "Calling CF_initPlugin() due to skin/lang change");
                        CF3_initPlugin(CF_params.pluginName, CF_params.isGUI);
                    }
                    else if (reinitPlugins)
                    {
                        // Checked last, so a reload for this reason only happens when both readers
                        // exist and skin and language are unchanged.
                        CFTools.writeLog("CFPLUGIN", "CF3_initSection", "Calling CF_initPlugin() due to resolution change");
                        CF3_initPlugin(CF_params.pluginName, CF_params.isGUI);
                    }

                    CFTools.writeLog("CFPLUGIN", "CF3_initSection", "skin = " + CF_params.pluginSkin + ", lang = " + CF_params.pluginLanguage);

                    // A missing or unparsable disableautosize attribute makes Boolean.Parse throw.
                    // The exception is swallowed and the default false stays, so autosizing is on
                    // unless the section says "true" in any casing.
                    bool disableAutoSize = false;
                    try { disableAutoSize = Boolean.Parse(SkinReader.GetSectionAttribute(sectionID, "disableautosize", pluginSkinReader)); }
                    catch { }

                    // Ratios come from the plugin reader when one is in use, else from the main
                    // skin. When autosizing is disabled, widthRatios and heightRatios keep
                    // whatever values they held before this call.
                    if (!disableAutoSize)
                    {
                        widthRatios = pluginSkinReader == null ? SkinReader.mainSkinWidthRatio : pluginSkinReader.skinWidthRatio;
                        heightRatios = pluginSkinReader == null ? SkinReader.mainSkinHeightRatio : pluginSkinReader.skinHeightRatio;
                    }

                    // Logs one width/height pair per display. heightRatios is read with the same
                    // index, so it needs at least as many entries as widthRatios, or the loop
                    // throws into the tag 1 catch.
                    for (Int32 i = 0; i < widthRatios.Length; i++)
                    {
                        CFTools.writeLog("CFPLUGIN", "CF3_initSection", "Skin Ratios " + (i + 1).ToString() + ": width = " + widthRatios[i] + ", height = " + heightRatios[i]);
                    }

                    // A non-empty skinIdOverride.off or .down from the display hooks replaces the
                    // default image ids "Off" and "Down"; null or empty falls back to those
                    // defaults.
                    String offImagePath = SkinReader.GetSkinImagePath(sectionID, CF_displayHooks.skinIdOverride.off == null || CF_displayHooks.skinIdOverride.off == "" ? "Off" : CF_displayHooks.skinIdOverride.off, pluginSkinReader);
                    String downImagePath = SkinReader.GetSkinImagePath(sectionID, CF_displayHooks.skinIdOverride.down == null || CF_displayHooks.skinIdOverride.down == "" ? "Down" : CF_displayHooks.skinIdOverride.down, pluginSkinReader);

                    // Skin image paths are relative and use forward slashes; they are joined to
                    // the skin folder with the platform separator, e.g. "Images/off.png" becomes
                    // the skin path followed by \Images\off.png on Windows. An empty result means
                    // no image and stays empty.
                    if (offImagePath != "")
                        offImagePath = CF_params.pluginSkinPath + Path.DirectorySeparatorChar + offImagePath.Replace("/", Path.DirectorySeparatorChar.ToString());
                    if (downImagePath != "")
                        downImagePath = CF_params.pluginSkinPath + Path.DirectorySeparatorChar + downImagePath.Replace("/", Path.DirectorySeparatorChar.ToString());

                    CFTools.writeLog("CFPLUGIN", "CF3_initSection", "offimagepath = " + offImagePath + ", downimagepath = " + downImagePath);

                    // Images are loaded when at least one path was found, so CF_loadImages can
                    // receive one empty path.
                    if (offImagePath != "" || downImagePath != "")
                    {
                        CF_loadImages(offImagePath, downImagePath, sectionID);
                    }

                    // Uses pluginSkin, so a plugin with its own skin gets the generic.png from
                    // that skin's Icons folder.
                    genericIconPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin + Path.DirectorySeparatorChar + "Icons" + Path.DirectorySeparatorChar + "generic.png";
                }
                catch (Exception ex)
                {
                    // An error in skin setup is logged with tag 1 and control loading still runs,
                    // possibly with paths or ratios left from an earlier call.
                    CFTools.writeError("CF3_initSection (" + CF_params.pluginName + ") 1: " + ex.Message, ex.StackTrace);
                }

                // Initialize controls based on skin
                try
                {
                    // Starts empty so the loop below does nothing when loadSkinControls is false.
                    SkinReader_Control[] skinControls = new SkinReader_Control[0];

                    if (CF_displayHooks.controlsIdOverride != null)
                    {
                        CFTools.writeLog("CFPLUGIN", "CF3_initSection", "controlsIdOverride = " + CF_displayHooks.controlsIdOverride);
                    }

                    // When loadSkinControls is false no skin control is built; only a log line is
                    // written.
                    if (loadSkinControls)
                    {
                        // An empty controls override is replaced with "CONTROLS" and written back
                        // into CF_displayHooks, so the default stays set for later calls too.
                        if (CF_displayHooks.controlsIdOverride == null || CF_displayHooks.controlsIdOverride == "")
                        {
                            CF_displayHooks.controlsIdOverride = "CONTROLS";
                        }
                        
                        // A sectionIdOverride makes the controls come from another skin section,
                        // while images, bounds and timers still use sectionID.
                        if (CF_displayHooks.sectionIdOverride != null && CF_displayHooks.sectionIdOverride != "")
                        {
                            skinControls = SkinReader.GetControls(CF_displayHooks.sectionIdOverride, null, pluginSkinReader, CF_displayHooks.controlsIdOverride, true);
                        }
                        else
                        {
                            skinControls = SkinReader.GetControls(sectionID, null, pluginSkinReader, CF_displayHooks.controlsIdOverride, true);
                        }

                        CFTools.writeLog("CFPLUGIN", "CF3_initSection", "Control Count = " + skinControls.Length.ToString());
                    }
                    else
                    {
                        CFTools.writeLog("CFPLUGIN", "CF3_initSection", "loadControls DisplayHook is unset, do not load controls");
                    }

                    // Each control is built in its own try, so one bad control is logged with tag
                    // 2a and the rest still load. Controls whose CF_Enabled is false are skipped.
                    for (int i = 0; i < skinControls.Length; i++)
                    {
                        try
                        {
                            if (!skinControls[i].CF_Enabled)
                                continue;

                            // Each handled control type has a matching CF_displayHooks.loadControl
                            // flag, and a cleared flag skips that type. Types not listed here are
                            // ignored.
                            switch (skinControls[i].CF_ControlType)
                            {
                                case CFSkinControlType.Gauge:
                                    if (CF_displayHooks.loadControl.gauges)
                                        prepareGauge(new SkinReader.ControlDescription(skinControls[i]));
                                    break;

                                case CFSkinControlType.AdvancedListIndexer:
                                    if (CF_displayHooks.loadControl.advancedlistindexer)
                                        LoadAdvancedListIndexer(new SkinReader.Control(skinControls[i]));
                                    break;

                                case CFSkinControlType.PositionIndicator:
                                    if (CF_displayHooks.loadControl.positionindicators)
                                        LoadPositionIndicatorControl(new SkinReader.Control(skinControls[i]));
                                    break;

                                case CFSkinControlType.GestureArea:
                                    if (CF_displayHooks.loadControl.gestureareas)
                                        LoadControlGestureArea(new SkinReader.Control(skinControls[i]));
                                    break;

                                case CFSkinControlType.Label:
                                    if (CF_displayHooks.loadControl.labels)
                                        LoadLabelControl(new SkinReader.Control(skinControls[i]));
                                    break;

                                case CFSkinControlType.Button:
                                    if (CF_displayHooks.loadControl.buttons)
                                        onCreateButtonControl(new CFIXml(skinControls[i]));
                                    break;

                                case CFSkinControlType.PictureBox:
                                    if (CF_displayHooks.loadControl.pictureboxes)
                                        LoadPictureBoxControl(new SkinReader.Control(skinControls[i]));
                                    break;

                                case CFSkinControlType.PictureBox2:
                                    if (CF_displayHooks.loadControl.pictureboxes2)
                                        LoadPictureBox2Control(new SkinReader.Control(skinControls[i]));
                                    break;

                                // Sliders are gated by the buttons flag, so clearing that flag
                                // also stops sliders from loading.
                                case CFSkinControlType.Slider:
                                    if (CF_displayHooks.loadControl.buttons)
                                        onCreateSliderControl(new CFIXml(skinControls[i]));
                                    break;

                                case CFSkinControlType.ListView:
                                    if (CF_displayHooks.loadControl.listviews)
                                        createPluginList(new CFIXml(skinControls[i]));
                                    break;

                                case CFSkinControlType.AdvancedList:
                                    if (CF_displayHooks.loadControl.advlistviews)
                                        onCreateAdvancedList(new CFIXml(skinControls[i]));
                                    break;

                                case CFSkinControlType.Panel:
                                    if (CF_displayHooks.loadControl.panels)
                                        createPluginPanel(new CFIXml(skinControls[i]));
                                    break;

                                case CFSkinControlType.Visualization:
                                    if (CF_displayHooks.loadControl.visuals)
                                        createPluginVis(new CFIXml(skinControls[i]));
                                    break;

                                case CFSkinControlType.Carousel:
                                    if (CF_displayHooks.loadControl.carousels)
                                        createPluginCarousel(new CFIXml(skinControls[i]));
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            CFTools.writeError("CF3_initSection (" + CF_params.pluginName + ") 2a: " + ex.Message, ex.StackTrace);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Tag 2b covers failures outside the per-control loop, such as reading the
                    // control list itself.
                    CFTools.writeError("CF3_initSection (" + CF_params.pluginName + ") 2b: " + ex.Message, ex.StackTrace);
                }

                try
                {
                    // Parsed again because the first result is scoped to the earlier try block;
                    // the same fallback to false applies.
                    Boolean disableAutoSize = false;

                    try
                    {
                        disableAutoSize = Boolean.Parse(SkinReader.GetSectionAttribute(sectionID, "disableautosize", pluginSkinReader));
                    }
                    catch
                    {
                    }

                    // The attribute named by boundsAttribute takes priority, and the plain "bounds"
                    // attribute is used only when that one is empty.
                    String skinBounds = SkinReader.GetSectionAttribute(sectionID, boundsAttribute, pluginSkinReader);
                    if (skinBounds == "")
                    {
                        skinBounds = SkinReader.GetSectionAttribute(sectionID, "bounds", pluginSkinReader);
                    }

                    CFTools.writeLog("CFPLUGIN", "CF3_initSection", "Skin Bounds = " + skinBounds);

                    // The rectangle is in unscaled skin coordinates; the display ratio and the
                    // screen offsets are added below.
                    Rectangle skinBoundsValue = SkinReader.ParseBounds(skinBounds);

                    // Center the form on screen when no bounds attribute is found and this section exists in the skin xml.
                    // However we will avoid this operation with the VOLUME section, because we want Volume controls to
                    // be embedded in the StatusBar plugin.
                    if (skinBoundsValue.X == 0 && skinBoundsValue.Y == 0 && SkinReader.SectionExists(sectionID, pluginSkinReader) && sectionID != "VOLUME")
                    {
                        // In case of an error, we will silently discard this change.
                        try
                        {
                            // Centering uses SkinReader.width and height, not the screen: with
                            // SkinReader.width 800 and a section width 400, X becomes 200 before
                            // scaling.
                            skinBoundsValue.X = (SkinReader.width - skinBoundsValue.Width) / 2;
                            skinBoundsValue.Y = (SkinReader.height - skinBoundsValue.Height) / 2;
                        }
                        catch { }
                    }

                    // Screen rectangle = skin value times the display's ratio (1 when autosize is
                    // disabled), plus the SkinReader offset, plus the origin of the target screen.
                    // currentDisplayNumber is 1-based, hence the -1. Example: X 100, ratio 1.5,
                    // xOffset 0 and a second screen starting at 1920 give 150 + 1920 = 2070. Width
                    // and height are only multiplied by the ratio.
                    if (!useCustomSkinReader)
                    {
                        this.Bounds = new Rectangle((Int32)(skinBoundsValue.X * (disableAutoSize ? 1 : SkinReader.mainSkinWidthRatio[currentDisplayNumber - 1])) + SkinReader.xOffset + CFTools.AllScreens[currentDisplayNumber - 1].Bounds.X,
                            (Int32)(skinBoundsValue.Y * (disableAutoSize ? 1 : SkinReader.mainSkinHeightRatio[currentDisplayNumber - 1])) + SkinReader.yOffset + CFTools.AllScreens[currentDisplayNumber - 1].Bounds.Y,
                            (Int32)(skinBoundsValue.Width * (disableAutoSize ? 1 : SkinReader.mainSkinWidthRatio[currentDisplayNumber - 1])),
                            (Int32)(skinBoundsValue.Height * (disableAutoSize ? 1 : SkinReader.mainSkinHeightRatio[currentDisplayNumber - 1])));
                    }
                    else
                    {
                        // Same formula, but the ratios come from the plugin's own reader; the
                        // offsets still come from the main SkinReader.
                        this.Bounds = new Rectangle((Int32)(skinBoundsValue.X * (disableAutoSize ? 1 : pluginSkinReader.skinWidthRatio[currentDisplayNumber - 1])) + SkinReader.xOffset + CFTools.AllScreens[currentDisplayNumber - 1].Bounds.X, 
                            (Int32)(skinBoundsValue.Y * (disableAutoSize ? 1 : pluginSkinReader.skinHeightRatio[currentDisplayNumber - 1])) + SkinReader.yOffset + CFTools.AllScreens[currentDisplayNumber - 1].Bounds.Y, 
                            (Int32)(skinBoundsValue.Width * (disableAutoSize ? 1 : pluginSkinReader.skinWidthRatio[currentDisplayNumber - 1])), 
                            (Int32)(skinBoundsValue.Height * (disableAutoSize ? 1 : pluginSkinReader.skinHeightRatio[currentDisplayNumber - 1])));
                    }

                    CFTools.writeLog("CFPLUGIN", "CF3_initSection", "Adjusted Skin Bounds = " + this.Bounds.X + ";" + this.Bounds.Y + ";" + this.Bounds.Width + ";" + this.Bounds.Height + ", disableautosize = " + disableAutoSize);
                }
                catch (Exception ex)
                {
                    // A failure here leaves the form's Bounds as they were before the call.
                    CFTools.writeError("CF3_initSection (" + CF_params.pluginName + ") 3: " + ex.Message, ex.StackTrace);
                }

                // Auto hide settings
                try
                {
                    // Auto-hide is only configured for sections that exist in the skin; otherwise
                    // autoHideInterval, lostFocusHide and both timers keep their previous values.
                    if (SkinReader.SectionExists(sectionID, pluginSkinReader))
                    {
                        // Get values from skin xml
                        String skinAutoHide = SkinReader.GetSectionAttribute(sectionID, "autohide", pluginSkinReader);
                        String skinLostFocusHide = SkinReader.GetSectionAttribute(sectionID, "lostfocushide", pluginSkinReader);

                        // Parse autohide value
                        try { autoHideInterval = Int32.Parse(skinAutoHide); }
                        catch { autoHideInterval = 0; }

                        // Parse lostfocushide value
                        try { lostFocusHide = Boolean.Parse(skinLostFocusHide); }
                        catch { lostFocusHide = false; }

                        // Autohide setup
                        if (autoHideInterval != 0)
                        {
                            // A value such as "3000" gives a 3000 ms timer; a missing or
                            // non-numeric value parses to 0 and creates no timer. Any earlier
                            // timer is disposed before the new one replaces it, and the new one
                            // starts disabled.
                            if (autoHideTimer != null) autoHideTimer.Dispose();
                            autoHideTimer = new System.Windows.Forms.Timer();
                            autoHideTimer.Enabled = false;
                            autoHideTimer.Interval = autoHideInterval;
                            autoHideTimer.Tick += new EventHandler(AutoHideTimer_Tick);
                        }

                        // LostFocusHide setup
                        if (lostFocusHide)
                        {
                            // The delay timer has a fixed 500 ms interval and is replaced the same
                            // way as the auto-hide timer.
                            if (delayHideTimer != null) delayHideTimer.Dispose();
                            delayHideTimer = new System.Windows.Forms.Timer();
                            delayHideTimer.Enabled = false;
                            delayHideTimer.Interval = 500;
                            delayHideTimer.Tick += new EventHandler(DelayHideTimer_Tick);
                            // Removing the handler before adding it keeps exactly one
                            // DelayHideForm subscription, however often the section is
                            // initialised.
                            this.LostFocus -= new EventHandler(DelayHideForm);
                            this.LostFocus += new EventHandler(DelayHideForm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError("CF3_initSection (" + CF_params.pluginName + ") 4: " + ex.Message, ex.StackTrace);
                }

                // Only the main skin's MAIN section sets secondButtonSet; a plugin section named
                // MAIN does not.
                if (!useCustomSkinReader && sectionID == "MAIN")
                {
                    secondButtonSet = true;
                }

                CFTools.writeLog("made it to end of init");
            }
        }

        /// <summary>
        /// Runs the command as a click in zone -1.
        /// </summary>
        public bool CF3_executeCMLAction(string command)
        {
            return CF3_executeCMLAction(command, CF_ButtonState.Click, -1);
        }

        /// <summary>
        /// Plays the click sound only for Click, then ParseCMLParams splits off the parameters.
        /// command is passed by ref, so the string given to the main form is whatever that call
        /// leaves in it. Returns false for a null or empty command, and also after logging when
        /// anything throws.
        /// </summary>
        public bool CF3_executeCMLAction(string command, CF_ButtonState bstate, int zone)
        {
            bool result = false;

            try
            {
                if (command != null && command != "")
                {
                    if (bstate == CF_ButtonState.Click)
                    {
                        CF_systemCommand(CF_Actions.CLICKSOUND);
                    }

                    // Parse the command and its params
                    String[] cmlParams = CFTools.ParseCMLParams(ref command);

                    // Call CF's CML command exec.
                    result = s_mainForm.CF_Main_cmlCommand(command, cmlParams, bstate, zone);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Returns the main form's result, or false after logging if the call throws.
        /// </summary>
        protected bool CF3_createVoiceCommand(string speechtext, string cmlcommand)
        {
            bool retval = false;
            try { retval = s_mainForm.CF_Main_createVoiceCommand(speechtext, cmlcommand); }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
            return retval;
        }

        /// <summary>
        /// Does nothing when no main form is set; errors are logged, not rethrown.
        /// </summary>
        protected void CF3_reloadConfigFiles()
        {
            try
            {
                if (s_mainForm != null)
                    s_mainForm.CF_Main_reloadConfigFiles();
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Returns null when there is no main form or the query throws, so callers must handle
        /// null.
        /// </summary>
        protected System.Data.DataTable CF3_databaseQuery(string querytext)
        {
            try
            {
                if (s_mainForm != null)
                    return s_mainForm.CF_Main_databaseQuery(querytext);
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
            return null;
        }

        /// <summary>
        /// Errors are logged, not rethrown, so the caller cannot tell whether the statement ran.
        /// </summary>
        protected void CF3_databaseNonQuery(string querytext)
        {
            try
            {
                if (s_mainForm != null)
                    s_mainForm.CF_Main_databaseNonQuery(querytext);
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Clears this form's icon path cache before changing the action. It then invalidates the
        /// main form, so its display is repainted with the new state.
        /// </summary>
        protected void CF3_enableCFAction(CF_Actions action, bool enable)
        {
            try
            {
                // Clear the icon path cache to prepare it for the change
                this.ClearIconPathCache();

                // Set the enable flag
                s_mainForm.CF_Main_enableCFAction(action, enable);

                // Invalidate main order to refresh display
                ((Control)s_mainForm).Invalidate();
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Returns false when the call throws, including when s_mainForm is not set.
        /// </summary>
        public bool CF3_getCFActionEnabled(CF_Actions action)
        {
            bool result = false;

            try { result = s_mainForm.CF_Main_getCFActionEnabled(action); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }

            return result;
        }

        /// <summary>
        /// Same steps as CF3_enableCFAction, plus a redraw of this plugin's carousels when it has
        /// any.
        /// </summary>
        protected void CF3_enableCMLCommand(string cmlcommand, bool enable)
        {
            try
            {
                // Clear the icon path cache to prepare it for the change
                this.ClearIconPathCache();

                // Set the enable flag
                s_mainForm.CF_Main_enableCMLCommand(cmlcommand, enable);

                // Invalidate main order to refresh display
                ((Control)s_mainForm).Invalidate();

                // Redraw the carousel
                if (carousels != null)
                {
                    CF_redrawCarousels();
                }
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// The carousel part of CF3_enableCMLCommand, kept in a method of its own so that the
        /// command switch runs where WPF is missing (no carousels then).
        /// </summary>
        private void CF_redrawCarousels()
        {
            // Redraws each carousel in carouselArray in order; an empty array does nothing.
            if (carouselArray.Length > 0)
            {
                for (int i = 0; i < carouselArray.Length; i++)
                {
                    carouselArray[i].redrawCarousel();
                }
            }
        }

        /// <summary>
        /// Returns false when the call throws, including when s_mainForm is not set.
        /// </summary>
        public bool CF3_getCMLCommandEnabled(string cmlcommand)
        {
            bool result = false;

            try { result = s_mainForm.CF_Main_getCMLCommandEnabled(cmlcommand); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }

            return result;
        }

        /// <summary>
        /// Returns null when there is no main form or the lookup throws.
        /// </summary>
        public Contact CF3_getContact(string name)
        {
            try
            {
                if (s_mainForm != null)
                    return s_mainForm.CF_Main_getContact(name);
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
            return null;
        }

        /// <summary>
        /// Ignored when no main form is set; exceptions are logged.
        /// </summary>
        public void CF3_setMainBackground(string filename)
        {
            try
            {
                if (s_mainForm != null)
                    s_mainForm.CF_Main_setMainBackground(filename);
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Passes the event to the main form; ignored when none is set, and exceptions are logged.
        /// </summary>
        public void CF3_raisePluginEvent(CFPlugin.CFPluginEventArgs e)
        {
            try
            {
                if (s_mainForm != null)
                    s_mainForm.CF_Main_raisePluginEvent(e);
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Ignored when no main form is set; exceptions are logged.
        /// </summary>
        public void CF3_systemRestart()
        {
            try
            {
                if (s_mainForm != null)
                    s_mainForm.CF_Main_systemRestart();
            }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        public CFAppInfo[] CF3_getInstalledAppInfo()
        {
            // Starts as an empty array, so callers get zero entries rather than null when there is
            // no main form or the call throws.
            CFAppInfo[] result = new CFAppInfo[0];
            try { if (s_mainForm != null) result = s_mainForm.CF_Main_getInstalledAppInfo(); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
            return result;
        }

        /// <summary>
        /// Short form that passes upgrade false and addbuttonaction true. Failure is returned if
        /// the call throws.
        /// </summary>
        protected CFAppInstallStatus CF3_installAppPackage(string packagepath, bool showstatus)
        {
            CFAppInstallStatus result = CFAppInstallStatus.Failure;
            try { result = s_mainForm.CF_Main_installAppPackage(packagepath, showstatus, false, true); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
            return result;
        }

        /// <summary>
        /// Failure is returned if the call throws; otherwise the main form's status is passed
        /// through.
        /// </summary>
        protected CFAppInstallStatus CF3_installAppPackage(string packagepath, bool showstatus, bool upgrade, bool addbuttonaction)
        {
            CFAppInstallStatus result = CFAppInstallStatus.Failure;
            try { result = s_mainForm.CF_Main_installAppPackage(packagepath, showstatus, upgrade, addbuttonaction); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
            return result;
        }

        /// <summary>
        /// Returns false if the removal throws.
        /// </summary>
        protected bool CF3_removeAppPackage(CFAppInfo appinfo, bool showconfirm, bool showstatus)
        {
            bool result = false;
            try { result = s_mainForm.CF_Main_removeAppPackage(appinfo, showconfirm, showstatus); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
            return result;
        }

        /// <summary>
        /// Passes this plugin along with the descriptions; ignored when no main form is set.
        /// </summary>
        protected void CF3_mainControlsRemove(CFControlDesc[] controls)
        {
            try { if (s_mainForm != null) s_mainForm.CF_Main_mainControlsRemove(this, controls); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Passes this plugin along with the descriptions and the restorenowplaying flag; ignored
        /// when no main form is set.
        /// </summary>
        protected void CF3_mainControlsCreate(CFControlDesc[] controls, bool restorenowplaying)
        {
            try { if (s_mainForm != null) s_mainForm.CF_Main_mainControlsCreate(this, controls, restorenowplaying); }
            catch (Exception ex)
            { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Uses the section set by the last CF3_initSection.
        /// </summary>
        protected void CF3_mainControlsCreate()
        {
            CF3_mainControlsCreate(currentSection);
        }

        /// <summary>
        /// Always applies SHOWMAINCONTROLS/HIDEMAINCONTROLS to the given section first. With
        /// useRouteControlSets, it then reads the navigation InRoute flag and applies the matching
        /// in-route or no-route sets twice, to this form's own controls and then to the main
        /// form's. Those route sets use currentSection, not sectionID.
        /// </summary>
        protected void CF3_mainControlsCreate(string sectionID)
        {
            // Runs only when ExecutionGuard.Current.IsAllowed(96) returns true.
            if (ExecutionGuard.Current.IsAllowed(96))
            {
                string controlSetShow = "SHOWMAINCONTROLS";
                string controlSetHide = "HIDEMAINCONTROLS";

                CF3_mainControlsCreate(sectionID, controlSetShow, controlSetHide);

                // Show/Hide controls based on InRoute flag
                try
                {
                    if (useRouteControlSets)
                    {
                        // If InRoute does not parse as a boolean, the exception is logged and all
                        // route sets are skipped.
                        if (Boolean.Parse(CF_navGetInfo(CFNavInfo.InRoute)))
                        {
                            controlSetShow = "SHOWCONTROLSINROUTE";
                            controlSetHide = "HIDECONTROLSINROUTE";
                        }
                        else
                        {
                            controlSetShow = "SHOWCONTROLSNOROUTE";
                            controlSetHide = "HIDECONTROLSNOROUTE";
                        }
                        // Example: while in a route this hides HIDECONTROLSINROUTE and shows
                        // SHOWCONTROLSINROUTE on this form.
                        ControlsCreate(currentSection, controlSetShow, controlSetHide);

                        // InRoute is read again, so the main-form sets follow the flag as it is at
                        // this moment.
                        if (Boolean.Parse(CF_navGetInfo(CFNavInfo.InRoute)))
                        {
                            controlSetShow = "SHOWMAINCONTROLSINROUTE";
                            controlSetHide = "HIDEMAINCONTROLSINROUTE";
                        }
                        else
                        {
                            controlSetShow = "SHOWMAINCONTROLSNOROUTE";
                            controlSetHide = "HIDEMAINCONTROLSNOROUTE";
                        }
                        CF3_mainControlsCreate(currentSection, controlSetShow, controlSetHide);
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Applies a hide set, then a show set, to this form's own controls; either set is skipped
        /// when null or empty. Control types other than button, slider, label and picture box are
        /// ignored.
        /// </summary>
        private void ControlsCreate(string sectionID, string controlSetShow, string controlSetHide)
        {
            // Runs only when ExecutionGuard.Current.IsAllowed(100) returns true.
            if (ExecutionGuard.Current.IsAllowed(100))
            {
                CFTools.writeLog("CFPLUGIN", "ControlsCreate", "controlSetShow = " + controlSetShow + ", controlSetHide = " + controlSetHide);

                try
                {
                    if (controlSetHide != null && controlSetHide != "")
                    {
                        // Remove any individual controls if skinned and a control set is provided.
                        // Controls not specifically listed under the provided control set will not be removed from CF.
                        SkinReader.activeControlSet = controlSetHide;
                        SkinReader_Control[] activeControls = SkinReader.GetControls(sectionID, "", pluginSkinReader, SkinReader.activeControlSet, true);
                        for (Int32 i = 0; i < activeControls.Length; i++)
                        {
                            if (activeControls[i].CF_ControlType == CFSkinControlType.Button || activeControls[i].CF_ControlType == CFSkinControlType.Slider)
                            {
                                // An empty setFlag removes the button or slider outright. A
                                // non-empty one keeps it and only clears its enable flag, so a
                                // later show set can turn it back on.
                                if (activeControls[i].CF_Options.setFlag == "")
                                {
                                    CF_removeButton(activeControls[i].CF_ControlName);
                                }
                                else
                                {
                                    CF_setButtonEnableFlag(activeControls[i].CF_ControlName, false);
                                }
                            }
                            else if (activeControls[i].CF_ControlType == CFSkinControlType.Label)
                            {
                                CF_setLabelEnableFlag(activeControls[i].CF_ControlName, false);
                            }
                            else if (activeControls[i].CF_ControlType == CFSkinControlType.PictureBox)
                            {
                                CF_setPictureBoxEnableFlag(activeControls[i].CF_ControlName, false);
                            }
                        }
                    }

                    if (controlSetShow != null && controlSetShow != "")
                    {
                        SkinReader.activeControlSet = controlSetShow;
                        SkinReader_Control[] activeControls = SkinReader.GetControls(sectionID, "", pluginSkinReader, SkinReader.activeControlSet, true);
                        for (Int32 i = 0; i < activeControls.Length; i++)
                        {
                            if (activeControls[i].CF_ControlType == CFSkinControlType.Button || activeControls[i].CF_ControlType == CFSkinControlType.Slider)
                            {
                                // A negative ID means the control does not exist on this form yet,
                                // so it is created from the skin by name; otherwise only its
                                // enable flag is set.
                                Int32 buttonID = CF_getButtonID(activeControls[i].CF_ControlName);
                                if (buttonID >= 0)
                                {
                                    CF_setButtonEnableFlag(activeControls[i].CF_ControlName, true);
                                }
                                else
                                {
                                    if (activeControls[i].CF_ControlType == CFSkinControlType.Button)
                                    {
                                        CF3_createButton(activeControls[i].CF_ControlName);
                                    }
                                    else
                                    {
                                        CF3_createSlider(activeControls[i].CF_ControlName);
                                    }
                                }
                            }
                            else if (activeControls[i].CF_ControlType == CFSkinControlType.Label)
                            {
                                // Labels follow the same rule: re-enable an existing one, or
                                // create it when the ID is negative.
                                Int32 labelID = CF_getLabelID(activeControls[i].CF_ControlName);
                                if (labelID >= 0)
                                {
                                    CF_setLabelEnableFlag(activeControls[i].CF_ControlName, true);
                                }
                                else
                                {
                                    CF3_createLabel(activeControls[i].CF_ControlName);
                                }
                            }
                            else if (activeControls[i].CF_ControlType == CFSkinControlType.PictureBox)
                            {
                                // Picture boxes follow the same rule as labels.
                                Int32 pictureBoxID = CF_getPictureBoxID(activeControls[i].CF_ControlName);
                                if (pictureBoxID >= 0)
                                {
                                    CF_setPictureBoxEnableFlag(activeControls[i].CF_ControlName, true);
                                }
                                else
                                {
                                    CF3_createPictureBox(activeControls[i].CF_ControlName);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
                // Reset after the catch, so the shared SkinReader.activeControlSet is cleared even
                // when reading or building failed.
                SkinReader.activeControlSet = "";
            }
        }

        /// <summary>
        /// Sends descriptions for a hide set and then a show set to the main form, which removes
        /// and creates those controls there. Each description holds the name, operation type,
        /// whether setFlag is non-empty, control type, section and this plugin.
        /// </summary>
        public void CF3_mainControlsCreate(string sectionID, string controlSetShow, string controlSetHide)
        {
            // Returns at once unless ExecutionGuard.Current.IsAllowed(104) returns true.
            if (!ExecutionGuard.Current.IsAllowed(104))
            {
                return;
            }

            CFTools.writeLog("CFPLUGIN", "CF3_mainControlsCreate", "controlSetShow = " + controlSetShow + ", controlSetHide = " + controlSetHide);

            try
            {
                // The plugin has changed the main controls: they are sent again on show and
                // restored on hide (CFPlugin_VisibleChanged).
                mainControlsChanged = true;
                // A null or empty hide set skips removal; the show set is still applied.
                if (controlSetHide != null && controlSetHide != "")
                {
                    // Remove any MAIN controls.
                    SkinReader.activeControlSet = controlSetHide;
                    SkinReader_Control[] activeControls = SkinReader.GetControls(sectionID, "", pluginSkinReader, SkinReader.activeControlSet, true);
                    CFControlDesc[] controls = new CFControlDesc[activeControls.Length];
                    for (Int32 i = 0; i < activeControls.Length; i++)
                    {
                        controls[i] = (new CFControlDesc(activeControls[i].CF_ControlName, activeControls[i].CF_OperationType, activeControls[i].CF_Options.setFlag != "", activeControls[i].CF_ControlType, sectionID, this));
                    }
                    // The descriptions are built even without a main form; only the call is
                    // skipped.
                    if (s_mainForm != null)
                    {
                        s_mainForm.CF_Main_mainControlsRemove(this, controls);
                    }
                }

                if (controlSetShow != null && controlSetShow != "")
                {
                    // Create MAIN controls.
                    SkinReader.activeControlSet = controlSetShow;
                    SkinReader_Control[] activeControls = SkinReader.GetControls(sectionID, "", pluginSkinReader, SkinReader.activeControlSet, true);
                    CFControlDesc[] controls = new CFControlDesc[activeControls.Length];
                    for (Int32 i = 0; i < activeControls.Length; i++)
                    {
                        controls[i] = (new CFControlDesc(activeControls[i].CF_ControlName, activeControls[i].CF_OperationType, activeControls[i].CF_Options.setFlag != "", activeControls[i].CF_ControlType, sectionID, this));
                    }
                    if (s_mainForm != null)
                    {
                        // The show set is created with restorenowplaying false.
                        s_mainForm.CF_Main_mainControlsCreate(this, controls, false);
                    }
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            CFTools.writeLog("CFPLUGIN", "CF3_mainControlsCreate", "Exiting", CFTools.DebugLevel.THREE);
            // Cleared even after an error, as in ControlsCreate.
            SkinReader.activeControlSet = "";
        }

        /// <summary>
        /// Restores for the section set by the last CF3_initSection.
        /// </summary>
        protected void CF3_mainControlsRestore()
        {
            CF3_mainControlsRestore(currentSection);
        }

        /// <summary>
        /// With useRouteControlSets, it first restores the in-route or no-route set that matches
        /// the current InRoute flag, on this form through ControlsRestore and then on the main
        /// form. Both use currentSection with hide set DO_NOT_SHOW. After that it restores
        /// SHOWMAINCONTROLS/HIDEMAINCONTROLS for sectionID.
        /// </summary>
        protected void CF3_mainControlsRestore(string sectionID)
        {
            // Runs only when ExecutionGuard.Current.IsAllowed(108) returns true.
            if (ExecutionGuard.Current.IsAllowed(108))
            {
                // Close any button sets.
                try
                {
                    if (useRouteControlSets)
                    {
                        string controlSetShow;
                        string controlSetHide;

                        // If InRoute does not parse as a boolean, the exception is logged and both
                        // route restores are skipped.
                        if (Boolean.Parse(CF_navGetInfo(CFNavInfo.InRoute)))
                        {
                            controlSetShow = "SHOWCONTROLSINROUTE";
                            controlSetHide = "DO_NOT_SHOW";
                        }
                        else
                        {
                            controlSetShow = "SHOWCONTROLSNOROUTE";
                            controlSetHide = "DO_NOT_SHOW";
                        }

                        ControlsRestore(currentSection, controlSetShow, controlSetHide);

                        if (Boolean.Parse(CF_navGetInfo(CFNavInfo.InRoute)))
                        {
                            controlSetShow = "SHOWMAINCONTROLSINROUTE";
                            controlSetHide = "DO_NOT_SHOW";
                        }
                        else
                        {
                            controlSetShow = "SHOWMAINCONTROLSNOROUTE";
                            controlSetHide = "DO_NOT_SHOW";
                        }

                        CF3_mainControlsRestore(currentSection, controlSetShow, controlSetHide);
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }

                // Runs after the catch, so the default main control sets are restored even when
                // the route part failed.
                CF3_mainControlsRestore(sectionID, "SHOWMAINCONTROLS", "HIDEMAINCONTROLS");
            }
        }

        /// <summary>
        /// Forwards to the four-argument overload with true as the last argument.
        /// </summary>
        public void CF3_mainControlsRestore(string sectionID, string controlSetShow, string controlSetHide)
        {
            CF3_mainControlsRestore(sectionID, controlSetShow, controlSetHide, true);
        }
        #endregion CFPlugin Members
    }
}
