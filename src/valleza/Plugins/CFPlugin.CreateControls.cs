/*
 * Creates, shows and hides the skin-defined controls of a plugin form, and forwards main-screen
 * and data requests to the host form s_mainForm. Control sets are read by putting a set name into
 * the static SkinReader.controlSet, reading that set's descriptions for a section, and clearing
 * the field again afterwards. Each CF3_create method calls a private prepare method that builds
 * the control from the current section's skin description, finds it again by name, wires any
 * handlers and then invalidates its bounds so it is repainted. Host calls check s_mainForm for
 * null, and exceptions are logged and swallowed, so callers get an empty or default value instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valleza.Plugins;
using System.Drawing;

namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
		#region Main wrappers

        /// <summary>
        /// Swaps two control sets on this form: controls in controlSetShow are turned off, and
        /// controls in controlSetHide are turned on or created. Either set may be null or empty,
        /// and that half is then skipped. Errors are only logged, so an exception part way through
        /// leaves the controls handled so far as they are.
        /// </summary>
        private void ControlsRestore(string sectionID, string controlSetShow, string controlSetHide)
        {
            CFTools.writeLog("CFPLUGIN", "ControlsRestore", "controlSetShow = " + controlSetShow + ", controlSetHide = " + controlSetHide);

            try
            {
                if (controlSetShow != null && controlSetShow != "")
                {
                    // The set name is stored in the static field and also passed to
                    // GetSkinControlType, and it stays set until the end of the method.
                    SkinReader.controlSet = controlSetShow;
                    SkinReader.ControlDescription[] buttontemp = SkinReader.GetSkinControlType(sectionID, "", pluginSkinReader, SkinReader.controlSet,true);

                    for (int i = 0; i < buttontemp.Length; i++)
                    {
                        if (buttontemp[i].type == CFSkinControlType.Button || buttontemp[i].type == CFSkinControlType.Slider)
                        {
                            // A button or slider whose skin action is empty is removed outright.
                            // One with an action is only disabled, so it keeps its place and can
                            // be enabled again by name. Sliders go through the button calls
                            // because they live in the same button list.
                            if (buttontemp[i].buttondesc.action == "")
                                this.CF_removeButton(buttontemp[i].name);
                            else
                                this.CF_setButtonEnableFlag(buttontemp[i].name, false);
                        }
                        else if (buttontemp[i].type == CFSkinControlType.Label)
                            this.CF_setLabelEnableFlag(buttontemp[i].name, false);
                        else if (buttontemp[i].type == CFSkinControlType.PictureBox)
                            this.CF_setPictureBoxEnableFlag(buttontemp[i].name, false);
                    }
                }

                if (controlSetHide != null && controlSetHide != "")
                {
                    SkinReader.controlSet = controlSetHide;
                    SkinReader.ControlDescription[] buttontemp = SkinReader.GetSkinControlType(sectionID, "", pluginSkinReader,SkinReader.controlSet,true);

                    for (int i = 0; i < buttontemp.Length; i++)
                    {

                        if (buttontemp[i].type == CFSkinControlType.Button || buttontemp[i].type == CFSkinControlType.Slider)
                        {
                            // A negative ID means the control is not on the form yet, so it is
                            // built from the skin instead of enabled. Creation reads the
                            // description through getSection(), not through sectionID, and
                            // SkinReader.controlSet still holds the hide set while it runs.
                            int id = this.CF_getButtonID(buttontemp[i].name);

                            if (id >= 0)
                                this.CF_setButtonEnableFlag(buttontemp[i].name, true);
                            else
                            {
                                // The one-argument slider overload takes its settings from the
                                // skin description alone, with no range or handlers.
                                if (buttontemp[i].type == CFSkinControlType.Button)
                                    this.CF3_createButton(buttontemp[i].name);
                                else
                                    this.CF3_createSlider(buttontemp[i].name);
                            }
                        }
                        else if (buttontemp[i].type == CFSkinControlType.Label)
                        {
                            int id = this.CF_getLabelID(buttontemp[i].name);
                            if (id >= 0)
                                this.CF_setLabelEnableFlag(buttontemp[i].name, true);
                            else
                                this.CF3_createLabel(buttontemp[i].name);
                        }
                        else if (buttontemp[i].type == CFSkinControlType.PictureBox)
                        {
                            int id = this.CF_getPictureBoxID(buttontemp[i].name);
                            if (id >= 0)
                                this.CF_setPictureBoxEnableFlag(buttontemp[i].name, true);
                            else
                                this.CF3_createPictureBox(buttontemp[i].name);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
            // This line is reached after the try and the catch, so the shared field is cleared on
            // success and on error alike.
            SkinReader.controlSet = "";
        }


        /// <summary>
        /// The host does the work for main-screen controls. The show set goes to
        /// CF_Main_mainControlsRemove and the hide set goes to CF_Main_mainControlsCreate, which
        /// mirrors ControlsRestore. Nothing is sent to the host when s_mainForm is null.
        /// </summary>
        public void CF3_mainControlsRestore(string sectionID, string controlSetShow, string controlSetHide, bool restoreNowPlaying)
        {
            CFTools.writeLog("CFPLUGIN", "CF3_mainControlsRestore", "controlSetShow = " + controlSetShow+ ", controlSetHide = " + controlSetHide+", restoreNowPlaying = "+restoreNowPlaying);
            try
            {
                if (controlSetShow !=null && controlSetShow!="")
                {
                    SkinReader.controlSet = controlSetShow;
                    SkinReader.ControlDescription[] showbuttons = SkinReader.GetSkinControlType(sectionID, "", pluginSkinReader, SkinReader.controlSet, true);

                    CFControlDesc[] show = new CFControlDesc[showbuttons.Length];

                    // The flag is true when the skin gives the control a non-empty action, which
                    // is the test ControlsRestore uses to choose between disabling and removing.
                    for (int i = 0; i < showbuttons.Length; i++)
                        show[i] = new CFControlDesc(showbuttons[i].name, showbuttons[i].displaytext, (showbuttons[i].buttondesc.action != ""), showbuttons[i].type, sectionID, this);

                    // If the skin lists no controls for the set, a zero-length array is still sent
                    // to the host.
                    if (s_mainForm != null)
                        s_mainForm.CF_Main_mainControlsRemove(this, show);
                }


                if (controlSetHide != null && controlSetHide != "")
                {
                    SkinReader.controlSet = controlSetHide;
                    SkinReader.ControlDescription[] hidebuttons = SkinReader.GetSkinControlType(sectionID, "", pluginSkinReader, SkinReader.controlSet, true);

                    CFControlDesc[] hide = new CFControlDesc[hidebuttons.Length];

                    for (int i = 0; i < hidebuttons.Length; i++)
                        hide[i] = new CFControlDesc(hidebuttons[i].name, hidebuttons[i].displaytext, (hidebuttons[i].buttondesc.action != ""), hidebuttons[i].type, sectionID, this);
                    
                    // The field is cleared before the host create call, so that call runs with no
                    // control set selected. The remove call above ran with the show set still
                    // selected.
                    SkinReader.controlSet = "";
                    if (s_mainForm != null)
                        s_mainForm.CF_Main_mainControlsCreate(this, hide, restoreNowPlaying);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
            SkinReader.controlSet = "";
        }
       
        /// <summary>
        /// Appends a gauge built from the current section's skin and repaints its area. The ID
        /// check covers a gauge that prepareGauge did not add, for example when the skin gives no
        /// description for the name.
        /// </summary>
        protected void CF3_createGauge(string gaugeName)
        {
            prepareGauge(SkinReader.GetSkinControlDesc(this.getSection(), gaugeName, pluginSkinReader));
            int id = this.CF_getGaugeID(gaugeName);
            if (id < 0)
                return;
            this.Invalidate(gaugeArray[id].Bounds);
        }
        /// <summary>
        /// Overloads without handlers pass null, which prepareLabel treats as no click or down
        /// handling.
        /// </summary>
        protected void CF3_createLabel(string labelName)
        {
            CF3_createLabel(labelName, null, null);
        }
        protected void CF3_createLabel(string labelName, MouseEventHandler clickEvent)
        {
            CF3_createLabel(labelName, clickEvent, null);
        }
        /// <summary>
        /// Builds the label and then invalidates its bounds so it is drawn on the next paint. A
        /// name that cannot be found gives a negative ID, and nothing is repainted.
        /// </summary>
        protected void CF3_createLabel(string labelName, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            prepareLabel(labelName, clickEvent, downEvent);
            int id = this.CF_getLabelID(labelName);
            if (id < 0)
                return;
            this.Invalidate(labelArray[id].Bounds);
        }
        /// <summary>
        /// Button overloads default the text to an empty string, which prepareButton ignores, so
        /// the button keeps the text setButton gave it.
        /// </summary>
        protected void CF3_createButton(string buttonName)
        {
            CF3_createButton(buttonName, "", null, null);
        }
        protected void CF3_createButton(string buttonName, string buttonText)
        {
            CF3_createButton(buttonName, buttonText, null, null);
        }
        protected void CF3_createButton(string buttonName, MouseEventHandler clickEvent)
        {
            CF3_createButton(buttonName, "", clickEvent, null);
        }
        protected void CF3_createButton(string buttonName, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            CF3_createButton(buttonName, "", clickEvent, downEvent);
        }
        protected void CF3_createButton(string buttonName, string buttonText, MouseEventHandler clickEvent)
        {
            CF3_createButton(buttonName, buttonText, clickEvent, null);
        }
        protected void CF3_createButton(string buttonName, string buttonText, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            // The lookup after prepareButton finds the control it just built, so its bounds can be
            // invalidated.
            prepareButton(buttonName, buttonText, clickEvent, downEvent);
            int id = this.CF_getButtonID(buttonName);
            if (id < 0)
                return;
            this.Invalidate(buttonArray[id].Bounds);
        }
        /// <summary>
        /// Builds the slider from the skin description alone. Unlike the other slider overloads, it
        /// sets no range, wires no handlers and does no repaint of its own.
        /// </summary>
        protected void CF3_createSlider(string sliderName)
        {
            prepareSlider(SkinReader.GetSkinControlDesc(this.getSection(), sliderName, pluginSkinReader));
        }
        protected void CF3_createSlider(string sliderName, int sliderMin, int sliderMax)
        {
            CF3_createSlider(sliderName, sliderMin, sliderMax, null, null, null);
        }
        protected void CF3_createSlider(string sliderName, int sliderMin, int sliderMax, MouseEventHandler tickEvent)
        {
            CF3_createSlider(sliderName, sliderMin, sliderMax, tickEvent, null, null);
        }
        protected void CF3_createSlider(string sliderName, int sliderMin, int sliderMax, MouseEventHandler tickEvent, MouseEventHandler clickEvent)
        {
            CF3_createSlider(sliderName, sliderMin, sliderMax, tickEvent, clickEvent, null);
        }
        /// <summary>
        /// Sliders share the button list, so both the lookup and the repaint go through
        /// CF_getButtonID and buttonArray.
        /// </summary>
        protected void CF3_createSlider(string sliderName, int sliderMin, int sliderMax, MouseEventHandler tickEvent, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            prepareSlider(sliderName, sliderMin, sliderMax, tickEvent, clickEvent, downEvent);
            int id = this.CF_getButtonID(sliderName);
            if (id < 0)
                return;
            this.Invalidate(buttonArray[id].Bounds);
        }
        /// <summary>
        /// Panels and list views get no ID lookup or repaint here. Their prepare methods only build
        /// the control and log any error.
        /// </summary>
        protected void CF3_createPanel(string panelName)
        {
            preparePanel(panelName);
        }
        protected void CF3_createListView(string listviewName)
        {
            prepareListView(listviewName);
        }
        protected void CF3_createPictureBox(string pbName)
        {
            CF3_createPictureBox(pbName, null, null);
        }
        protected void CF3_createPictureBox(string pbName, MouseEventHandler clickEvent)
        {
            CF3_createPictureBox(pbName, clickEvent, null);
        }
        protected void CF3_createPictureBox(string pbName, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            preparePictureBox(pbName, clickEvent, downEvent);
            int id = this.CF_getPictureBoxID(pbName);
            if (id < 0)
                return;
            this.Invalidate(pictureboxArray[id].Bounds);
        }


		public void CF3_updateSectionText (CF_Sections section, string labelName, string text)
        {
            CF3_updateSectionText(section, labelName, text, -1);

        }

        /// <summary>
        /// A zone of -1 is what the overload without a zone passes. Errors and a null s_mainForm
        /// are swallowed, so the update is simply dropped.
        /// </summary>
        public void CF3_updateSectionText(CF_Sections section, string labelName, string text, int zone)
        {
            try
            {
                if (s_mainForm != null)
                    s_mainForm.CF_Main_updateSectionText(section, labelName, text, zone);
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Returns Stopped when s_mainForm is null or the host call throws, so callers cannot tell
        /// "no host" from a stopped player.
        /// </summary>
        protected CF_AudioStatus CF4_getMainAudioStatus()
        {
            try
            {
                if (s_mainForm != null)
                    return s_mainForm.CF_Main_getMainAudioStatus();
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            return CF_AudioStatus.Stopped;
        }

        /// <summary>
        /// Each item maps to a fixed "Valleza." key, with zone -1. An unmapped item, a null
        /// s_mainForm or a host error all return an empty string, never null.
        /// </summary>
        protected String CF4_getCMLData(CF_CMLTextItems textitem)
        {
            string text = "";

            try
            {
                if (s_mainForm != null)
                {
                    switch (textitem)
                    {
                        case CF_CMLTextItems.MainTitle:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Main.Title", -1);
                            break;
                        case CF_CMLTextItems.MediaTitle:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Title", -1);
                            break;
                        case CF_CMLTextItems.MediaArtist:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Artist", -1);
                            break;
                        case CF_CMLTextItems.MediaStation:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Station", -1);
                            break;
                        case CF_CMLTextItems.MediaMode:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Mode", -1);
                            break;
                        case CF_CMLTextItems.MediaSource:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Source", -1);
                            break;
                        case CF_CMLTextItems.MediaFileName:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Filename", -1);
                            break;
                        case CF_CMLTextItems.MediaAlbum:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Album", -1);
                            break;
                        case CF_CMLTextItems.MediaDuration:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Duration", -1);
                            break;
                        case CF_CMLTextItems.MediaPosition:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.Position", -1);
                            break;
                        case CF_CMLTextItems.MediaSliderPosition:
                            text = s_mainForm.CF_Main_getCMLText("Valleza.Currentmedia.SliderPosition", -1);
                            break;
                        default:
                            break;

                    }
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            return text;
        }
        
        /// <summary>
        /// On a null host or an error, a new empty list is returned rather than null.
        /// </summary>
        protected List<Contact> CF4_getCallList(Plugins.Bluetooth.CallListType listtype)
        {
            try
            {
                if (s_mainForm != null)
                    return s_mainForm.CF_Main_getCallList(listtype);
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            return new List<Contact>();

        }

        #endregion

        #region prepare control functions

        /// <summary>
        /// Creates the label from the current section's skin and attaches code handlers. A null
        /// handler sets the matching Has flag to false, which overwrites whatever setLabel left
        /// there.
        /// </summary>
        private void prepareLabel(string lineName, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            try
            {
                this.setLabel(SkinReader.GetSkinControlDesc(this.getSection(), lineName, pluginSkinReader));

                int id = this.CF_getLabelID(lineName);

                // If no label is found by that name, no handlers are wired and the caller's
                // repaint is also skipped.
                if (id == -1) return;

                if (downEvent != null)
                {
                    labelArray[id].HasDown = true;
                    // Handlers are added with +=, not assigned.
                    labelArray[id].LabelDown += downEvent;
                }
                else
                    labelArray[id].HasDown = false;

                if (clickEvent != null)
                {
                    labelArray[id].HasClick = true;
                    labelArray[id].LabelClick += clickEvent;
                }
                else
                    labelArray[id].HasClick = false;

                // Giving any code handler clears CMLAction, so the skin's action text no longer
                // applies to this control. With no handlers, the skin action is left in place.
                if (clickEvent != null || downEvent != null)
                    labelArray[id].CMLAction = "";

            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Follows the same flow as prepareLabel, plus optional text. The text is applied only when
        /// it is non-empty and the button's buttonText flag is true.
        /// </summary>
        private void prepareButton(string buttonName, string buttonText, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            try
            {
                this.setButton(SkinReader.GetSkinControlDesc(this.getSection(), buttonName, pluginSkinReader));

                int id = this.CF_getButtonID(buttonName);

                if (id == -1) return;

                if (buttonText != null && buttonText != "" && buttonArray[id].buttonText == true)
                {
                    // The text is converted to the button's textcase through
                    // CFTools.ConvertTextCase. Any other textcase value uses the text as given.
                    if (buttonArray[id].textcase == TextCases.LowerCase)
                        buttonArray[id].Text = CFTools.ConvertTextCase(buttonText, TextCases.LowerCase);
                    else if (buttonArray[id].textcase == TextCases.UpperCase)
                        buttonArray[id].Text = CFTools.ConvertTextCase(buttonText, TextCases.UpperCase);
                    else if (buttonArray[id].textcase == TextCases.TitleCase)
                        buttonArray[id].Text = CFTools.ConvertTextCase(buttonText, TextCases.TitleCase);
                    else
                        buttonArray[id].Text = buttonText;

                }
                
                if (downEvent != null)
                {
                    buttonArray[id].HasDown = true;
                    buttonArray[id].ButtonDown += downEvent;
                }
                else
                    buttonArray[id].HasDown = false;

                if (clickEvent != null)
                {
                    buttonArray[id].HasClick = true;
                    buttonArray[id].ButtonClick += clickEvent;
                }
                else
                    buttonArray[id].HasClick = false;

                if (clickEvent != null || downEvent != null)
                    buttonArray[id].CMLAction = "";

            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }



        /// <summary>
        /// Builds the slider from the skin and then replaces its range with the caller's values.
        /// Min 0 and max 100, for example, give a slider that starts at 0.
        /// </summary>
        private void prepareSlider(string sliderName, int sliderMin, int sliderMax, MouseEventHandler tickEvent, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {
            try
            {


                prepareSlider(SkinReader.GetSkinControlDesc(this.getSection(), sliderName, pluginSkinReader));

                int id = this.CF_getButtonID(sliderName);

                if (id == -1) return;

                buttonArray[id].sliderMax = sliderMax;
                buttonArray[id].sliderMin = sliderMin;
                // The value is assigned after both bounds, so it starts at the new minimum rather
                // than at any value the skin gave.
                buttonArray[id].sliderValue = buttonArray[id].sliderMin;




                if (downEvent != null)
                {
                    buttonArray[id].HasDown = true;
                    buttonArray[id].ButtonDown += downEvent;
                }
                else
                    buttonArray[id].HasDown = false;

                // The tick handler has no Has flag, and it is only added when one is given.
                if (tickEvent != null)
                {
                    buttonArray[id].SliderTick += tickEvent;
                }



                if (clickEvent != null)
                {
                    buttonArray[id].HasClick = true;
                    buttonArray[id].ButtonClick += clickEvent;
                }
                else
                    buttonArray[id].HasClick = false;

                if (clickEvent != null || downEvent != null)
                    buttonArray[id].CMLAction = "";

            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

        }

        private void preparePanel(String panelName)
        {
            try
            {
                this.setPanel(SkinReader.GetSkinControlDesc(this.getSection(), panelName, pluginSkinReader));
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

        }

        private void prepareListView(string listviewName)
        {
            try
            {
                this.setListView(SkinReader.GetSkinControlDesc(this.getSection(), listviewName, pluginSkinReader));
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Follows the same pattern as prepareLabel, applied to picture boxes and their click and
        /// down events.
        /// </summary>
        private void preparePictureBox(string pbName, MouseEventHandler clickEvent, MouseEventHandler downEvent)
        {

            try
            {
                this.setPictureBox(SkinReader.GetSkinControlDesc(this.getSection(), pbName, pluginSkinReader));

                int id = this.CF_getPictureBoxID(pbName);

                if (id == -1) return;

                if (downEvent != null)
                {
                    pictureboxArray[id].HasDown = true;
                    pictureboxArray[id].PictureBoxDown += downEvent;
                }
                else
                    pictureboxArray[id].HasDown = false;

                if (clickEvent != null)
                {
                    pictureboxArray[id].HasClick = true;
                    pictureboxArray[id].PictureBoxClick += clickEvent;

                }
                else
                    pictureboxArray[id].HasClick = false;

                if (clickEvent != null || downEvent != null)
                    pictureboxArray[id].CMLAction = "";

            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Converts a skin text key into display text in place. A key like "Main.Title" becomes
        /// "MAIN/TITLE" and is looked up in the plugin's language file first, then in the global
        /// one if the result is empty. A key starting with "Valleza" goes straight to the global
        /// file with the prefix removed, so "Valleza.Main.Title" is looked up as "MAIN/TITLE".
        /// </summary>
        private void translateText(SkinReader.ControlDescription desc)
        {
            
            try
            {
                // A null description, or null or empty text, leaves the description unchanged.
                if (desc == null) return;

                // The key is kept in rawText because desc.text is overwritten by the first lookup,
                // and the fallback lookup must still use the original key.
                string rawText = desc.text;

                if (rawText != null && rawText != "")
                {
                    // Text wrapped in braces is shown as written, so "{Hello}" becomes "Hello"
                    // with no lookup. Trim strips every leading and trailing brace, not just one
                    // pair.
                    if (rawText[0] != '{')
                    {
                        if ((pluginLang != null) && (!desc.text.StartsWith("Valleza")))
                        {
                            desc.text = pluginLang.ReadField(rawText.Replace(".", "/").ToUpper());
                            // An empty result from the plugin file means the key is missing there,
                            // so the global file is tried with the same converted key.
                            if (desc.text == "")
                                desc.text = LanguageReader.GetText(rawText.Replace(".", "/").ToUpper());
                        }
                        else
                        {
                            // Replace removes every "Valleza." in the key, not only the leading
                            // one. This branch is also taken for any key when pluginLang is null.
                            desc.text = LanguageReader.GetText(rawText.Replace("Valleza.", "").Replace(".", "/").ToUpper());
                        }
                    }
                    else
                        desc.text = desc.text.Trim(new char[] { '{', '}' });
                }
            }
            catch { }

        }

        /// <summary>
        /// Appends one gauge to gaugeArray from a skin description and scales its positions and
        /// sizes to the form. A null description adds nothing. Each call appends a new entry, even
        /// when a gauge with the same name already exists.
        /// </summary>
        private void prepareGauge(SkinReader.ControlDescription desc)
        {
            try
            {
                if (desc == null)
                    return;

                // The array grows by exactly one. The old entries are copied into a temporary
                // array one longer, then into a new gaugeArray, and the slot at index oldcount is
                // filled. With 3 gauges, for example, the new one lands at index 3.
                int oldcount = gaugeArray.Length;
                CFControls.CFGauge[] gaugetemp = new CFControls.CFGauge[oldcount + 1];
                gaugeArray.CopyTo(gaugetemp, 0);
                gaugeArray = new CFControls.CFGauge[oldcount + 1];
                gaugetemp.CopyTo(gaugeArray, 0);

                // The new gauge is stored before its fields are set, so if a later step throws,
                // the entry stays in the array with only the values set up to that point.
                gaugeArray[oldcount] = new CFControls.CFGauge();

                // When boundsAttribute names an attribute other than "bounds", that attribute's value
                // replaces the skin position. If the attribute is missing or empty, the skin
                // position is kept.
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    string offsetString = SkinReader.GetControlAttribute(this.getSection(), desc.name, boundsAttribute, pluginSkinReader);
                    if (offsetString != "")
                        desc.xyPosition = SkinReader.ParseBounds(offsetString);
                }
                
                // Each value is multiplied by the form's scale factor and truncated by the int
                // cast. With a scale of 1.5, an X of 100 becomes 150 and a width of 33 becomes 49.
                gaugeArray[oldcount].Bounds = new Rectangle((int)(desc.xyPosition.X * getScaleSizeX()), (int)(desc.xyPosition.Y * getScaleSizeY()), (int)(desc.xyPosition.Width * getScaleSizeX()), (int)(desc.xyPosition.Height * getScaleSizeY()));
                gaugeArray[oldcount].GaugeBounds = new Rectangle((int)(desc.gaugeBounds.X * getScaleSizeX()), (int)(desc.gaugeBounds.Y * getScaleSizeY()), (int)(desc.gaugeBounds.Width * getScaleSizeX()), (int)(desc.gaugeBounds.Height * getScaleSizeY()));

                // The name is stored in upper case, whatever case the skin uses.
                gaugeArray[oldcount].Name = desc.name.ToUpper();

                gaugeArray[oldcount].currentposition = desc.currentPosition;
                gaugeArray[oldcount].maxvalue = desc.maxValue;
                gaugeArray[oldcount].minvalue = desc.minValue;
                // Both needle sizes scale by the X factor only, so they do not change with the
                // vertical scale.
                gaugeArray[oldcount].needlewidth = (int)(desc.needleWidth * getScaleSizeX());
                gaugeArray[oldcount].needleradius = (int)(desc.needleRadius * getScaleSizeX());

                // A colour that ColorTranslator cannot parse is ignored, which leaves the colour
                // the new gauge already had.
                try
                {
                    gaugeArray[oldcount].color1 = ColorTranslator.FromHtml(desc.needleColor);
                }
                catch { }

                try
                {
                    gaugeArray[oldcount].color2 = ColorTranslator.FromHtml(desc.shadowColor);
                }
                catch { }

                // The match ignores case and surrounding spaces. Any other needle type string
                // keeps the gauge's initial needle type.
                switch (desc.needleType.Trim().ToLower())
                {
                    case ("straight"):
                        gaugeArray[oldcount].needletype = CFControls.CFGauge.NeedleType.Straight;
                        break;
                    case ("raised"):
                        gaugeArray[oldcount].needletype = CFControls.CFGauge.NeedleType.Raised;
                        break;
                    case ("arc"):
                        gaugeArray[oldcount].needletype = CFControls.CFGauge.NeedleType.Arc;
                        break;
                }

                // Arc start and sweep are angles, so unlike the sizes above they are not scaled.
                gaugeArray[oldcount].arcstart = desc.arcStart;
                gaugeArray[oldcount].sweep = desc.sweep;

            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }

		#endregion
    }
}
