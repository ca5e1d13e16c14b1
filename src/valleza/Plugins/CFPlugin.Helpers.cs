using System;
using System.Drawing;
using System.Windows.Forms;
using static valleza.Plugins.CFControls;

namespace valleza.Plugins
{
    /// <summary>
    /// Helpers of CFPlugin: the plugin init hook, control lookups by name, enable flags, text and
    /// image setters, the section and scale helpers, and the handlers the constructor and
    /// CF3_initSection wire.
    /// </summary>
    public abstract partial class CFPlugin : CFForm
    {
        #region Plugin contract

        /// <summary>Called by the host after the display hooks are set; the plugin builds itself here.</summary>
        public virtual void CF_pluginInit()
        {
        }

        /// <summary>
        /// The older form of CF_pluginCMLCommand, reached for commands the int form does not take
        /// itself; rear is true when the zone is a rear display. Returns whether the plugin took the
        /// command.
        /// </summary>
        public virtual bool CF_pluginCMLCommand(string command, string[] strparams, CF_ButtonState state, bool rear)
        {
            return false;
        }

        /// <summary>The plugin's own timer handler; a held control with a HoldParam other than 1 runs it.</summary>
        protected virtual void pluginTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>Chooses the plugin skin folder (CheckPluginSkin) before the skin reader opens it.</summary>
        protected void CF_deployChanges()
        {
            CheckPluginSkin();
        }

        #endregion

        #region Control lookup by name

        // Names are stored upper-cased by the loaders, so lookups ignore case. -1 means not found.
        public int CF_getButtonID(string name) { return IndexOf(buttonArray, c => c.Name, name); }
        public int CF_getLabelID(string name) { return IndexOf(labelArray, c => c.Name, name); }
        public int CF_getPictureBoxID(string name) { return IndexOf(pictureboxArray, c => c.Name, name); }
        public int CF_getGaugeID(string name) { return IndexOf(gaugeArray, c => c.Name, name); }
        public int CF_getAdvancedListID(string name) { return IndexOf(advancedlistArray, c => c.Name, name); }
        public int CF_getPositionIndicatorID(string name) { return IndexOf(positionindicatorArray, c => c.Name, name); }
        public int CF_getPanelID(string name) { return IndexOf(panelArray, c => c.Name, name); }

        private static int IndexOf<T>(T[] controls, Func<T, string> nameOf, string name)
        {
            for (int i = 0; i < controls.Length; i++)
                if (string.Equals(nameOf(controls[i]), name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        #endregion

        #region Enable flags, text and images

        public void CF_setButtonEnableFlag(string name, bool enabled)
        {
            int id = CF_getButtonID(name);
            if (id < 0) return;
            buttonArray[id].buttonEnabled = enabled;
            buttonArray[id].Draw = true;
            // The keyboard order holds only enabled buttons; as after Tab's rebuild, the next
            // arrow key starts at its first entry.
            CF_updateButtonIndexes(true);
            locationStepped = false;
            this.Invalidate(buttonArray[id].Bounds);
        }

        public void CF_setLabelEnableFlag(string name, bool enabled)
        {
            int id = CF_getLabelID(name);
            if (id < 0) return;
            labelArray[id].labelEnabled = enabled;
            labelArray[id].Draw = true;
            this.Invalidate(labelArray[id].Bounds);
        }

        public void CF_setPictureBoxEnableFlag(string name, bool enabled)
        {
            int id = CF_getPictureBoxID(name);
            if (id < 0) return;
            pictureboxArray[id].pbEnabled = enabled;
            pictureboxArray[id].Draw = true;
            this.Invalidate(pictureboxArray[id].Bounds);
        }

        /// <summary>Removes a button (or slider) from the form; the keyboard order is rebuilt on next use.</summary>
        public void CF_removeButton(string name)
        {
            int id = CF_getButtonID(name);
            if (id < 0) return;
            Rectangle bounds = buttonArray[id].Bounds;
            CFButton[] rest = new CFButton[buttonArray.Length - 1];
            Array.Copy(buttonArray, 0, rest, 0, id);
            Array.Copy(buttonArray, id + 1, rest, id, buttonArray.Length - id - 1);
            if (currButton == buttonArray[id]) { currButton = null; buttonSelected = false; }
            buttonArray = rest;
            buttonIndexes = null;
            this.Invalidate(bounds);
        }

        /// <summary>Sets a label's text, in the label's text case when applyTextCase is set; like CF_setButtonText.</summary>
        private void CF_setLabelText(int which, string text, bool applyTextCase)
        {
            try
            {
                if (text == null) text = "";
                if (labelArray[which].Text != text)
                {
                    if (applyTextCase && labelArray[which].textcase != TextCases.Default)
                        labelArray[which].Text = CFTools.ConvertTextCase(text, labelArray[which].textcase);
                    else labelArray[which].Text = text;

                    labelArray[which].Draw = true;
                    this.Invalidate(labelArray[which].Bounds);
                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }

        public void CF_setPictureImage(string name, Image image)
        {
            int id = CF_getPictureBoxID(name);
            if (id < 0) return;
            pictureboxArray[id].Image = image;
            pictureboxArray[id].Draw = true;
            this.Invalidate(pictureboxArray[id].Bounds);
        }

        /// <summary>Draws the named button highlighted (the pressed/selected button).</summary>
        private void CF_setButtonOn(string name)
        {
            int id = CF_getButtonID(name);
            if (id < 0) return;
            currButton = buttonArray[id];
            buttonSelected = true;
            this.Invalidate(currButton.Bounds);
        }

        /// <summary>Draws the named button normal again if it is the highlighted one.</summary>
        private void CF_setButtonOff(string name)
        {
            int id = CF_getButtonID(name);
            if (id < 0) return;
            if (buttonSelected && currButton == buttonArray[id]) buttonSelected = false;
            buttonArray[id].Draw = true;
            this.Invalidate(buttonArray[id].Bounds);
        }

        /// <summary>Draws the current button pressed (true) or releases it (false).</summary>
        private void CF_downButtonAction(bool down)
        {
            if (currButton == null) return;
            if (!down && !buttonSelected) return;
            buttonSelected = down;
            currButton.Draw = true;
            this.Invalidate(currButton.Bounds);
        }

        /// <summary>
        /// Draws the pressed label pressed (true) or releases it (false); with update the form is
        /// repainted at once.
        /// </summary>
        private void CF_downLabelAction(bool down, bool update)
        {
            if (currLabel == null) return;
            if (!down && !labelSelected) return;
            labelSelected = down;
            currLabel.Draw = true;
            this.Invalidate(currLabel.Bounds);
            if (update) this.Update();
        }

        #endregion

        #region Controls from a skin description (CF3_create*)

        // GetSkinControlDesc gives null when the section has no such control; nothing is created then.
        private void setButton(SkinReader.ControlDescription desc)
        {
            if (desc != null) onCreateButtonControl(new CFIXml(desc.info));
        }
        private void prepareSlider(SkinReader.ControlDescription desc)
        {
            if (desc != null) onCreateSliderControl(new CFIXml(desc.info));
        }
        private void setLabel(SkinReader.ControlDescription desc)
        {
            if (desc != null) LoadLabelControl(new SkinReader.Control(desc.info));
        }
        private void setPictureBox(SkinReader.ControlDescription desc)
        {
            if (desc != null) LoadPictureBoxControl(new SkinReader.Control(desc.info));
        }
        private void setPanel(SkinReader.ControlDescription desc)
        {
            if (desc != null) createPluginPanel(new CFIXml(desc.info));
        }
        private void setListView(SkinReader.ControlDescription desc)
        {
            if (desc != null) createPluginList(new CFIXml(desc.info));
        }

        #endregion

        #region Keyboard order

        /// <summary>Rebuilds the keyboard navigation order (InitButtonArray) when forced or not yet built.</summary>
        internal void CF_updateButtonIndexes(bool forceRefresh)
        {
            InitButtonArray(forceRefresh, false);
        }

        /// <summary>With usedefault, the saved place of the main menu's other button set goes back to the first button.</summary>
        private void setButtonDefaultLocations(bool usedefault)
        {
            if (usedefault) savedButtonLocation = 1;
        }

        #endregion

        #region Section and scale

        /// <summary>The skin section the controls of this form come from.</summary>
        internal string getSection()
        {
            if (CF_displayHooks.sectionIdOverride != null && CF_displayHooks.sectionIdOverride != "")
                return CF_displayHooks.sectionIdOverride;
            return currentSection;
        }
        protected string GetControlBaseName() { return getSection(); }
        protected string getSkinPanelName() { return getSection(); }

        /// <summary>Skin-to-screen scale of this form's display (the section's ratios).</summary>
        protected double ScaleX { get { return widthRatios[currentDisplayNumber - 1]; } }
        protected double ScaleY { get { return heightRatios[currentDisplayNumber - 1]; } }
        protected double getScaleSizeX() { return ScaleX; }
        protected double getScaleSizeY() { return ScaleY; }
        protected float getPluginWidthRatio() { return (float)ScaleX; }
        protected float getPluginHeightRatio() { return (float)ScaleY; }

        #endregion

        #region Loader helpers

        // Called before each skin control is added. The loaders do all the work themselves, so
        // nothing has to be prepared.
        internal void LoadControlPreLoad(SkinReader.Control sc) { }
        internal void LoadControlPreLoad(CFIXml sc) { }
        private void ResetXMLPluginControls(CFIXml controlDef) { LoadControlPreLoad(controlDef); }

        /// <summary>Merges a control's inline style ("color:..;size:..px;...") into its font-class state.</summary>
        internal void HandleSharedState(CF.CF_SKIN_STATE state, string style)
        {
            if (style == null || style == "") return;
            SetFontSkinPluginControls(state, style);
        }

        /// <summary>The short name of this form's type ("valleza.numberpad" gives "NUMBERPAD").</summary>
        private string GetShortTypeName()
        {
            string name = this.GetType().ToString();
            return name.Substring(name.LastIndexOf('.') + 1).ToUpper();
        }

        #endregion

        #region Clearing

        /// <summary>Removes every control of the current section, so a new section starts empty.</summary>
        protected void CF_clearControls()
        {
            // The keyboard highlight, the section's autohide and lost-focus timers and its label
            // scrollers end with it.
            CF_moveButtonOff();
            CF_stopAutoHideTimer(false);
            if (delayHideTimer != null) delayHideTimer.Enabled = false;
            foreach (CFLabel l in labelArray) if (l.scroller != null) l.scroller.Stop();

            foreach (Control c in advancedlistArray) RemoveChild(c);
            foreach (Control c in listviewArray) RemoveChild(c);
            foreach (Control c in panelArray) RemoveChild(c);
            foreach (Control c in visArray) RemoveChild(c);
            foreach (Control c in picturebox2Array) RemoveChild(c);
            foreach (CFGestureArea g in gestureareaArray) if (g != null) g.Dispose();

            EmptyControlArrays();

            buttonIndexes = null;
            currButton = null;
            buttonSelected = false;
            // The keyboard starts at the new section's first entry, also after a click (which
            // cleared buttonSelected, so CF_moveButtonOff left the step flags).
            locationStepped = keyboardHighlight = false;
            this.Invalidate();
        }

        /// <summary>
        /// Empties the carousel array. Where WPF is missing (Mono) CFCarousel cannot load; the form
        /// then has no carousel array and works without carousels.
        /// </summary>
        private void ClearCarousels()
        {
            try { NewCarousels(); }
            catch (TypeLoadException) { }
            catch (System.IO.FileNotFoundException) { }
        }

        private void NewCarousels()
        {
            carouselArray = new CFCarousel[0];
        }

        private void RemoveChild(Control c)
        {
            if (c == null) return;
            this.Controls.Remove(c);
            c.Dispose();
        }

        #endregion

        #region Timers and hiding

        /// <summary>Stops the auto-hide timer; with restart it starts counting again.</summary>
        internal void CF_stopAutoHideTimer(bool restart)
        {
            if (autoHideTimer == null) return;
            autoHideTimer.Enabled = false;
            if (restart) autoHideTimer.Enabled = true;
        }

        /// <summary>The section's autohide time ran out: the form hides.</summary>
        private void AutoHideTimer_Tick(object sender, EventArgs e)
        {
            autoHideTimer.Enabled = false;
            autoHidden = true;
            CF_pluginHide();
        }

        /// <summary>Lost focus on a lostfocushide section: hide once the mouse is over the main form.</summary>
        private void DelayHideForm(object sender, EventArgs e)
        {
            CF_pluginHideOnMouse(sender, null);
        }

        private void DelayHideTimer_Tick(object sender, EventArgs e)
        {
            CF_pluginHideTimer_Tick(sender, e);
        }

        /// <summary>Press on the carousel (through its owner).</summary>
        internal void OnCarouselMouseDown(object sender, MouseEventArgs e)
        {
            CF_mousedown(sender, e);
        }

        /// <summary>Release on the carousel (through its owner).</summary>
        internal void OnCarouselMouseUp(object sender, MouseEventArgs e)
        {
            CF_mouseup(sender, e);
        }

        /// <summary>One tick of the press timer, run on release of a press.</summary>
        private void CF_systemTick()
        {
            CF_pluginProgressTimer_Tick(pressTimer, EventArgs.Empty);
        }

        #endregion
    }
}
