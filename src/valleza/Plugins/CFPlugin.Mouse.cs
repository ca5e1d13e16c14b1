/*
 * Turns raw WinForms mouse and key events on a plugin form into presses and releases of the form's
 * own drawn controls. On mouse-down, CF_mousedown hit-tests pictureboxes, carousels, labels,
 * advanced list indexers and buttons, in that order. It records the first hit in a "selected" flag
 * and a matching curr… field, then starts pressTimer. On mouse-up, CF_mouseup stops the timers and
 * reads the same flag to choose its branch. It uses holdTicks to choose between a click and a
 * hold-click, then offers the control's CML action to this plugin, then the main form, then the
 * control's owning plugin. CF_keydown lets Return or Space press the keyboard-highlighted button
 * through the same selected-button state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace valleza.Plugins
{
    /// <summary>
    /// Plugin Helper and Functions (User Not Required to Edit)
    /// </summary>
	public abstract partial class CFPlugin : CFForm
	{
		#region Internal METHODS

        /// <summary>
        /// Detects a Mouse Down Event on Winforms
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void CF_mousedown(Object sender, MouseEventArgs e)
        {
            // Any exception during hit testing is written to the error log and swallowed, so a bad
            // control never escapes the event handler.
            try
            {
                // A press on a rear-screen form is ignored completely while rear screens are
                // switched off globally. No state is touched in that case.
                if (rearScreen && CFPlugin.disableRearScreen) return;

                // Press state left over from an earlier press is cleared first, so a press that
                // hits nothing leaves no timer running.
                pressActive = false;
                pressRepeatTimer.Enabled = false;
                pressTimer.Enabled = false;
                    
                // The press coordinates are kept in a field, because the mouse-up log reads them
                // from there.
                mouseDownArgs = e;

                CFTools.writeLog("CFPLUGIN", "TEST mousedown", "x = " + mouseDownArgs.X.ToString() + ", y = " + mouseDownArgs.Y.ToString(), CFTools.DebugLevel.FIVE);

                // These run on every press, before any hit test, even when the press lands on no
                // control.
                CF_downButtonAction(false);
                
                CF_downLabelAction(false, false);

                //You Clicked Somewhere
                if (e.Button == MouseButtons.Left)
                {
                    //picturebox event
                    int p;
                    // Searched from the last entry to the first, so when controls overlap, the one
                    // later in the array wins.
                    for (p = pictureboxArray.Length - 1; p >= 0 ; p--)
                    {
                        // The bounds test includes all four edges. For example, X + Width itself
                        // counts as inside.
                        if (e.X >= pictureboxArray[p].Bounds.X && e.X <= pictureboxArray[p].Bounds.X + pictureboxArray[p].Bounds.Width && e.Y >= pictureboxArray[p].Bounds.Y && e.Y <= pictureboxArray[p].Bounds.Y + pictureboxArray[p].Bounds.Height && pictureboxArray[p].pbEnabled)
                        {
                            //picture clicked
                            if (pictureboxArray[p].HasDown || pictureboxArray[p].HasClick || !string.IsNullOrEmpty(pictureboxArray[p].CMLAction))
                            {
                                // The selected flag and curr… reference form a pair that
                                // CF_mouseup reads to know which kind of control to release.
                                pictureBoxSelected = true;
                                currPictureBox = pictureboxArray[p];

                                // pressActive tells CF_mouseup that a press is under way.
                                // pressTimer drives whatever repeats while the press is held.
                                pressActive = true;
                                pressTimer.Enabled = true;
                                // The first hit ends the search, so a picturebox hides any label,
                                // indexer or button under it.
                                return;
                            }
                        }
                    }

                    // carousel event
                    if (carousels != null && CF_carouselMouseDown(e))
                    {
                        // The carousel has already set carouselSelected, currCarousel and the
                        // timer inside CF_carouselMouseDown.
                        return;
                    }

                    //label event
                    int l;
                    // Labels use the same last-to-first order and the same inclusive bounds test
                    // as pictureboxes.
                    for (l = labelArray.Length - 1; l >= 0 ; l--)
                    {
                        if (e.X >= labelArray[l].Bounds.X && e.X <= labelArray[l].Bounds.X + labelArray[l].Bounds.Width && e.Y >= labelArray[l].Bounds.Y && e.Y <= labelArray[l].Bounds.Y + labelArray[l].Bounds.Height && labelArray[l].labelEnabled)
                        {
                            //label clicked
                            if (labelArray[l].HasDown || labelArray[l].HasClick || !string.IsNullOrEmpty(labelArray[l].CMLAction))
                            {
                                labelSelected = true;
                                currLabel = labelArray[l];

                                pressActive = true;
                                pressTimer.Enabled = true;
                                return;
                            }
                        }
                    }


                    // advanced list indexer Event
                    int ali;
                    // An indexer hit only counts when it is enabled and names an advanced list. A
                    // disabled indexer inside the bounds lets the search go on to buttons.
                    for (ali = advancedlistindexerArray.Length - 1; ali >= 0 ; ali--)
                    {
                        if (e.X >= advancedlistindexerArray[ali].Bounds.X && e.X <= advancedlistindexerArray[ali].Bounds.X + advancedlistindexerArray[ali].Bounds.Width && e.Y >= advancedlistindexerArray[ali].Bounds.Y && e.Y <= advancedlistindexerArray[ali].Bounds.Y + advancedlistindexerArray[ali].Bounds.Height)
                        {
                            if ( advancedlistindexerArray[ali].enabled && !string.IsNullOrEmpty(advancedlistindexerArray[ali].AdvancedListID))
                            {
                                indexerSelected = true;
                                currIndexer = advancedlistindexerArray[ali];

                                //MoveIndexer
                                Invalidate(currIndexer.Bounds);

                                pressActive = true;
                                pressTimer.Enabled = true;
                                return;
                            }
                        }
                    }

                        //button event
                    for (int b = buttonArray.Length - 1; b >= 0 ; b--)
                    {
                        //slider
                        if (buttonArray[b].sliderControl)
                        {
                            // A slider button is hit-tested against its knob's column and track
                            // rather than its plain bounds. Any test that fails moves on to the
                            // next button with continue.
                            if (buttonArray[b].orientation == CFControls.CFOrientation.VERTICAL)
                            {
                                //off the track and not close to a slider at its end, or beside the slider
                                if (((e.Y - (buttonArray[b].sliderBounds.Height / 2) > buttonArray[b].sliderMaxY || e.Y - (buttonArray[b].sliderBounds.Height / 2) < buttonArray[b].sliderMinY) &&
                                     (((buttonArray[b].sliderMaxY - buttonArray[b].sliderBounds.Y > buttonArray[b].sliderBounds.Height / 2 || buttonArray[b].sliderMaxY - e.Y > buttonArray[b].sliderBounds.Height) &&
                                       (buttonArray[b].sliderBounds.Y - buttonArray[b].sliderMinY > buttonArray[b].sliderBounds.Height / 2 || e.Y - buttonArray[b].sliderMinY > buttonArray[b].sliderBounds.Height)) ||
                                      e.Y - buttonArray[b].sliderBounds.Height > buttonArray[b].sliderMaxY || e.Y < buttonArray[b].sliderMinY)) ||
                                    e.X < buttonArray[b].sliderBounds.X || e.X > buttonArray[b].sliderBounds.X + buttonArray[b].sliderBounds.Width ||
                                    e.Y < buttonArray[b].Bounds.Y || e.Y > buttonArray[b].Bounds.Y + buttonArray[b].Bounds.Height || !buttonArray[b].buttonEnabled)
                                    continue;

                                //slider was pressed
                                if (buttonArray[b].sliderEnabled)
                                {
                                    //outside slider
                                    if (e.X < buttonArray[b].sliderBounds.X || e.X > buttonArray[b].sliderBounds.X + buttonArray[b].sliderBounds.Width || e.Y < buttonArray[b].sliderBounds.Y || e.Y > buttonArray[b].sliderBounds.Y + buttonArray[b].sliderBounds.Height)
                                    {
                                        // The pointer is taken as the knob's centre, so half the
                                        // knob height is subtracted before scaling to the track.
                                        // Example: min 0, max 100, sliderMinY 50, sliderMaxY 250,
                                        // knob height 20, e.Y 110. This gives 110 − 10 − 50 = 50,
                                        // and 50 / 200 = 0.25, so TOP gives 25; the other
                                        // alignment counts from the far end, (200 − 50) / 200,
                                        // giving 75. The int cast truncates.
                                        if (buttonArray[b].sliderAlignment == CFControls.CFSliderAlignment.TOP)
                                            buttonArray[b].sliderValue = (int)((buttonArray[b].sliderMax - buttonArray[b].sliderMin) * ((float)(e.Y - (buttonArray[b].sliderBounds.Height / 2) - buttonArray[b].sliderMinY) / (float)(buttonArray[b].sliderMaxY - buttonArray[b].sliderMinY))) + buttonArray[b].sliderMin;
                                        else
                                            buttonArray[b].sliderValue = (int)((buttonArray[b].sliderMax - buttonArray[b].sliderMin) * ((float)(buttonArray[b].sliderMaxY - buttonArray[b].sliderMinY - (e.Y - (buttonArray[b].sliderBounds.Height / 2) - buttonArray[b].sliderMinY)) / (float)(buttonArray[b].sliderMaxY - buttonArray[b].sliderMinY))) + buttonArray[b].sliderMin;
                                    }
                                }



                                // Only the value changes here. The knob is moved to the pointer on
                                // mouse-up.
                                buttonSelected = true;
                                currButton = buttonArray[b];
                                pressActive = true;
                                pressTimer.Enabled = true;

                                // Only a strip as wide as the knob and as tall as the whole button
                                // is repainted, which covers the knob anywhere along a vertical
                                // track.
                                Invalidate(new Rectangle(currButton.sliderBounds.X, currButton.Bounds.Y, currButton.sliderBounds.Width, currButton.Bounds.Height));
                                return;
                            }

                            else
                            {
                                //off the track and not close to a slider at its end, or beside the slider
                                if (((e.X > buttonArray[b].sliderMaxX || e.X < buttonArray[b].sliderMinX) &&
                                     (((buttonArray[b].sliderMaxX - buttonArray[b].sliderBounds.X > buttonArray[b].sliderBounds.Width / 2 || buttonArray[b].sliderMaxX - e.X > buttonArray[b].sliderBounds.Width) &&
                                       (buttonArray[b].sliderBounds.X - buttonArray[b].sliderMinX > buttonArray[b].sliderBounds.Width / 2 || e.X - buttonArray[b].sliderMinX > buttonArray[b].sliderBounds.Width)) ||
                                      e.X - buttonArray[b].sliderBounds.Width > buttonArray[b].sliderMaxX || e.X < buttonArray[b].sliderMinX)) ||
                                    e.Y < buttonArray[b].sliderBounds.Y || e.Y > buttonArray[b].sliderBounds.Y + buttonArray[b].sliderBounds.Height ||
                                    e.X < buttonArray[b].Bounds.X || e.X > buttonArray[b].Bounds.X + buttonArray[b].Bounds.Width || !buttonArray[b].buttonEnabled)
                                    continue;

                                // A disabled slider can still be selected; it just does not change
                                // its value on press.
                                if (buttonArray[b].sliderEnabled)
                                {
                                    //outside slider
                                    if (e.Y < buttonArray[b].sliderBounds.Y || e.Y > buttonArray[b].sliderBounds.Y + buttonArray[b].sliderBounds.Height || e.X < buttonArray[b].sliderBounds.X || e.X > buttonArray[b].sliderBounds.X + buttonArray[b].sliderBounds.Width)
                                    {
                                        // LEFT counts the value up from sliderMinX. The other
                                        // alignment counts from sliderMaxX, so the same pointer
                                        // gives max + min minus the LEFT result, before
                                        // truncation.
                                        if (buttonArray[b].sliderAlignment == CFControls.CFSliderAlignment.LEFT)
                                            buttonArray[b].sliderValue = (int)((buttonArray[b].sliderMax - buttonArray[b].sliderMin) * ((float)(e.X - (buttonArray[b].sliderBounds.Width / 2) - buttonArray[b].sliderMinX) / (float)(buttonArray[b].sliderMaxX - buttonArray[b].sliderMinX))) + buttonArray[b].sliderMin;
                                        else
                                            buttonArray[b].sliderValue = (int)((buttonArray[b].sliderMax - buttonArray[b].sliderMin) * ((float)(buttonArray[b].sliderMaxX - buttonArray[b].sliderMinX - (e.X - (buttonArray[b].sliderBounds.Width / 2) - buttonArray[b].sliderMinX)) / (float)(buttonArray[b].sliderMaxX - buttonArray[b].sliderMinX))) + buttonArray[b].sliderMin;
                                    }
                                }


                                buttonSelected = true;
                                currButton = buttonArray[b];
                                pressActive = true;
                                pressTimer.Enabled = true;

                                // The strip repainted here spans the knob's width and the button's
                                // full height. For a horizontal slider, that does not cover the
                                // whole track.
                                Invalidate(new Rectangle(currButton.sliderBounds.X, currButton.Bounds.Y, currButton.sliderBounds.Width, currButton.Bounds.Height));

                                return;
                            }
                        }

                        //no slider, just a normal button
                        else if (e.X >= buttonArray[b].Bounds.X && e.X <= buttonArray[b].Bounds.X + buttonArray[b].Bounds.Width && e.Y >= buttonArray[b].Bounds.Y && e.Y <= buttonArray[b].Bounds.Y + buttonArray[b].Bounds.Height && buttonArray[b].buttonEnabled)
                        {
                            // An ordinary button is hit by its bounds, inclusive on all edges,
                            // provided it is enabled.
                            buttonSelected = true;
                            currButton = buttonArray[b];
                            pressActive = true;
                            pressTimer.Enabled = true;

                            // The button is repainted so its pressed look shows while it is held.
                            Invalidate(buttonArray[b].Bounds);
                            return;
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                // Errors are logged and swallowed; the flags set before the failure stay as they
                // were.
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Detects a Mouse Up Event on Winforms
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void CF_mouseup(Object sender, MouseEventArgs e)
        {
            // Everything up to the final resets is guarded. The gesture-area re-enable and the
            // holdTicks and stylus resets after the catch run even when a branch throws.
            try
            {
				// As on press, a disabled rear screen ignores the release. The holdTicks and
				// stylus flag resets at the end are skipped too.
				if (rearScreen && CFPlugin.disableRearScreen) return;
				
				// Logs the coordinates stored at mouse-down.
				CFTools.writeLog("CFPLUGIN", "TEST mouseup", "x = " + mouseDownArgs.X.ToString() + ", y = " + mouseDownArgs.Y.ToString(), CFTools.DebugLevel.FIVE);

                // All three timers are stopped before any action runs, so nothing repeats while
                // the release is handled.
                pressRepeatTimer.Enabled = false;
                pressTimer.Enabled = false;
                holdActionTimer.Enabled = false;
                
				// A release is a plain click unless the selected control's hold time has been
				// reached.
				CF_ButtonState state = CF_ButtonState.Click;
                // One final system tick is run for a press that was still active, before
                // pressActive is cleared.
                if (pressActive)
                {
                    CF_systemTick();
                    pressActive = false;
                }
    
                // A dynamic button that was disabled while it was held runs no action; it is
                // only released (below).
                if (buttonSelected && (!currButton.dynamicButton || (currButton.dynamicButton && currButton.buttonEnabled))) //action was in a button
                {
                    // Errors inside the button action are logged here, so the gesture-area and
                    // hold resets at the end of the method still run.
                    try
                    {
                    		// The flag is cleared before the action runs, so an action that starts
                    		// a new press is not treated as this one.
                    		buttonSelected = false;
						
                        // Any release on a button restarts the auto-hide countdown.
                        CF_resetAutoHideTimer();

						
						// buttonLocation becomes the 1-based position in buttonIndexes of the
						// entry whose tabindex matches the released button. CF_keydown later turns
						// that position back into a buttonArray index. If no entry matches, the
						// old value is kept.
						if (buttonIndexes != null)
                        {
                            for (int j = 0; j < buttonIndexes.Length; j++)
                            {
                                if (currButton.TabIndex == buttonIndexes[j].tabindex)
                                {
                                    buttonLocation = j + 1;
                                    break;
                                }
                            }
                        }

                        // Cursor.Position is in screen coordinates. Subtracting this form's Bounds
                        // origin puts the pointer in the same frame as the button's Bounds.
                        Point PointClient = new Point();
                        PointClient = Cursor.Position;
                        PointClient.X = PointClient.X - Bounds.X;
                        PointClient.Y = PointClient.Y - Bounds.Y;
       
						// The action runs only if the pointer is still on the button at release,
						// or if the button has forcemouseup set. A release after a graffiti stylus
						// stroke runs nothing unless forcemouseup is set.
						if (currButton.forcemouseup || (!CFControls.graffitiStylusWasDown && currButton.Bounds.Contains(PointClient)))
                        {
                            // Tracks whether any CML handler accepted the command. If none did,
                            // the button's own click is fired instead.
                            bool donepluginCMD = false;

                            string partialstring = currButton.CMLAction;

							// A hold time of zero or less disables hold-clicks. Otherwise,
							// reaching it in holdTicks turns the release into a HoldClick.
							if (holdTicks >= currButton.HoldTime && currButton.HoldTime > 0)
                            {
                                state = CF_ButtonState.HoldClick;
                            }
                            // A hold-click uses the hold action when one is set. With an empty
                            // hold action, the normal CML action runs with the HoldClick state.
                            if (state == CF_ButtonState.HoldClick && currButton.CMLHoldAction != "")
                            {
                                partialstring = currButton.CMLHoldAction;
                            }

                            // The click sound plays only for plain clicks, not hold-clicks.
                            if (state == CF_ButtonState.Click)
                            {
							   	CF_systemCommand(CF_Actions.CLICKSOUND);
                            }
                                //check for Plugin CML Command
                            if (partialstring != null && partialstring !="")
                            {
                                // A failing handler is logged. donepluginCMD then keeps its last
                                // value, so a throw before any handler accepts the command still
                                // leads to fireClick.
                                try
                                {
									// ParseCMLParams takes the action string by ref, and the same
									// variable is what goes on to the handlers as the command.
									string[] cml_params = CFTools.ParseCMLParams(ref partialstring);

									// The route target is worked out the same way for every
									// handler. A rear-screen form passes its own display number.
									// Otherwise, a first parameter equal to "rearscreen", ignoring
									// case, routes to ROUTE_REAR, and anything else routes to
									// ROUTE_MAIN.
									donepluginCMD = CF_pluginCMLCommand(partialstring, cml_params, state,  (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen"? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));
                                    //check for skin or global
                                    if (!donepluginCMD)
                                        donepluginCMD = s_mainForm.CF_Main_cmlCommand(partialstring, cml_params, state,  (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen"? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));

                                    // The owning plugin is asked last, and only when it is a
                                    // different plugin from this one, so no plugin sees the same
                                    // command twice.
                                    if (!donepluginCMD && currButton.pluginOwner != null && !ReferenceEquals(currButton.pluginOwner, this))
                                        donepluginCMD = currButton.pluginOwner.CF_pluginCMLCommand(partialstring, cml_params, state,  (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen"? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));

                                }
                                catch (Exception E)
                                {
                                    CFTools.writeError(E.Message, E.StackTrace);
                                }
                            }
							// The slider update and fireClick happen only when no CML handler
							// accepted the action.
							if(!donepluginCMD)
                            {
                                //update slider
                                if (currButton.sliderControl && currButton.sliderEnabled)
                                {
                                    //slider was pressed
                                    if (currButton.orientation == CFControls.CFOrientation.VERTICAL &&
                                        e.Y - (currButton.sliderBounds.Height / 2) <= currButton.sliderMaxY && e.Y - (currButton.sliderBounds.Height / 2) >= currButton.sliderMinY)
                                    {
                                        // The value uses the same formula as on press, but only
                                        // when the knob-centred pointer lies within the track; a
                                        // release beyond either end leaves value and knob
                                        // unchanged.
                                        if (currButton.sliderAlignment == CFControls.CFSliderAlignment.TOP)
                                            currButton.sliderValue = (int)((currButton.sliderMax - currButton.sliderMin) * ((float)(e.Y - (currButton.sliderBounds.Height / 2) - currButton.sliderMinY) / (float)(currButton.sliderMaxY - currButton.sliderMinY))) + currButton.sliderMin;
                                        else
                                            currButton.sliderValue = (int)((currButton.sliderMax - currButton.sliderMin) * ((float)(currButton.sliderMaxY - currButton.sliderMinY - (e.Y - (currButton.sliderBounds.Height / 2) - currButton.sliderMinY)) / (float)(currButton.sliderMaxY - currButton.sliderMinY))) + currButton.sliderMin;
                                        
										// The knob is moved so its centre sits under the pointer.
										// sliderBounds.Y is therefore always between sliderMinY
										// and sliderMaxY after this step.
										currButton.sliderBounds.Y = e.Y - (currButton.sliderBounds.Height / 2);


                                    }

                                    else if (currButton.orientation == CFControls.CFOrientation.HORIZONTAL &&
                                        e.X - (currButton.sliderBounds.Width / 2) <= currButton.sliderMaxX && e.X - (currButton.sliderBounds.Width / 2) >= currButton.sliderMinX)
                                    {
                                        // Horizontal counterpart: LEFT counts up from sliderMinX,
                                        // and the other alignment counts down from sliderMaxX.
                                        if (currButton.sliderAlignment == CFControls.CFSliderAlignment.LEFT)
                                            currButton.sliderValue = (int)((currButton.sliderMax - currButton.sliderMin) * ((float)(e.X - (currButton.sliderBounds.Width / 2) - currButton.sliderMinX) / (float)(currButton.sliderMaxX - currButton.sliderMinX))) + currButton.sliderMin;
                                        else
                                            currButton.sliderValue = (int)((currButton.sliderMax - currButton.sliderMin) * ((float)(currButton.sliderMaxX - currButton.sliderMinX - (e.X - (currButton.sliderBounds.Width / 2) - currButton.sliderMinX)) / (float)(currButton.sliderMaxX - currButton.sliderMinX))) + currButton.sliderMin;

                                        // The knob's left edge is set half its width left of the
                                        // pointer, matching the offset used in the value formula.
                                        currButton.sliderBounds.X = e.X - (currButton.sliderBounds.Width / 2);

                                    }
                                }

                                    // fireClick receives the mouse-up arguments, not the stored
                                    // mouse-down ones.
                                    currButton.fireClick(e);
                            }

                        }
                        // The whole button is repainted after release so that the pressed look is
                        // cleared. An action that cleared the section has repainted it whole.
                        if (currButton != null)
                        Invalidate(new Rectangle(currButton.Bounds.X,currButton.Bounds.Y,currButton.Bounds.Width,currButton.Bounds.Height));
                    }
                    catch (Exception E)
                    {
                        // A failure in the button branch is logged. buttonSelected has already
                        // been cleared by then.
                        CFTools.writeError(E.Message, E.StackTrace);
                    }

                } //end button use
                else if (buttonSelected)
                    CF_downButtonAction(false);


                #region picturebox action use
                else if (pictureBoxSelected) //action was a picturebox
                {
                    // The picturebox branch follows the same steps as the button branch, with
                    // three differences. It does not check that the pointer is still over the
                    // control, it has no forcemouseup override, and it never sets buttonLocation.
                    pictureBoxSelected = false;
							
                    CF_resetAutoHideTimer();
                    

					// After a graffiti stylus stroke, only the flag reset and auto-hide restart
					// happen, and no action or sound runs.
					if (!CFControls.graffitiStylusWasDown)
					{
						bool donepluginCMD = false;

						string partialstring = currPictureBox.CMLAction;
									
                        // Same rule as for buttons: HoldTime must be positive and reached by
                        // holdTicks.
                        if (holdTicks >= currPictureBox.HoldTime && currPictureBox.HoldTime > 0)
                        {
                            state = CF_ButtonState.HoldClick;
                        }
                        if (state == CF_ButtonState.HoldClick && currPictureBox.CMLHoldAction != "")
                        {
                            partialstring = currPictureBox.CMLHoldAction;
                        }

                        if (state == CF_ButtonState.Click)
                        {
						    // Unlike the button branch, the click sound here is tagged
						    // "REARSCREEN" when the release is on a rear screen.
						    CF_systemCommand(CF_Actions.CLICKSOUND, (rearScreen? "REARSCREEN" : ""));
                        }

			
						//check for Plugin CML Command
						if (partialstring != null && partialstring !="")
						{
                            try
                            {
                                string[] cml_params = CFTools.ParseCMLParams(ref partialstring);

                                // Dispatch order and routing match the button branch: this plugin,
                                // then the main form, then a different owning plugin.
                                donepluginCMD = CF_pluginCMLCommand(partialstring, cml_params, state,  (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));
                                //check for skin or global

                                if (!donepluginCMD)
                                    donepluginCMD = s_mainForm.CF_Main_cmlCommand(partialstring, cml_params, state, (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));

						        if (!donepluginCMD && currPictureBox.pluginOwner != null && !ReferenceEquals(currPictureBox.pluginOwner, this))
                                    donepluginCMD = currPictureBox.pluginOwner.CF_pluginCMLCommand(partialstring, cml_params, state,  (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));

                            }
                            catch (Exception E)
                            {
                                CFTools.writeError(E.Message, E.StackTrace);
                            }
					    }
					
						// If no handler accepted the action, or there was no action, the
						// picturebox's own click handler runs.
						if(!donepluginCMD)
                            currPictureBox.fireClick(e);

					}
					
                } //end picturebox use

                #endregion
			
                #region label use
                else if (labelSelected) //action was a label
                {
                    // The label branch matches the picturebox branch, except that the click sound
                    // also depends on the label's makesound().
                    labelSelected = false;

                    CF_resetAutoHideTimer();
                  
                    if (!CFControls.graffitiStylusWasDown)
					{
						bool donepluginCMD = false;

						string partialstring = currLabel.CMLAction;

                        if (holdTicks >= currLabel.HoldTime && currLabel.HoldTime > 0)
                        {
                            state = CF_ButtonState.HoldClick;
                        }
                        if (state == CF_ButtonState.HoldClick && currLabel.CMLHoldAction != "")
                        {
                            partialstring = currLabel.CMLHoldAction;
                        }

                        // A label can suppress the click sound through makesound(). Hold-clicks
                        // never play it either way.
                        if (state == CF_ButtonState.Click && currLabel.makesound())
						{
                            CF_systemCommand(CF_Actions.CLICKSOUND, (rearScreen? "REARSCREEN" : ""));
						}			

						//check for Plugin CML Command
						if (partialstring != null && partialstring !="")
						{
                            try
                            {
                                string[] cml_params = CFTools.ParseCMLParams(ref partialstring);
                                // Routing is computed exactly as for buttons and pictureboxes.
                                donepluginCMD = CF_pluginCMLCommand(partialstring, cml_params, state,(rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));
                                //check for skin or global
                                if ( !donepluginCMD )
                                    donepluginCMD = s_mainForm.CF_Main_cmlCommand(partialstring, cml_params, state, (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));

						        if (!donepluginCMD && currLabel.pluginOwner != null && !ReferenceEquals(currLabel.pluginOwner, this))
                                    donepluginCMD = currLabel.pluginOwner.CF_pluginCMLCommand(partialstring, cml_params, state, (rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)valleza.Plugins.CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN)));

                            }
                            catch (Exception E)
                            {
                                CFTools.writeError(E.Message, E.StackTrace);
                            }
					    }
					
						// Without an accepted CML command, the label's own click handler runs.
						if(!donepluginCMD)
                            currLabel.fireClick(e);
						
                    }
                } //end label use
                #endregion

                #region advanced list indexer

                else if (indexerSelected) //action was an advanced list indexer
                {
                    // Releasing an indexer runs no CML action. It only stops the linked list's
                    // indexer scrolling and clears the indexer position.
                    indexerSelected = false;

                    CF_resetAutoHideTimer();
                  
                    if (!CFControls.graffitiStylusWasDown)
					{
                        // stop Scrolling
                        int indexerID = CF_getAdvancedListID(currIndexer.AdvancedListID);
                        // The list is looked up by its ID. A result of −1 means no list matched,
                        // and then only the indexer itself is reset.
                        if ( indexerID != -1 )
                        {
                            advancedlistArray[indexerID].stopIndexer();
                        }
                        // Setting the position to −1 puts the indexer back in its not-pressed
                        // state.
                        currIndexer.currentposition = -1;
                    }
                    // Repainted even after a stylus stroke, so the indexer's pressed look is
                    // cleared in every case.
                    Invalidate(currIndexer.Bounds);
                } 
                #endregion
	
                #region carousel use
                else if (this.carouselSelected) //action was a carousel
                {
                    // The state passed in is still Click; CF_carouselMouseUp decides for itself
                    // whether the release is a hold-click.
                    CF_carouselMouseUp(state);
                } //end carousel use
                #endregion
                
            }
            catch (Exception E)
            {
                // The resets below run whether or not a branch threw.
                CFTools.writeError(E.Message, E.StackTrace);
            }

            // The gesture area is switched back on only when requested by reenableGestureArea and
            // it is both enabled in configuration and not disabled at run time.
            if (reenableGestureArea && CFControls.CFGestureArea.ConfigEnabled && ! CFControls.CFGestureArea.Disabled() )
                CFControls.CFGestureArea.enableGestureArea(true);
				
            // Clearing these here makes every release start the next press with no stylus stroke
            // and zero hold ticks.
            CFControls.graffitiStylusWasDown = false;
            holdTicks = 0;
        }

        /// <summary>
        /// The carousel part of CF_mousedown, kept in a method of its own so that mouse-down runs
        /// where WPF is missing (no carousels then): true when a carousel took the press.
        /// </summary>
        private bool CF_carouselMouseDown(MouseEventArgs e)
        {
            // Carousels use the same last-to-first order and inclusive bounds test as the other
            // controls.
            for (int c = carouselArray.Length - 1; c >= 0; c--)
            {
                if (e.X >= carouselArray[c].Bounds.X && e.X <= carouselArray[c].Bounds.X + carouselArray[c].Bounds.Width && e.Y >= carouselArray[c].Bounds.Y && e.Y <= carouselArray[c].Bounds.Y + carouselArray[c].Bounds.Height && carouselArray[c].carouselEnabled)
                {
                    //carousel press
                    if (!string.IsNullOrEmpty(carouselArray[c].CMLAction))
                    {
                        // Sets the same selected/current pair and press timer as the other
                        // controls, so CF_mouseup can route the release here.
                        carouselSelected = true;
                        currCarousel = carouselArray[c];

                        pressActive = true;
                        pressTimer.Enabled = true;
                        return true;
                    }
                }
            }
            // False lets CF_mousedown go on to labels, indexers and buttons.
            return false;
        }

        /// <summary>
        /// The carousel part of CF_mouseup (release of a carousel press), kept in a method of its
        /// own so that mouse-up runs where WPF is missing.
        /// </summary>
        private void CF_carouselMouseUp(CF_ButtonState state)
        {
            // The flag is cleared first, so even a stylus-stroke release fully ends the carousel
            // press.
            this.carouselSelected = false;


            CF_resetAutoHideTimer();


            // After a graffiti stylus stroke, the release only clears the selection and restarts
            // the auto-hide timer.
            if (!CFControls.graffitiStylusWasDown)
            {
                bool donepluginCMD = false;

                string partialstring = this.currCarousel.CMLAction;

                // Same hold rule as the other controls: a positive HoldTime that holdTicks has
                // reached makes a HoldClick.
                if (this.holdTicks >= this.currCarousel.HoldTime && this.currCarousel.HoldTime > 0)
                {
                    state = CF_ButtonState.HoldClick;
                }
                // The hold action replaces the normal one only when it is not empty.
                if (state == CF_ButtonState.HoldClick && this.currCarousel.CMLHoldAction != "")
                {
                    partialstring = this.currCarousel.CMLHoldAction;
                }

                // Only plain clicks play the sound, tagged for the rear screen when needed.
                if (state == CF_ButtonState.Click)
                {
                    CF_systemCommand(CF_Actions.CLICKSOUND, rearScreen ? "REARSCREEN" : "");
                }

                //check for Plugin CML Command
                if (partialstring != null && partialstring != "")
                {
                    // Errors from any of the three handlers are logged and end the dispatch.
                    try
                    {
                        string[] cml_params = CFTools.ParseCMLParams(ref partialstring);

                        // Carousels use the same handler order and routing as the other controls.
                        // There is no fireClick fallback, so an unhandled action does nothing.
                        donepluginCMD = CF_pluginCMLCommand(partialstring, cml_params, state, rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                        //check for skin or global
                        if (!donepluginCMD)
                            donepluginCMD = s_mainForm.CF_Main_cmlCommand(partialstring, cml_params, state, rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));

                        // Asked only when the carousel belongs to a different plugin.
                        if (!donepluginCMD && this.currCarousel.pluginOwner != null && !ReferenceEquals(this.currCarousel.pluginOwner, this))
                            donepluginCMD = this.currCarousel.pluginOwner.CF_pluginCMLCommand(partialstring, cml_params, state, rearScreen ? currentDisplayNumber : (cml_params.Length > 0 && cml_params[0].ToLower() == "rearscreen" ? (int)CF_Actions.ROUTE_REAR : (int)CF_Actions.ROUTE_MAIN));
                    }
                    catch (Exception ex)
                    {
                        CFTools.writeError(ex.Message, ex.StackTrace);
                    }
                }
            }
        }


        /// <summary>
        /// Handles the keyboard side of pressing buttons. Return or Space on the highlighted button
        /// sets up the same selected-button and press-timer state that a mouse-down would. The
        /// later release then runs through the button branch of CF_mouseup.
        /// </summary>
        private void CF_keydown(Object sender, KeyEventArgs e)
        {
            try
            {
                // Alt+F4 is marked handled before the rear-screen and disabled checks, so it is
                // caught on every screen.
                if (e.Alt && e.KeyCode == Keys.F4)
                    e.Handled = true;
				
                // Rear-screen forms and forms with keys disabled take no other key action, and
                // their auto-hide timer is left running.
                if (rearScreen || keysDisabled)
                    return;

                // Any key that gets this far stops the auto-hide timer.
                CF_stopAutoHideTimer(false);

				int i;
                // Only Return and Space are handled; every other key just stops the auto-hide
                // timer.
                switch (e.KeyCode)
                {
                    case Keys.Return:
					case Keys.Space:
                        // enterSpaceKeyDown blocks a second press while the first is still set.
                        // The key only acts while the keyboard highlight is on, and buttonLocation
                        // must be a valid 1-based position in buttonIndexes.
                        if (!enterSpaceKeyDown && keyboardHighlight && buttonLocation > 0 && buttonLocation <= buttonIndexes.Length)
                        {
                            // The enabled test is made on the target button once it is found.
                            {
										
                                int targetIndex = -1;

                                // The highlight timer is stopped before the button is pressed.
                                keyboardHighlightTimer.Enabled = false;

                                // This converts the 1-based tab position back into an index into
                                // buttonArray. If no entry matches, targetIndex stays -1 and nothing
                                // happens.
                                for (i = 0; i < buttonIndexes.Length; i++)
                                {
                                    // Example: buttonLocation 3 matches i = 2, so targetIndex
                                    // becomes buttonIndexes[2].index.
                                    if (buttonLocation == i + 1)
                                    {
                                        targetIndex = buttonIndexes[i].index;
                                        break;
                                    }
                                }

                                // Mirrors the mouse-up rule: a dynamic button must be enabled,
                                // while other buttons are pressed whatever their enabled state.
                                if (targetIndex >= 0 && (!buttonArray[targetIndex].dynamicButton || buttonArray[targetIndex].buttonEnabled))
                                {
                                    // These are the same fields CF_mousedown sets for a button
                                    // hit, so CF_mouseup will handle the release as a button
                                    // press.
                                    enterSpaceKeyDown = true;
                                    buttonSelected = true;
                                    currButton = buttonArray[targetIndex];
                                    // The click sound plays at key-down, not at release as with
                                    // the mouse.
                                    CF_systemCommand(CF_Actions.CLICKSOUND, rearScreen ? "REARSCREEN" : "");

                                    //start the looper
                                    pressActive = true;
                                    // pressTimer now runs until a mouse-up or the next mouse-down
                                    // stops it.
                                    pressTimer.Enabled = true;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception E)
            {
                // Key errors are logged and swallowed like mouse errors.
                CFTools.writeError(E.Message, E.StackTrace);
            }
        }

        #endregion
		
	}
}
