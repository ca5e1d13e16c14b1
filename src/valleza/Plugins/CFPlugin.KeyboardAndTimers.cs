/*
 * Drives keyboard navigation, hide-on-mouse behaviour and hold-to-repeat timing for a plugin form.
 * Arrow keys go through CF_moveButtonDown and CF_moveButtonUp, which walk buttonLocation over the
 * buttonIndexes tab order and swap highlights with CF_setButtonOff and CF_setButtonOn. Up and Down
 * can also nudge a slider by building a synthetic mouse event. Return or Space clicks currButton
 * through the CML command chain, falling back to fireClick, and Tab moves focus between button
 * sets, child controls and owner forms. The timer handlers share buttonSelected, currButton,
 * holdTicks, keyboardHighlight and locationStepped with the key handler, so the order in which
 * these flags are set and cleared matters to every method here.
 */
using System;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web;

using Microsoft.Win32;

//! The namespace which all plugins and ValleZa itself resides.
/*! This namespace contains all classes, enums, types etc. that are used within
 * ValleZa itself. It also contains all classes, enums, types etc. that
 * plugins will use within their code. As such, any plugin developers should
 * always add using Valleza.Plugins; to their code.
 */
namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        /// <summary>
        /// Processes Keyboard input
        /// </summary>
        private void CF_pluginKeyInput_KeyUp(object sender, KeyEventArgs e)
        {
            // The whole handler does nothing unless RuntimeCheck.IsEnabled returns true for its
            // number. Any exception inside is written to the error log and goes no further.
            if (RuntimeCheck.IsEnabled(220))
            {
                try
                {
                    // Marks Alt+F4 as handled. Processing then carries on, so F4 still falls
                    // through to the switch below.
                    if (e.Alt && e.KeyCode == Keys.F4)
                        e.Handled = true;

                    // A rear-screen form, or a form with keys disabled, ignores every navigation
                    // key after the Alt+F4 check.
                    if (rearScreen == true || keysDisabled == true)
                        return;

                    // Determines what to do depending on what key was pressed
                    switch (e.KeyCode)
                    {
                        // Up and Down step only onto non-slider buttons, because they pass false.
                        // When the next position holds a slider, CF_moveButtonDown undoes the
                        // step, so the lookup below still sees the current position, and a slider
                        // there is moved instead of left.
                        case Keys.Down:
                            // Move button around
                            CF_moveButtonDown(false);

                            // buttonLocation is one-based, so position i + 1 maps to
                            // buttonIndexes[i]. If no entry matches, the index stays -1 and
                            // nothing else happens for this key.
                            int _index_down = -1;
                            for (int i = 0; i < buttonIndexes.Length; i++)
                            {
                                if (buttonLocation == i + 1)
                                {
                                    _index_down = buttonIndexes[i].index;
                                    break;
                                }
                            }
                            // Determines if the down arrow key is being moved over a slider.  If so, move the slider.
                            if (_index_down >= 0)
                            {
                                // The button is read out of buttonArray, changed, and written back
                                // further down, so the stored entry picks up the new slider value
                                // and bounds.
                                CFControls.CFButton mybutton = buttonArray[_index_down];

                                // Restarting keyboardHighlightTimer by disabling and re-enabling
                                // it begins a fresh interval, so the highlight stays on while the
                                // slider is being moved.
                                if (mybutton.sliderControl == true)
                                {
                                    keyboardHighlightTimer.Enabled = false;
                                    keyboardHighlightTimer.Enabled = true;
                                    buttonSelected = true;
                                    currButton = mybutton;

                                    // The synthetic click is placed a quarter of the thumb height
                                    // above its bottom edge. Subtracting half the height below
                                    // gives a thumb top moved down by about Height/4. For example,
                                    // Y 100 and Height 40 give 140 - 10 = 130 for the click, and
                                    // 130 - 20 = 110 for the new top, a 10 pixel step.
                                    MouseEventArgs mouseArg = new MouseEventArgs(MouseButtons.Left, 1, mybutton.sliderBounds.X, ((mybutton.sliderBounds.Height + mybutton.sliderBounds.Y) - (mybutton.sliderBounds.Height / 4)), 0);

                                    // buttonSelected was set just above, so in practice the slider
                                    // moves only while keyboardHighlight is on.
                                    if (buttonSelected == true && keyboardHighlight == true)
                                    {
                                        // Used to allow moving after a mouse slider change.
                                        if ((mouseArg.Y - (currButton.sliderBounds.Height / 2)) <= currButton.sliderMaxY &&
                                             (mouseArg.Y - (currButton.sliderBounds.Height / 2)) >= currButton.sliderMinY)
                                        {
                                            // The slider value maps the thumb's top edge linearly
                                            // from sliderMinY (gives sliderMax) to sliderMaxY
                                            // (gives sliderMin). With min -10, max 10, MinY 0,
                                            // MaxY 100 and a thumb top of 25, the value is
                                            // (int)(20 * 75/100) + -10 = 5. The span is sliderMax
                                            // - sliderMin. A TOP-aligned slider maps the other way
                                            // round, as on the mouse path.
                                            if (mybutton.sliderAlignment == CFControls.CFSliderAlignment.TOP)
                                                mybutton.sliderValue = (int)((mybutton.sliderMax - mybutton.sliderMin) * ((float)((mouseArg.Y - (mybutton.sliderBounds.Height / 2)) - mybutton.sliderMinY) / (float)(mybutton.sliderMaxY - mybutton.sliderMinY))) + mybutton.sliderMin;
                                            else
                                                mybutton.sliderValue = (int)((mybutton.sliderMax - mybutton.sliderMin) * ((float)(mybutton.sliderMaxY - mybutton.sliderMinY - ((mouseArg.Y - (mybutton.sliderBounds.Height / 2)) - mybutton.sliderMinY)) / (float)(mybutton.sliderMaxY - mybutton.sliderMinY))) + mybutton.sliderMin;

                                            // The range test above uses the same new thumb top. A
                                            // step that would pass sliderMinY or sliderMaxY is
                                            // skipped whole rather than clamped. With sliderMaxY
                                            // 100, a top of 95 and Height 40, the new top would be
                                            // 105 and nothing changes.
                                            mybutton.sliderBounds.Y = mouseArg.Y - (mybutton.sliderBounds.Height / 2);
                                            // The array slot is found again by name through
                                            // CF_getButtonID, not from _index_down.
                                            buttonArray[CF_getButtonID(currButton.Name)] = mybutton;
                                            currButton = mybutton;

                                            // fireTick hands the synthetic event to the button's
                                            // tick handler, so listeners react as they would to a
                                            // mouse drag.
                                            currButton.fireTick(mouseArg);
                                            CF_resetAutoHideTimer();
                                            // Only the slider's column, across the button's full
                                            // height, is repainted.
                                            this.Invalidate(new Rectangle(currButton.sliderBounds.X, currButton.Bounds.Y, currButton.sliderBounds.Width, currButton.Bounds.Height));
                                        }
                                    }
                                }
                            }
                            break;
                        // Mirrors the Down branch. Up also passes false, so it lands only on
                        // non-slider buttons and adjusts a slider that the cursor is already on.
                        case Keys.Up:
                            // Move button around
                            CF_moveButtonUp(false);

                            // Same one-based lookup as in the Down branch, using buttonLocation
                            // after CF_moveButtonUp has run.
                            int _index_up = -1;
                            for (int i = 0; i < buttonIndexes.Length; i++) 
                            {
                                if (buttonLocation == i + 1) 
                                {
                                    _index_up = buttonIndexes[i].index;
                                    break;
                                }
                            }
                            // Determines if the up arrow key is being moved over a slider.  If so, move the slider.
                            if (_index_up >= 0)
                            {
                                CFControls.CFButton mybutton = buttonArray[_index_up];

                                if (mybutton.sliderControl == true)
                                {
                                    keyboardHighlightTimer.Enabled = false;
                                    keyboardHighlightTimer.Enabled = true;
                                    buttonSelected = true;
                                    currButton = mybutton;

                                    // The click sits a quarter height below the thumb's top edge.
                                    // After subtracting half the height, the thumb top moves up by
                                    // about Height/4. Y 100 and Height 40 give 110 - 20 = 90.
                                    MouseEventArgs mouseArg = new MouseEventArgs(MouseButtons.Left, 1, mybutton.sliderBounds.X, (mybutton.sliderBounds.Y + (mybutton.sliderBounds.Height / 4)), 0);
                                    
                                    if (buttonSelected == true && keyboardHighlight == true)
                                    {
                                        // Used to allow moving after a mouse slider change.
                                        if ((mouseArg.Y - (currButton.sliderBounds.Height / 2)) <= currButton.sliderMaxY &&
                                             (mouseArg.Y - (currButton.sliderBounds.Height / 2)) >= currButton.sliderMinY)
                                        {
                                            // The same linear mapping as the Down branch: a thumb
                                            // top at sliderMinY gives sliderMax, and one at
                                            // sliderMaxY gives sliderMin (reversed when TOP-aligned).
                                            if (mybutton.sliderAlignment == CFControls.CFSliderAlignment.TOP)
                                                mybutton.sliderValue = (int)((mybutton.sliderMax - mybutton.sliderMin) * ((float)((mouseArg.Y - (mybutton.sliderBounds.Height / 2)) - mybutton.sliderMinY) / (float)(mybutton.sliderMaxY - mybutton.sliderMinY))) + mybutton.sliderMin;
                                            else
                                                mybutton.sliderValue = (int)((mybutton.sliderMax - mybutton.sliderMin) * ((float)(mybutton.sliderMaxY - mybutton.sliderMinY - ((mouseArg.Y - (mybutton.sliderBounds.Height / 2)) - mybutton.sliderMinY)) / (float)(mybutton.sliderMaxY - mybutton.sliderMinY))) + mybutton.sliderMin;

                                            // The new thumb top is stored and the button is
                                            // written back under its name, the same way as in the
                                            // Down branch.
                                            mybutton.sliderBounds.Y = mouseArg.Y - (mybutton.sliderBounds.Height / 2);
                                            buttonArray[CF_getButtonID(currButton.Name)] = mybutton;
                                            currButton = mybutton;

                                            currButton.fireTick(mouseArg);
                                            CF_resetAutoHideTimer();
                                            this.Invalidate(new Rectangle(currButton.sliderBounds.X, currButton.Bounds.Y, currButton.sliderBounds.Width, currButton.Bounds.Height));
                                        }
                                    }
                                }
                            }
                            break;
                        // Right and Left pass true, so they step only onto slider buttons. When
                        // the next position holds a non-slider, the step is undone.
                        case Keys.Right:

                            CF_moveButtonDown(true);
                            
                            break;
                        case Keys.Left:

                            CF_moveButtonUp(true);

                            break;
                        case Keys.Tab:
                            // Tab with Shift, Ctrl or Alt held does nothing here.
                            if (e.Modifiers == Keys.None)
                            {
                                // The form's own kind is found by comparing its lowercased type
                                // name with fixed strings.
                                if (ignoreNextTab == false && this.GetType().ToString().ToLower() == ("valleza.cfmain"))
                                {
                                    string currentScreen;
                                    // Away from the main menu, Tab drops the keyboard highlight
                                    // and hands focus to the current section through
                                    // CF_sectionFocus.
                                    if (CF_systemGetCurrentLocation(out currentScreen) != CF_Actions.MAINMENU)
                                    {
                                        CF_moveButtonOff();
                                        CF_sectionFocus(true);
                                    }
                                    else if (secondButtonSet == false)
                                    {
                                        // On the main menu, Tab toggles between two button sets.
                                        // Switching to the second set rebuilds buttonIndexes,
                                        // saves the current position and starts again at position
                                        // 1.
                                        secondButtonSet = true;
                                        CF_updateButtonIndexes(true);
                                        locationStepped = false;
                                        savedButtonLocation = buttonLocation;
                                        buttonLocation = 1;
                                        // With locationStepped false, the queued Down key reaches
                                        // this handler, and CF_moveButtonDown highlights position
                                        // 1 without stepping past it.
                                        SendKeys.Send("{DOWN}");
                                    }
                                    else if (secondButtonSet == true)
                                    {
                                        secondButtonSet = false;
                                        CF_updateButtonIndexes(true);
                                        locationStepped = false;
                                        // Returning to the first set restores the position saved
                                        // when the second set was entered. The queued Down key
                                        // then re-highlights it in place.
                                        buttonLocation = savedButtonLocation;
                                        SendKeys.Send("{DOWN}");
                                    }
                                }
                                else if (ignoreNextTab == false && this.GetType().ToString().ToLower() != ("valleza.cfmain"))
                                {
                                    // Records whether any branch moved focus. When none did, the
                                    // Owner fallback further down takes over.
                                    bool focusd = false;
                                    if (this.GetType().ToString().ToLower() == ("valleza.mixereq") || this.GetType().ToString().ToLower() == ("valleza.mixerlevels") || this.GetType().ToString().ToLower() == ("valleza.mixermain"))
                                    {
                                        // A mixer form hands Tab back to the main form that owns
                                        // its parent. It restores that form's first button set and
                                        // saved position before focusing it.
                                        if (((CFPlugin)this.Parent).Owner != null)
                                            if (((CFPlugin)this.Parent).Owner.GetType().ToString().ToLower() == ("valleza.cfmain"))
                                            {
                                                CF_moveButtonOff();
                                                if (((CFPlugin)((CFPlugin)this.Parent).Owner).secondButtonSet == true)
                                                {
                                                    ((CFPlugin)((CFPlugin)this.Parent).Owner).secondButtonSet = false;
                                                    ((CFPlugin)((CFPlugin)this.Parent).Owner).CF_updateButtonIndexes(true);
                                                    ((CFPlugin)((CFPlugin)this.Parent).Owner).buttonLocation = ((CFPlugin)((CFPlugin)this.Parent).Owner).savedButtonLocation;
                                                }
                                                // The queued Down key re-highlights the main form's
                                                // saved position, because CF_moveButtonOff has
                                                // cleared locationStepped.
                                                focusd = true;
                                                ((CFPlugin)this.Parent).Owner.Focus();
                                                SendKeys.Send("{DOWN}");
                                            }
                                    }
                                    else
                                    {
                                        // Other forms focus the first visible child that is a
                                        // CFButton or derives from it. Only one control is
                                        // focused, because of the break.
                                        if (this.GetType().ToString().ToLower() != ("valleza.eq"))
                                        {
                                            for (int i = 0; i < Controls.Count; i++)
                                            {
                                                if (Controls[i].GetType().IsSubclassOf(typeof(CFControls.CFButton)) || Controls[i].GetType() == typeof(CFControls.CFButton))
                                                {
                                                    if (Controls[i].Visible)
                                                    {
                                                        CF_moveButtonOff();
                                                        locationStepped = false;
                                                        Controls[i].Enabled = true;
                                                        Controls[i].Focus();
                                                        focusd = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The eq form looks instead for the first visible
                                            // child whose type name is one of the three mixer
                                            // names. It focuses that child and queues a Right key.
                                            for (int i = 0; i < Controls.Count; i++)
                                            {
                                                if (Controls[i].Visible == true)
                                                {
                                                    if (Controls[i].GetType().ToString() == ("valleza.mixereq") || Controls[i].GetType().ToString() == ("valleza.mixerlevels") || Controls[i].GetType().ToString() == ("valleza.mixermain"))
                                                    {
                                                        CF_moveButtonOff();
                                                        locationStepped = false;
                                                        Controls[i].Enabled = true;
                                                        Controls[i].Focus();
                                                        focusd = true;
                                                        SendKeys.Send("{RIGHT}");
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // When no child took focus, Tab returns to the owner form.
                                        // The owner is put back on its first button set at its
                                        // saved position, as in the mixer branch.
                                        if (focusd == false)
                                            if (this.Owner != null)
                                            {
                                                CF_moveButtonOff();
                                                if (((CFPlugin)this.Owner).secondButtonSet == true)
                                                {
                                                    ((CFPlugin)this.Owner).secondButtonSet = false;
                                                    ((CFPlugin)this.Owner).CF_updateButtonIndexes(true);
                                                    ((CFPlugin)this.Owner).buttonLocation = ((CFPlugin)this.Owner).savedButtonLocation;
                                                }
                                                this.Owner.Focus();
                                                SendKeys.Send("{DOWN}");
                                            }
                                    }
                                }
                                else if (ignoreNextTab == true)
                                {
                                    // ignoreNextTab swallows exactly one Tab and is then cleared,
                                    // so the next Tab is handled normally.
                                    ignoreNextTab = false;
                                }
                            }
                            break;
                        // Return and Space share one path: a press counts as a click on key
                        // release.
                        case Keys.Return:
                        case Keys.Space:
                            // The key-down flag is cleared and the repeat, press and hold timers
                            // are stopped. Without this, held-press actions would keep firing
                            // after the key is released.
                            enterSpaceKeyDown = false;
                            EnterSpaceKeyUp = true;
                            pressRepeatTimer.Enabled = false;
                            pressTimer.Enabled = false;
                            holdActionTimer.Enabled = false;
                            // The click runs only while a button is highlighted by the keyboard
                            // and buttonLocation is within the tab order.
                            if (keyboardHighlight == true && buttonLocation > 0 && buttonLocation <= buttonIndexes.Length && buttonSelected == true)
                            {                                
                                // A dynamic button is clicked only while its buttonEnabled flag is
                                // set. Non-dynamic buttons are always clicked.
                                if (currButton.dynamicButton == false || (currButton.dynamicButton == true && currButton.buttonEnabled == true))
                                {
                                    CF_resetAutoHideTimer();
                                
                                    // On the main form, the highlight is dropped before the click
                                    // unless the button is BACK or FORWARD. Those two buttons keep
                                    // it, so repeated presses stay in place.
                                    if (this.GetType().ToString().ToLower() == ("valleza.cfmain") && currButton.Name.ToUpper() != "BACK" && currButton.Name.ToUpper() != "FORWARD")
                                        CF_moveButtonOff();
                                
                                    // The current location is read before the click so that a
                                    // screen change caused by the action can be detected
                                    // afterwards.
                                    string tempCurrScreen;
                                    CF_Actions pluginDirectAction = CF_Actions.NONE;
                                    pluginDirectAction = CF_systemGetCurrentLocation(out tempCurrScreen);

                                    // Stays false when there is no CML action, or when the hold
                                    // time was reached. In both cases fireClick below runs.
                                    bool pluginActiveEvent = false;
                                    // If a CML Action was provided. As with the mouse, a press
                                    // counts as a click unless a positive HoldTime was reached.
                                    if (currButton.CMLAction != "" && (currButton.HoldTime <= 0 || holdTicks < currButton.HoldTime))
                                    {
                                        // ParseCMLParams takes the string by ref, so myString may
                                        // be rewritten to the command part while the returned
                                        // array holds its parameters.
                                        string myString = currButton.CMLAction;            
                                        string[] myCommands;
                                        myCommands = CFTools.ParseCMLParams(ref myString);
                                        
                                        // The command goes first to this plugin, then to the main
                                        // handler, then to the button's owning plugin, stopping at
                                        // the first one that reports it handled. For a rear-screen
                                        // form the screen argument comes from the stored value.
                                        // Otherwise it is ROUTE_REAR when the first parameter is
                                        // "rearscreen" and ROUTE_MAIN when it is not.
                                        pluginActiveEvent = CF_pluginCMLCommand(myString, myCommands, CF_ButtonState.Click, (rearScreen == true) ? currentDisplayNumber : (myCommands.Length > 0 && myCommands[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                                        // The main form is tried only when this plugin reported
                                        // the command as not handled.
                                        if (pluginActiveEvent == false)
                                            pluginActiveEvent = s_mainForm.CF_Main_cmlCommand(myString, myCommands, CF_ButtonState.Click, (rearScreen == true) ? currentDisplayNumber : (myCommands.Length > 0 && myCommands[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                                        // The owning plugin is tried last, and only when it is a
                                        // different object, so this plugin is never asked twice.
                                        if ((pluginActiveEvent == false) && (currButton.pluginOwner != null) && (currButton.pluginOwner != this))
                                            pluginActiveEvent = currButton.pluginOwner.CF_pluginCMLCommand(myString, myCommands, CF_ButtonState.Click, (rearScreen == true) ? currentDisplayNumber : (myCommands.Length > 0 && myCommands[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                                    }

                                    // fireClick receives a synthetic left click at the button's
                                    // top-left corner. It is the fallback when no CML handler took
                                    // the command.
                                    if (pluginActiveEvent == false)
                                    {
                                        // Call plugin with button and state to handle button action
                                        currButton.fireClick(new MouseEventArgs(MouseButtons.Left, 1, currButton.Bounds.X, currButton.Bounds.Y, 0));
                                    }

                                    // if the screen changed, then re-focus buttonArray to prevent it from getting stuck when the screens are of different button sizes
                                    if (pluginDirectAction != CF_systemGetCurrentLocation(out tempCurrScreen))
                                    {
                                        // A screen change may leave the old tab order pointing at
                                        // buttons of a different layout. Refocusing the section
                                        // rebuilds it.
                                        CF_sectionFocus(true);
                                    }

                                    // Used to refresh button, otherwise, images remain same. 
                                    // An action that cleared the section has repainted it whole.
                                    if (currButton != null)
                                    this.Invalidate(currButton.Bounds);
                               }

                            }
                            // From here on, code reading EnterSpaceKeyUp sees false again.
                            EnterSpaceKeyUp = false;

                            break;
                    }
                }
                catch (System.Exception eEx)
                {
                    // Every exception in the key handler, including one from a plugin's CML
                    // handler, is logged with its stack trace and not passed on.
                    CFTools.writeError(eEx.Message, eEx.StackTrace);
                }
            }
        }

        /// <summary>
        /// Event triggered on a timer.
        /// Used to hide the form when the mouse is over Main or RearScreen, unless it is over the volume buttons
        /// </summary>
        private void CF_pluginHideTimer_Tick(object sender, EventArgs e)
        {
            // Runs on each tick. Unless the mouse is over a volume button while the volume section
            // is active, it hides this form whenever the pointer lies on the main or rear-screen
            // form.
            if (RuntimeCheck.IsEnabled(224))
            {
                try
                {
                    // The rear screen is used only when that form exists and
                    // CF_displayHooks.rearScreen is set. Otherwise the main form's bounds are
                    // tested.
                    CFPlugin cfmain = GetMainForm();
                    CFPlugin rearscreen = GetRearForm();

                    if ((rearscreen == null) || (CF_displayHooks.rearScreen == false))
                    {
                        // Screen coordinates are tested against the form's rectangle with both
                        // edges included. A form at X 100 with width 800 matches X from 100 to
                        // 900.
                        if (Control.MousePosition.X >= cfmain.Bounds.X)
                            if (Control.MousePosition.X <= cfmain.Bounds.X + cfmain.Bounds.Width)
                                if (Control.MousePosition.Y >= cfmain.Bounds.Y)
                                    if (Control.MousePosition.Y <= cfmain.Bounds.Y + cfmain.Bounds.Height)
                                    {
                                        // In the volume section, hovering over either volume
                                        // button keeps this form shown.
                                        if (currentSection.ToUpper() == "VOLUME")
                                        {
                                            // Skin bounds are relative to the form, so they are
                                            // offset by the form's position below. With the form
                                            // at X 100 and VolumeDown at X 20 width 50, screen X
                                            // 120 to 170 matches.
                                            Rectangle volumeUpBounds = CF_createRect(SkinReader.ParseBounds(SkinReader.GetControlAttribute("Main", "Valleza.Main.VolumeUp", "bounds", null)));
                                            Rectangle volumeDownBounds = CF_createRect(SkinReader.ParseBounds(SkinReader.GetControlAttribute("Main", "Valleza.Main.VolumeDown", "bounds", null)));
                                            
                                            if ((Control.MousePosition.X >= cfmain.Bounds.X + volumeDownBounds.X && Control.MousePosition.X <= cfmain.Bounds.X + volumeDownBounds.X + volumeDownBounds.Width && Control.MousePosition.Y >= cfmain.Bounds.Y + volumeDownBounds.Y && Control.MousePosition.Y <= cfmain.Bounds.Y + volumeDownBounds.Y + volumeDownBounds.Height) ||
                                                (Control.MousePosition.X >= cfmain.Bounds.X + volumeUpBounds.X && Control.MousePosition.X <= cfmain.Bounds.X + volumeUpBounds.X + volumeUpBounds.Width && Control.MousePosition.Y >= cfmain.Bounds.Y + volumeUpBounds.Y && Control.MousePosition.Y <= cfmain.Bounds.Y + volumeUpBounds.Y + volumeUpBounds.Height))
                                            {
                                                // Hovering a volume button starts focusTimer, which
                                                // hands focus back to this form on its next tick. It
                                                // also restarts the auto-hide countdown and skips
                                                // the hide.
                                                focusTimer.Enabled = true;
                                                CF_resetAutoHideTimer();
                                                return;
                                            }
                                            
                                        }
                                        // Hiding sets autoHidden and starts delayHideTimer when
                                        // one exists. Later code can read autoHidden to tell an
                                        // automatic hide from any other.
                                        this.Visible = false;
                                        autoHidden = true;
                                        if (delayHideTimer != null)
                                        {
                                            delayHideTimer.Enabled = true;
                                        }
                                    }
                    }
                    else
                    {
                        // Same test as the main-form branch, but against the rear-screen form's
                        // bounds.
                        if (Control.MousePosition.X >= rearscreen.Bounds.X)
                            if (Control.MousePosition.X <= rearscreen.Bounds.X + rearscreen.Bounds.Width)
                                if (Control.MousePosition.Y >= rearscreen.Bounds.Y)
                                    if (Control.MousePosition.Y <= rearscreen.Bounds.Y + rearscreen.Bounds.Height)
                                    {
                                        if (currentSection.ToUpper() == "VOLUME")
                                        {
                                            // Volume button bounds come from the RearScreen
                                            // section of the skin, not from Main.
                                            Rectangle volumeUpBounds = CF_createRect(SkinReader.ParseBounds(SkinReader.GetControlAttribute("RearScreen", "Valleza.Main.VolumeUp", "bounds", null)));
                                            Rectangle volumeDownBounds = CF_createRect(SkinReader.ParseBounds(SkinReader.GetControlAttribute("RearScreen", "Valleza.Main.VolumeDown", "bounds", null)));

                                            if ((Control.MousePosition.X >= rearscreen.Bounds.X + volumeDownBounds.X && Control.MousePosition.X <= rearscreen.Bounds.X + volumeDownBounds.X + volumeDownBounds.Width && Control.MousePosition.Y >= rearscreen.Bounds.Y + volumeDownBounds.Y && Control.MousePosition.Y <= rearscreen.Bounds.Y + volumeDownBounds.Y + volumeDownBounds.Height) ||
                                                (Control.MousePosition.X >= rearscreen.Bounds.X + volumeUpBounds.X && Control.MousePosition.X <= rearscreen.Bounds.X + volumeUpBounds.X + volumeUpBounds.Width && Control.MousePosition.Y >= rearscreen.Bounds.Y + volumeUpBounds.Y && Control.MousePosition.Y <= rearscreen.Bounds.Y + volumeUpBounds.Y + volumeUpBounds.Height))
                                            {
                                                focusTimer.Enabled = true;
                                                CF_resetAutoHideTimer();
                                                return;
                                            }

                                        }

                                        // Hides the form and starts delayHideTimer, exactly as the
                                        // main-form branch does.
                                        this.Visible = false;
                                        autoHidden = true;
                                        if (delayHideTimer != null)
                                        {
                                            delayHideTimer.Enabled = true;
                                        }
                                    }

                    }

                }
                catch (System.Exception eEx)
                {
                    CFTools.writeError(eEx.Message, eEx.StackTrace);
                }
            }
        }
        
        // Move ButtonLocation down one step
        private void CF_moveButtonDown(bool isSlider)
        {
            // Gated like the key handler. Runs for every arrow key and for the synthetic Down keys
            // queued by Tab.
            if (RuntimeCheck.IsEnabled(228))
            {
                try
                {
                    // buttonIndexes is refreshed before each move. Passing false, unlike the true
                    // used after a set switch, keeps the current set.
                    CF_updateButtonIndexes(false);

                    // The old position and step flag are saved so that a move onto the wrong kind
                    // of button can be undone at the end.
                    int oldLocationButton = buttonLocation;
                    bool oldLocationDown = locationStepped;
                    // locationStepped false means nothing is highlighted yet. The first press then
                    // highlights the current position without advancing, and every press after
                    // that advances by one.
                    if (locationStepped == true)
                        buttonLocation = buttonLocation + 1;
                    locationStepped = true;

                    int _buttonIndex = -1;
                    int _defaultButtonIndex = -1;
                    
                    // Past the last entry, the position wraps to 1. With 5 entries, stepping from
                    // 5 gives 6 and then 1.
                    if (buttonLocation > buttonIndexes.Length)
                    {
                        buttonLocation = 1;
                    }
                    // An empty buttonIndexes leaves _buttonIndex at -1. The position and step flag
                    // still change, but nothing is highlighted.
                    for (int i = 0; i < buttonIndexes.Length; i++)
                    {
                        if (buttonLocation == i + 1)
                        {
                            _buttonIndex = buttonIndexes[i].index;
                            break;
                        }
                    }

                    // Determined which button to draw in 'default' color using buttonIndexes array
                    for (int i = 0; i < buttonIndexes.Length; i++)
                    {
                        // The previous button is the one to un-highlight. From position 1 that is
                        // buttonEndIndex, the wrap-around neighbour, and otherwise it is the entry
                        // one position back.
                        if (buttonLocation - 1 < 1)
                        {
                            _defaultButtonIndex = buttonEndIndex;
                            break;
                        }
                        else
                        {
                            if (buttonLocation - 1 == i + 1)
                            {
                                _defaultButtonIndex = buttonIndexes[i].index;
                                break;
                            }
                        }
                    }
                    
                    // Both indexes are bounds-checked against buttonArray because the tab order
                    // and the array are built separately.
                    if (_buttonIndex >= 0 && _buttonIndex < buttonArray.Length)
                    {
                        CFControls.CFButton mybutton = buttonArray[_buttonIndex];
                        // The move is accepted only when the button kind matches the caller.
                        // Sliders match isSlider true, and everything else matches false.
                        if ((mybutton.sliderControl == false && isSlider == false) || (mybutton.sliderControl == true && isSlider != false))
                        {
                            // currButton becomes the target of Return, Space and the hold timer.
                            buttonSelected = true;
                            currButton = mybutton;
                            // Unselect button first
                            if ((highlightAlwaysDraw == false) && (keyboardHighlight == true) && (buttonLocation == 1) && (buttonEndIndex >= 0) && (buttonEndIndex < buttonArray.Length))
                            {
                                // The old highlight is cleared only when the previous button does
                                // not always draw its highlight and a keyboard highlight is
                                // actually showing.
                                CF_setButtonOff(buttonArray[buttonEndIndex].Name);
                            }
                            else
                            {
                                if ((highlightAlwaysDraw == false) && (keyboardHighlight == true) && (_defaultButtonIndex < buttonArray.Length && _defaultButtonIndex >= 0))
                                {
                                    CF_setButtonOff(buttonArray[_defaultButtonIndex].Name);
                                }
                            }
                            // Set after the un-highlight step, so that step reads the state left
                            // by the previous move.
                            keyboardHighlight = true;

                            // Reset timer
                            keyboardHighlightTimer.Enabled = false;
                            // Restarts keyboardHighlightTimer so the new highlight gets a full
                            // interval.
                            keyboardHighlightTimer.Enabled = true;

                            // Draw new highlighted button
                            this.Invalidate(mybutton.Bounds);
                            // Stored so the next move knows whether this button's highlight should
                            // stay drawn when the cursor leaves it.
                            highlightAlwaysDraw = mybutton.alwaysDraw;
                            CF_setButtonOn(mybutton.Name);
                        }
                        else
                        {
                            // The target button is the wrong kind, so the position and step flag
                            // go back to their saved values and the highlight does not move.
                            buttonLocation = oldLocationButton;
                            locationStepped = oldLocationDown;
                        }
                    }
                }
                catch (System.Exception eEx)
                {
                    CFTools.writeError(eEx.Message, eEx.StackTrace);
                }
            }
        }
        
        // Move ButtonLocation up one step
        private void CF_moveButtonUp(bool isSlider)
        {
            // Mirror of CF_moveButtonDown, stepping backwards through the same tab order and gated
            // the same way.
            if (RuntimeCheck.IsEnabled(232))
            {
                try
                {
                    // Refreshes the current set's tab order before moving, as CF_moveButtonDown
                    // does.
                    CF_updateButtonIndexes(false);

                    int oldLocationButton = buttonLocation;
                    bool oldLocationDown = locationStepped;
                    // Logs the position before the step, and again below, to trace upward
                    // navigation.
                    CFTools.writeLog("CFPLUGIN", "moveButtonUp", "buttonLocation = " + buttonLocation);
                    if (locationStepped == true)
                        buttonLocation--;
                    locationStepped = true;

                    int _buttonIndex = -1;
                    int _defaultButtonIndex = -1;

                    // Below position 1, the position wraps to the last entry. With 5 entries, 1
                    // steps to 0 and then to 5.
                    if (buttonLocation < 1)
                    {
                        buttonLocation = buttonIndexes.Length;
                    }
                    // Same one-based lookup as in CF_moveButtonDown, after the step and the wrap.
                    for (int i = 0; i < buttonIndexes.Length; i++)
                    {
                        if (buttonLocation == i + 1)
                        {
                            _buttonIndex = buttonIndexes[i].index;
                            break;
                        }
                    }

                    // Determined which button to draw in 'default' color using buttonIndexes array
                    for (int i = 0; i < buttonIndexes.Length; i++)
                    {
                        // The neighbour to un-highlight is the next position. From the last
                        // position it is buttonStartIndex, the wrap-around neighbour.
                        if (buttonLocation + 1 > buttonIndexes.Length)
                        {
                            _defaultButtonIndex = buttonStartIndex;
                            break;
                        }
                        else
                        {
                            if (buttonLocation + 1 == i + 1)
                            {
                                _defaultButtonIndex = buttonIndexes[i].index;
                                break;
                            }
                        }
                    }

                    // The target index must lie inside buttonArray, or the move is abandoned with
                    // the position already changed.
                    if (_buttonIndex >= 0 && _buttonIndex < buttonArray.Length)
                    {
                        CFControls.CFButton mybutton = buttonArray[_buttonIndex];

                        CFTools.writeLog("CFPLUGIN", "moveButtonUp", "buttonLocation = " + buttonLocation + ", mybutton = " + mybutton.Name + ", m_buttonIndex = " + _buttonIndex + ", isSlider = " + isSlider + ", mybutton.sliderControl = " + mybutton.sliderControl);

                        // Same kind check as in CF_moveButtonDown: sliders only for isSlider true,
                        // other buttons only for false.
                        if ((mybutton.sliderControl == false && isSlider == false) || (mybutton.sliderControl == true && isSlider != false))
                        {
                            buttonSelected = true;
                            currButton = mybutton;
                            // Unselect button first
                            if ((highlightAlwaysDraw == false) && (keyboardHighlight == true) && (buttonLocation == buttonIndexes.Length) && (buttonStartIndex >= 0) && (buttonStartIndex < buttonArray.Length))
                            {
                                // Leaving the last position clears the highlight on
                                // buttonStartIndex, under the same alwaysDraw and
                                // keyboardHighlight conditions as going down.
                                CF_setButtonOff(buttonArray[buttonStartIndex].Name);
                            }
                            else
                            {
                                // The un-highlight is skipped when the neighbour's highlight is
                                // meant to stay drawn or when no keyboard highlight is showing.
                                if ((highlightAlwaysDraw == false) && (keyboardHighlight == true) && (_defaultButtonIndex < buttonArray.Length && _defaultButtonIndex >= 0))
                                {
                                    CF_setButtonOff(buttonArray[_defaultButtonIndex].Name);
                                }
                            }
                            CFTools.writeLog("CFPLUGIN", "moveButtonUp", "buttonLocation = " + buttonLocation + ", mybutton = " + mybutton.Name);

                            // Set only after the old highlight has been handled, as in
                            // CF_moveButtonDown.
                            keyboardHighlight = true;

                            // Reset timer
                            keyboardHighlightTimer.Enabled = false;
                            keyboardHighlightTimer.Enabled = true;

                            // Draw new highlighted button
                            this.Invalidate(mybutton.Bounds);
                        
                            // The new button's alwaysDraw flag decides whether the next move
                            // clears its highlight.
                            highlightAlwaysDraw = mybutton.alwaysDraw;
                            CF_setButtonOn(mybutton.Name);
                        }
                        else
                        {
                            // The wrong kind of button restores the saved position and step flag,
                            // as going down does.
                            buttonLocation = oldLocationButton;
                            locationStepped = oldLocationDown;
                        }
                    }
                }
                catch (System.Exception eEx)
                {
                    CFTools.writeError(eEx.Message, eEx.StackTrace);
                }
            }
        }

        // button off effect for when navigating left/right
        private void CF_moveButtonOff()
        {
            // The parameterless form always clears buttonSelected as well.
            CF_moveButtonOff(true);
        }
        
        // button off effect for when navigating left/right
        private void CF_moveButtonOff(bool pause)
        {
            // Removes the keyboard highlight and resets navigation state. Every Tab path calls it,
            // and so do clicks on the main form.
            if (RuntimeCheck.IsEnabled(236))
            {
                // When no button is selected, the whole method does nothing, so calling it twice
                // in a row is harmless.
                if (buttonSelected == true)
                {
                    // A button that always draws its highlight keeps it.
                    if (highlightAlwaysDraw == false && keyboardHighlight == true)
                    {
                        CF_setButtonOff(currButton.Name);
                    }
                    
                    // With pause false, currButton stays selected for the timers and Return while
                    // the keyboard highlight is dropped.
                    if (pause == true)
                    {                        
                        buttonSelected = false;
                    }
                    // With locationStepped cleared, the next arrow press highlights the current
                    // position instead of stepping past it.
                    locationStepped = false;
                    keyboardHighlight = false;
                    keyboardHighlightTimer.Enabled = false;
                    // Re-enable a control
                    for (int i = 0; i < Controls.Count; i++)
                    {
                        // Re-enables the first visible button-type or mixer child so that keyboard
                        // focus has somewhere to land. Only one control is changed.
                        if (Controls[i].GetType() == typeof(CFControls.CFButton) || Controls[i].GetType().IsSubclassOf(typeof(CFControls.CFButton)) || Controls[i].GetType().ToString() == "valleza.mixereq" || Controls[i].GetType().ToString() == "valleza.mixerlevels" || Controls[i].GetType().ToString() == "valleza.mixermain")
                        {
                            if (Controls[i].Visible == true)
                            {
                                Controls[i].Enabled = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Keeps the last mouse event
        private void CF_pluginMouseEvent(object sender, MouseEventArgs e)
        {
            // Mouse events can arrive off the UI thread. They are re-posted with BeginInvoke so
            // lastMouseEvent is only written on the form's thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MouseEventHandler(CF_pluginMouseEvent), new object[] { sender, e });
                return;
            }
            // Only the most recent event is kept, and each call overwrites it.
            lastMouseEvent = e;
        }

        /// <summary>
        /// Hides the form when it lost focus and the mouse is over Main or RearScreen.
        /// </summary>
        private void CF_pluginHideOnMouse(object sender, MouseEventArgs e)
        {
            // Gated like the other handlers. The event arguments are never read, which is why
            // CF_pluginHideOnKey can pass null.
            if (RuntimeCheck.IsEnabled(240))
            {
                CFPlugin cfmain;
                CFPlugin rearscreen;
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MouseEventHandler(CF_pluginHideOnMouse), new object[] { sender, e });
                    return;
                }
                // Acts only on a visible form that has lost focus while lostFocusHide is set.
                if (lostFocusHide == true && this.Visible == true && this.Focused == false)
                {
                    // autoHidden and delayHideTimer are set before the position test, so they are
                    // set even when the pointer is elsewhere and the form stays visible.
                    autoHidden = true;
                    if (delayHideTimer != null)
                    {
                        delayHideTimer.Enabled = true;
                    }
                    cfmain = GetMainForm();
                    rearscreen = GetRearForm();

                    // Picks the rear screen over the main form under the same rule as the hide
                    // timer.
                    if ((rearscreen == null) || (CF_displayHooks.rearScreen == false))
                    {
                        // Inclusive bounds test in screen coordinates. A pointer on the main form
                        // hides this one.
                        if (Control.MousePosition.X >= cfmain.Bounds.X)
                            if (Control.MousePosition.X <= cfmain.Bounds.X + cfmain.Bounds.Width)
                                if (Control.MousePosition.Y >= cfmain.Bounds.Y)
                                    if (Control.MousePosition.Y <= cfmain.Bounds.Y + cfmain.Bounds.Height)
                                    {
                                        this.Visible = false;
                                        return;
                                    }
                    }
                    else
                    {
                        // Same inclusive test against the rear-screen form.
                        if (Control.MousePosition.X >= rearscreen.Bounds.X)
                            if (Control.MousePosition.X <= rearscreen.Bounds.X + rearscreen.Bounds.Width)
                                if (Control.MousePosition.Y >= rearscreen.Bounds.Y)
                                    if (Control.MousePosition.Y <= rearscreen.Bounds.Y + rearscreen.Bounds.Height)
                                    {
                                        this.Visible = false;
                                    }
                    }
                }
            }
        }

        private void CF_pluginHideOnKey(object sender, KeyEventArgs e)
        {
            // Key presses reuse the mouse hide logic. The null arguments are never dereferenced
            // there.
            CF_pluginHideOnMouse(sender, null);
        }
        
        // used to update button text from plugins
        private void CF_pluginUpdateText_Tick(object sender, EventArgs e)
        {
            // Exceptions from refreshing CML text are logged here so they do not leave the timer
            // tick.
            try
            {
                // Refreshes button text on each tick of its timer.
                CF_updateCMLText();
            }
            catch (System.Exception eEx)
            {
                CFTools.writeError(eEx.Message, eEx.StackTrace);
            }
        }
        
        // used to fire hold actions when a button is held
        private void CF_pluginProgressTimer_Tick(object sender, EventArgs e)
        {
            // Runs on each tick while a press is held. The first selected item found is used, in
            // the order button, then picture box, then label.
            if (RuntimeCheck.IsEnabled(244))
            {
                try
                {
                    // holdTicks counts ticks since it was last reset elsewhere. The Return path
                    // compares it with HoldTime to decide whether the CML click action runs.
                    holdTicks++;
                    bool sendPluginClickState = false;
                    string newMyString = "";

                    // Nothing fires while graffitiStylusWasDown is set, although the counter above
                    // still advances.
                    if (CFControls.graffitiStylusWasDown == false)
                    {
                        // A disabled dynamic button blocks its own hold action, and the chain then
                        // falls through to the picture box and label checks.
                        if (buttonSelected == true && (currButton.dynamicButton == false || (currButton.dynamicButton == true && currButton.buttonEnabled == true)))
                        {
                            // Once a positive HoldTime is reached, a beep sounds on every tick
                            // after that, because the counter is not reset here. HoldTime 0 means
                            // no hold, as on mouse-up.
                            if (holdTicks >= currButton.HoldTime && currButton.HoldTime > 0)
                            {
                                // The beep goes to the rear screen when this form is one, and to
                                // the default target otherwise.
                                CF_systemCommand(CF_Actions.BEEPSOUND, (rearScreen == true) ? "REARSCREEN" : "");// only executed with time

                                // Any HoldParam other than 1 hands the tick to pluginTimer_Tick.
                                // Only 1 runs the CMLHoldAction string.
                                if (currButton.HoldParam != 1)
                                    pluginTimer_Tick(null, null);
                                else
                                {
                                    // holdActionTimer is stopped before the hold action runs.
                                    newMyString = currButton.CMLHoldAction;
                                    holdActionTimer.Enabled = false;

                                    // An empty hold action sends nothing, but the timer above is
                                    // still stopped.
                                    if (newMyString != "")
                                    {
                                        // The hold action goes through the same three handlers,
                                        // the same routing and the same stop-at-first-handled rule
                                        // as a Return click, with state HoldTimeExp.
                                        string[] holdParams = CFTools.ParseCMLParams(ref newMyString);
                                        sendPluginClickState = CF_pluginCMLCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));

                                        // The main form is tried only when this plugin did not
                                        // handle the hold command.
                                        if (sendPluginClickState == false)
                                            sendPluginClickState = s_mainForm.CF_Main_cmlCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));

                                        // if not used by CF then try pluginOwner
                                        if ((sendPluginClickState == false) && (currButton.pluginOwner != null) && (currButton.pluginOwner != this))
                                            sendPluginClickState = currButton.pluginOwner.CF_pluginCMLCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                                    }
                                }
                            }
                        }
                        // Only used for when the mouse is passed over the buttons and the button on has a timer
                        else if (pictureBoxSelected == true)
                        {
                            // Picture boxes use their own HoldTime, HoldParam and CMLHoldAction,
                            // with the same tick and beep rules as buttons.
                            if (holdTicks >= currPictureBox.HoldTime && currPictureBox.HoldTime > 0)
                            {
                                CF_systemCommand(CF_Actions.BEEPSOUND, (rearScreen == true) ? "REARSCREEN" : "");// only executed with time

                                // A HoldParam other than 1 hands the tick to pluginTimer_Tick, as
                                // for buttons.
                                if (currPictureBox.HoldParam != 1)
                                    pluginTimer_Tick(null, null);
                                else
                                {
                                    newMyString = currPictureBox.CMLHoldAction;
                                    holdActionTimer.Enabled = false;

                                    if (newMyString != "")
                                    {
                                        string[] holdParams = CFTools.ParseCMLParams(ref newMyString);
                                        sendPluginClickState = CF_pluginCMLCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));

                                        if (sendPluginClickState == false)
                                            sendPluginClickState = s_mainForm.CF_Main_cmlCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));

                                        if ((sendPluginClickState == false) && (currPictureBox.pluginOwner != null) && (currPictureBox.pluginOwner != this))
                                            sendPluginClickState = currPictureBox.pluginOwner.CF_pluginCMLCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                                    }
                                }
                            }
                        }
                        else if (labelSelected == true)
                        {
                            // Labels are checked last, and only when neither a button nor a
                            // picture box is selected.
                            if (holdTicks >= currLabel.HoldTime && currLabel.HoldTime > 0)
                            {
                                CF_systemCommand(CF_Actions.BEEPSOUND, (rearScreen == true) ? "REARSCREEN" : "");// only executed with time

                                if (currLabel.HoldParam != 1)
                                    pluginTimer_Tick(null, null);
                                else
                                {
                                    newMyString = currLabel.CMLHoldAction;
                                    holdActionTimer.Enabled = false;

                                    if (newMyString != "")
                                    {
                                        string[] holdParams = CFTools.ParseCMLParams(ref newMyString);
                                        sendPluginClickState = CF_pluginCMLCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));

                                        if (sendPluginClickState == false)
                                            sendPluginClickState = s_mainForm.CF_Main_cmlCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));

                                        if ((sendPluginClickState == false) && (currLabel.pluginOwner != null) && (currLabel.pluginOwner != this))
                                            sendPluginClickState = currLabel.pluginOwner.CF_pluginCMLCommand(newMyString, holdParams, CF_ButtonState.HoldTimeExp, (rearScreen == true) ? currentDisplayNumber : (holdParams.Length > 0 && holdParams[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception eEx)
                {
                    // Logged and not passed on, so a failing hold action does not leave the timer
                    // tick.
                    CFTools.writeError(eEx.Message, eEx.StackTrace);
                }
            }
        }

        /// <summary>
        /// Always get focus back when slider is not in focus.
        /// </summary>
        private void CF_pluginFocusTimer_Tick(object sender, EventArgs e)
        {
            // focusTimer fires once: it disables itself before refocusing, so each start of the
            // timer gives one Focus call.
            focusTimer.Enabled = false;
            // The hide timer starts focusTimer while the pointer rests on a volume button, so
            // focus returns to this form after that tick.
            this.Focus();
        }
    }
    
}
