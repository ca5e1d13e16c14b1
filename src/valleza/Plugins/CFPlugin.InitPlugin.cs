/*
 * Keeps a plugin form's skin controls in step with the host and sets the plugin up at start.
 * CF_updateCMLText rebuilds each label and button text from its CML expression through
 * _CF_Main.CF_Main_getCMLText; slider buttons get the result as a number and pass it to
 * CF_setSlider. The gauge, position-indicator and slider setters find a control by name, store the
 * new value and repaint only that control's bounds when the value changed. CF3_initPlugin must run
 * first: it fills the instance name, language reader, display names and config reader that the
 * other code reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using System.IO;
using System.Diagnostics;

namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        
        #region Public Functions
        
        /// <summary>
        /// Labels and buttons with an empty CMLText are left alone, and while the form is hidden
        /// every item is skipped unless rebuildLabelsButtons is set. An expression split on '+'
        /// mixes literal parts and looked-up parts. For example, "{Now playing: }+ARTIST" gives
        /// "Now playing: " followed by the host's ARTIST text.
        /// </summary>
        public void CF_updateCMLText()
        {
            if(CFEncoder.EncVerifier.CheckCopy(76)) return;
            // A single try wraps both loops, so an exception on one label skips the remaining
            // labels and all buttons until the next call.
            try
            {
                for (int i = 0; i < labelArray.Length; i++) //Labels
                {
                    if (labelArray[i].CMLText != null && labelArray[i].CMLText != "")
                    {
                        if (!this.Visible && !rebuildLabelsButtons) continue;

                        string labelString = "";
                        if (labelArray[i].CMLText.IndexOf("+") != -1)
                        {
                            string[] cmlSplit = labelArray[i].CMLText.Split('+');
                            foreach (string cmlCore in cmlSplit)
                            {
                                // A part counts as literal when its trimmed form starts with '{'.
                                // The braces are removed, but the untrimmed part is appended, so
                                // spaces around it stay in the text.
                                if (cmlCore.Trim().StartsWith("{"))
                                { labelString += cmlCore.Replace("{", "").Replace("}", ""); }
                                else if (cmlCore.IndexOf(":") != -1 && cmlCore.IndexOf("screen") != -1)
                                {
                                    // Only labels accept a "NAME:screenN" part. "TIME:screen2"
                                    // resolves TIME for screen 2; "TIME:screen" has a suffix of 6
                                    // characters, so the target stays -1.
                                    string[] cmlCore2 = cmlCore.Trim().Split(':');
                                    int screentarget = -1;
                                    // The parse runs only for suffixes longer than 6 characters. A
                                    // suffix whose remaining text is not a number, such as
                                    // "screenX", falls back to -1.
                                    if (cmlCore2[1].Length > 6 && !CF_tryParseInt(cmlCore2[1].Replace("screen", ""), out screentarget)) screentarget = -1;
                                    labelString += _CF_Main.CF_Main_getCMLText(cmlCore2[0], screentarget);
                                }
                                else labelString += _CF_Main.CF_Main_getCMLText(cmlCore.Trim(), _CF_isScreen ? _CF_screenIndex : -1);
                            }
                            // Three spaces are collapsed first and then two. A run of four spaces
                            // left between joined parts becomes two spaces and then one.
                            labelString = labelString.Replace("   ", " ");
                            labelString = labelString.Replace("  ", " ");
                        }
                        else labelString = _CF_Main.CF_Main_getCMLText(labelArray[i].CMLText, _CF_isScreen ? _CF_screenIndex : -1);
                        CF_setLabelText(i, labelString, true);
                    }
                }
            
                for (int i = 0; i < buttonArray.Length; i++) //Buttons
                {
                    if (buttonArray[i].CMLText != null && buttonArray[i].CMLText != "")
                    {
                        if (!this.Visible && !rebuildLabelsButtons) continue;

                        string buttonString = "";
                        if (buttonArray[i].CMLText.IndexOf("+") != -1)
                        {
                            string[] cmlSplit = buttonArray[i].CMLText.Split('+');
                            foreach (string cmlCore in cmlSplit)
                            {
                                // Buttons handle only literal and plain lookup parts; a
                                // "NAME:screenN" part is passed to the host unchanged, including
                                // the colon.
                                if (cmlCore.Trim().StartsWith("{"))
                                { buttonString += cmlCore.Replace("{", "").Replace("}", ""); }
                                else buttonString += _CF_Main.CF_Main_getCMLText(cmlCore.Trim(), _CF_isScreen ? _CF_screenIndex : -1);
                            }

                            buttonString = buttonString.Replace("   ", " ");
                            buttonString = buttonString.Replace("  ", " ");
                        }
                        else buttonString = _CF_Main.CF_Main_getCMLText(buttonArray[i].CMLText, _CF_isScreen ? _CF_screenIndex : -1);
                        // For a slider button, the CML text is read as the slider value rather
                        // than shown as a caption.
                        if (!buttonArray[i].sliderControl)
                        {
                            CF_setButtonText(i, buttonString, true);
                        }
                        else
                        {
                            int buttonValue = 0;
                            // Text that does not parse is mapped to -1. A real value of -1 is
                            // therefore treated the same way and disables the slider.
                            try{ buttonValue = int.Parse(buttonString); }catch{ buttonValue = -1; }
                            if (buttonValue == -1)
                            {
                                // The enable flag is changed only when it differs from the current
                                // state, to avoid extra calls.
                                if (buttonArray[i].buttonEnabled) CF_setButtonEnableFlag(buttonArray[i].Name, false);
                            }
                            else
                            {
                                if (!buttonArray[i].buttonEnabled) CF_setButtonEnableFlag(buttonArray[i].Name, true);
                                // Re-enabling happens before the value is set, so a slider that
                                // was disabled by bad text comes back with the new position.
                                CF_setSlider(buttonArray[i].Name, buttonValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        public void CF_setGauge(string which, int svalue)
        {
            try
            {
                // An unknown gauge name gives -1, and the call does nothing.
                int thisGaugeID = CF_getGaugeID(which);
                if (thisGaugeID == -1) return;

                // An unchanged value causes no store and no repaint, so repeated polling with the
                // same number costs nothing.
                if (gaugeArray[thisGaugeID].currentposition != svalue)
                {
                    gaugeArray[thisGaugeID].currentposition = svalue;
                    this.Invalidate(gaugeArray[thisGaugeID].Bounds);
                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        public void CF_setPositionIndicator(string which, int positioncount, int currentposition)
        {
            // Returns with no effect when CFEncoder.EncVerifier.CheckCopy(80) reports true. The
            // same guard, with other arguments, also opens the update, slider, init and
            // button-text methods.
            if(CFEncoder.EncVerifier.CheckCopy(80)) return;
            try
            {
                int thisPositionIndicatorID = CF_getPositionIndicatorID(which);
                if (thisPositionIndicatorID == -1) return;

                // A repaint is needed when either the number of positions or the current position
                // moves. For example, going from 3 of 10 to 3 of 12 still repaints.
                if (positioncount != positionindicatorArray[thisPositionIndicatorID].positioncount || currentposition != positionindicatorArray[thisPositionIndicatorID].currentposition)
                {
                    positionindicatorArray[thisPositionIndicatorID].positioncount = positioncount;
                    positionindicatorArray[thisPositionIndicatorID].currentposition = currentposition;
                    this.Invalidate(new Rectangle(positionindicatorArray[thisPositionIndicatorID].Bounds.X, positionindicatorArray[thisPositionIndicatorID].Bounds.Y, positionindicatorArray[thisPositionIndicatorID].Bounds.Width, positionindicatorArray[thisPositionIndicatorID].Bounds.Height));
                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        public void CF_setSlider(string which, int svalue)
        {
            if(CFEncoder.EncVerifier.CheckCopy(84)) return;
                  
            try
            {
                // The button is looked up by name. CF_updateCMLText passes buttonArray[i].Name
                // here.
                int thisButtonID = CF_getButtonID(which);
                if (thisButtonID == -1) return;

                // The thumb position is recomputed only when the value changes, so a call with the
                // current value leaves sliderBounds as it is.
                if (svalue != buttonArray[thisButtonID].sliderValue)
                {
                    // Out-of-range values are not clamped to the nearest end; they reset to
                    // sliderMin. With min 0 and max 100, a value of 150 or -5 stores 0.
                    if (svalue >= buttonArray[thisButtonID].sliderMin && svalue <= buttonArray[thisButtonID].sliderMax)
                    { 
                        buttonArray[thisButtonID].sliderValue = svalue;
                    }
                    else
                    {
                        buttonArray[thisButtonID].sliderValue = buttonArray[thisButtonID].sliderMin;                        
                    }
                    
                    if (buttonArray[thisButtonID].orientation == CFControls.CFOrientation.HORIZONTAL)
                    {
                        if (buttonArray[thisButtonID].sliderAlignment == CFControls.CFSliderAlignment.LEFT)
                        {
                            // Maps the value onto the track after shifting it by -sliderMin. For
                            // min 0, max 100, track 10..210 and value 50, this gives 10 + 200 *
                            // (50/100) = 110. For min -10, max 10 and value 0, the fraction is
                            // (0+10)/(10+10) = 0.5.
                            buttonArray[thisButtonID].sliderBounds.X = (int)(buttonArray[thisButtonID].sliderMinX + ((buttonArray[thisButtonID].sliderMaxX - buttonArray[thisButtonID].sliderMinX) * ((float)((float)((float)buttonArray[thisButtonID].sliderValue - buttonArray[thisButtonID].sliderMin) / (float)((float)buttonArray[thisButtonID].sliderMax - buttonArray[thisButtonID].sliderMin)))));
                        }
                        else
                        {
                            // This is the mirrored horizontal mapping, measured back from
                            // sliderMaxX. With track 10..210, range 0..100 and value 25, X = 10 +
                            // 200 - 50 = 160, while the LEFT branch gives 60.
                            buttonArray[thisButtonID].sliderBounds.X = (int)(buttonArray[thisButtonID].sliderMinX + (buttonArray[thisButtonID].sliderMaxX - buttonArray[thisButtonID].sliderMinX - (buttonArray[thisButtonID].sliderMaxX - buttonArray[thisButtonID].sliderMinX) * ((float)((float)((float)buttonArray[thisButtonID].sliderValue - buttonArray[thisButtonID].sliderMin) / (float)((float)buttonArray[thisButtonID].sliderMax - buttonArray[thisButtonID].sliderMin)))));
                        }
                    }
                    else
                    {
                        if (buttonArray[thisButtonID].sliderAlignment == CFControls.CFSliderAlignment.BOTTOM)
                        {
                            // For a bottom-aligned vertical slider, the value grows upward from
                            // sliderMaxY. With track 20..120, range 0..100 and value 25, Y = 120 -
                            // 25 = 95.
                            buttonArray[thisButtonID].sliderBounds.Y = (int)(buttonArray[thisButtonID].sliderMaxY - ((buttonArray[thisButtonID].sliderMaxY - buttonArray[thisButtonID].sliderMinY) * ((float)((float)((float)buttonArray[thisButtonID].sliderValue - buttonArray[thisButtonID].sliderMin) / (float)((float)buttonArray[thisButtonID].sliderMax - buttonArray[thisButtonID].sliderMin)))));
                        }
                        else
                        {
                            // The top-aligned form computes minY + span - span*fraction. With
                            // track 20..120 and value 25, that is 20 + 100 - 25 = 95.
                            buttonArray[thisButtonID].sliderBounds.Y = (int)(buttonArray[thisButtonID].sliderMinY + (buttonArray[thisButtonID].sliderMaxY - buttonArray[thisButtonID].sliderMinY - (buttonArray[thisButtonID].sliderMaxY - buttonArray[thisButtonID].sliderMinY) * ((float)((float)((float)buttonArray[thisButtonID].sliderValue - buttonArray[thisButtonID].sliderMin) / (float)((float)buttonArray[thisButtonID].sliderMax - buttonArray[thisButtonID].sliderMin)))));
                        }
                    }

                    // The whole button rectangle is invalidated, so the track and the old and new
                    // thumb positions are all redrawn together.
                    this.Invalidate(new Rectangle(buttonArray[thisButtonID].Bounds.X, buttonArray[thisButtonID].Bounds.Y, buttonArray[thisButtonID].Bounds.Width, buttonArray[thisButtonID].Bounds.Height));
                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }
 
        #endregion
  
        #region Init Function CF3_initPlugin()

        /// <summary>
        /// Sets up instance names, theme, language, display names and the per-plugin config, in
        /// that order. A null or empty name returns after logging and changes nothing. Any
        /// exception is logged and stops the remaining steps, which can leave pluginLang or
        /// pluginConfig unset.
        /// </summary>
        protected void CF3_initPlugin(string mainPluginName, bool isGUI)
        {
            if(CFEncoder.EncVerifier.CheckCopy(88)) return;

            CFTools.writeLog("CFPLUGIN", "CF3_initPlugin", "pluginName = " + mainPluginName);
            if (mainPluginName == null || mainPluginName == "") return;

            try
            {
                
                // The form is marked initialised before the steps that can fail, so the flag stays
                // true even if a later step throws.
                _CF_initFormDone = true;

                _CF_isGUI = isGUI;
                // Keep-alive is only ever turned on here, for GUI plugins; a non-GUI call leaves
                // its earlier value.
                if (isGUI) _CF_keepAlive = isGUI;

                _CF_Plugin_Instance = mainPluginName;

                // Only non-GUI plugins get the upper-cased instance key; GUI plugins keep whatever
                // _CF_pluginInstance already held.
                if (!isGUI) _CF_pluginInstance = mainPluginName.ToUpper();

                _CF_Plugin_Theme = CF_getConfigSetting(CF_ConfigSettings.Skin);
                _CF_Plugin_Language = CF_getConfigSetting(CF_ConfigSettings.Language);

                // The build is read from StartupPath/Plugins/<name>/<name>.dll, so the assembly
                // must follow that folder and file naming.
                _CF_Plugin_Build = CFTools.GetVersion(CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + mainPluginName + Path.DirectorySeparatorChar + mainPluginName + ".dll");

                if (!Directory.Exists(CFTools.AppDataPath + Path.DirectorySeparatorChar + "Plugins"))
                {
                    Directory.CreateDirectory(CFTools.AppDataPath + Path.DirectorySeparatorChar + "Plugins");
                }

                //Initilize SkinReader
                if (_CF_isGUI)
                {
                    // Changes are deployed before the SkinReader is built, so the reader sees the
                    // current skin path.
                    CF_deployChanges();
                    pluginSkinReader = new SkinReader(CF_params.pluginSkinPath);
                    if (pluginSkinReader == null)
                    {
                        CFTools.writeLog("CFPLUGIN", "CF3_initPlugin", "ERROR: PLUGIN SKINREADER INIT");
                        return;
                    }
                }
                else
                {
                    _CF_Plugin_MediaVar = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + _CF_Plugin_Instance;
                }

                //Load language
                _CF_LanguagePath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + mainPluginName + Path.DirectorySeparatorChar + "Languages";
                _CF_LanguageFile = _CF_LanguagePath + Path.DirectorySeparatorChar + _CF_Plugin_Language + ".xml";
                if (Directory.Exists(_CF_LanguagePath))
                {
                    // The language fallback order is the configured language, then English.xml,
                    // then the first file found in the folder, opened as found; the language name
                    // taken from it is upper-cased.
                    if (!File.Exists(CF_params.pluginLanguageFile))
                    {
                        _CF_LanguageFile = CF_params.pluginLanguagePath + Path.DirectorySeparatorChar + "English.xml";
                    }
                    if (!File.Exists(CF_params.pluginLanguageFile))
                    {
                        DirectoryInfo di = new DirectoryInfo(CF_params.pluginLanguagePath);
                        FileInfo[] rgFiles = di.GetFiles();
                        foreach (FileInfo fi in rgFiles)
                        {
                            // The language name is the file name with ".xml" removed and
                            // upper-cased, so "Deutsch.xml" gives "DEUTSCH". The Replace is
                            // case-sensitive, so ".XML" would stay in the name.
                            _CF_Plugin_Language = fi.Name.Replace(".xml", "").ToUpper();
                            _CF_LanguageFile = fi.FullName;
                            break;
                        }
                    }

                    if (File.Exists(_CF_LanguageFile))
                    {
                        pluginLang = new LanguageReader(_CF_LanguageFile);
                    }
                }
                else
                {
                    // With no Languages folder inside the plugin, the application-wide
                    // Languages/<configured language>.xml is used instead.
                    pluginLang = new LanguageReader(CFTools.StartupPath + Path.DirectorySeparatorChar + "Languages" + Path.DirectorySeparatorChar + CF_getConfigSetting(CF_ConfigSettings.Language) + ".xml");
                }

                // Each display text is looked up first at the document root, then under the
                // upper-cased instance name, and otherwise falls back to the plugin name. For
                // instance "Radio", the second path is /APPLANG/RADIO/DISPLAYNAME.
                if (pluginLang.ReadField("/APPLANG/DISPLAYNAME") != "")
                {
                    CF_params.displayName = pluginLang.ReadField("/APPLANG/DISPLAYNAME");
                }
                else if (pluginLang.ReadField("/APPLANG/" + _CF_Plugin_Instance.ToUpper() + "/DISPLAYNAME") != "")
                {
                    CF_params.displayName = pluginLang.ReadField("/APPLANG/" + _CF_Plugin_Instance.ToUpper() + "/DISPLAYNAME");
                }
                else
                {
                    CF_params.displayName = mainPluginName;
                }
                CFTools.writeLog("CFPLUGIN", "CF3_initPlugin", "displayName = " + CF_params.displayName, CFTools.DebugLevel.FOUR);

                if (pluginLang.ReadField("/APPLANG/SETTINGSDISPLAYNAME") != "")
                {
                    CF_params.settingsDisplayName = pluginLang.ReadField("/APPLANG/SETTINGSDISPLAYNAME");
                }
                else if (pluginLang.ReadField("/APPLANG/" + _CF_Plugin_Instance.ToUpper() + "/SETTINGSDISPLAYNAME") != "")
                {
                    CF_params.settingsDisplayName = pluginLang.ReadField("/APPLANG/" + _CF_Plugin_Instance.ToUpper() + "/SETTINGSDISPLAYNAME");
                }
                else
                {
                    CF_params.settingsDisplayName = mainPluginName;
                }
                CFTools.writeLog("CFPLUGIN", "CF3_initPlugin", "settingsDisplayName = " + CF_params.settingsDisplayName, CFTools.DebugLevel.FOUR);

                // The description has no final fallback, so when neither path holds a value,
                // settingsDisplayDesc keeps its previous value.
                if (pluginLang.ReadField("/APPLANG/SETTINGSDISPLAYDESC") != "")
                {
                    CF_params.settingsDisplayDesc = pluginLang.ReadField("/APPLANG/SETTINGSDISPLAYDESC");
                }
                else if (pluginLang.ReadField("/APPLANG/" + _CF_Plugin_Instance.ToUpper() + "/SETTINGSDISPLAYDESC") != "")
                {
                    CF_params.settingsDisplayDesc = pluginLang.ReadField("/APPLANG/" + _CF_Plugin_Instance.ToUpper() + "/SETTINGSDISPLAYDESC");
                }
                CFTools.writeLog("CFPLUGIN", "CF3_initPlugin", "settingsDisplayDesc = " + CF_params.settingsDisplayDesc, CFTools.DebugLevel.FIVE);

                //Load settings
                _CF_PluginConfigPath = (_CF_UseGlobalConfig ? CFTools.AppDataPathGlobal : CFTools.AppDataPath) + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + mainPluginName;
                _CF_PluginConfigFile = _CF_PluginConfigPath + Path.DirectorySeparatorChar + "config.xml";
                if (!Directory.Exists(_CF_PluginConfigPath))
                {
                    Directory.CreateDirectory(_CF_PluginConfigPath);
                }
                // On first run the config is seeded by copying the shipped config.xml from the
                // plugin folder, if there is one; otherwise the text from CF_pluginDefaultConfig()
                // is written.
                if (!File.Exists(CF_params.pluginConfigFile))
                {
                    if (File.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + mainPluginName + Path.DirectorySeparatorChar + "config.xml"))
                    {
                        File.Copy(CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + mainPluginName + Path.DirectorySeparatorChar + "config.xml", CF_params.pluginConfigFile);
                    }
                    if (!File.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + mainPluginName + Path.DirectorySeparatorChar + "config.xml"))
                    {
                        using (StreamWriter s = new StreamWriter(_CF_PluginConfigFile))
                        {
                            s.Write(CF_pluginDefaultConfig());
                            s.Close();
                        }                        
                    }
                }
                // The reader is created even when a file already existed, so earlier settings on
                // disk are kept and not overwritten.
                pluginConfig = new ConfigReader(this, _CF_PluginConfigFile);

            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Passes false as the second argument to CF_writePluginLog on every call.
        /// </summary>
        protected void CF3_writePluginLog(string msg)
        {
            CF_writePluginLog(msg, false);
        }

        #endregion

        #region Private Functions

        private void CF_setButtonText(int which, string text, bool applyTextCase)
        {
            if(CFEncoder.EncVerifier.CheckCopy(72)) return;
            try
            {
                // Null is treated as empty text, so a cleared CML value blanks the button instead
                // of failing the comparison.
                if (text == null) text = "";

                // The incoming raw text is compared with the stored, case-converted text. With
                // UpperCase, a stored "PLAY" and an incoming "Play" count as different, so the
                // button is reassigned "PLAY" and redrawn.
                if (buttonArray[which].Text != text)
                {
                    if (applyTextCase)
                    {
                        if (buttonArray[which].textcase == TextCases.LowerCase) buttonArray[which].Text = CFTools.ConvertTextCase(text, TextCases.LowerCase);
                        else if (buttonArray[which].textcase == TextCases.UpperCase) buttonArray[which].Text = CFTools.ConvertTextCase(text, TextCases.UpperCase);
                        else if (buttonArray[which].textcase == TextCases.TitleCase) buttonArray[which].Text = CFTools.ConvertTextCase(text, TextCases.TitleCase);
                        else buttonArray[which].Text = text;
                    }
                    else buttonArray[which].Text = text;

                    // Setting Draw together with invalidating the bounds makes the next paint
                    // render the new caption.
                    buttonArray[which].Draw = true;
                    this.Invalidate(buttonArray[which].Bounds);
                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        /// <summary>
        /// Returns false and sets value to 0 when the text is not a valid Int32.
        /// </summary>
        private static bool CF_tryParseInt(string text, out int value)
        {
            return Int32.TryParse(text, out value);
        }

        #endregion
    }
}
