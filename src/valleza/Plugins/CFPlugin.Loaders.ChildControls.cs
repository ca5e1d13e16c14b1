/*
 * Builds the plugin form's child controls from skin control definitions and manages what happens
 * when the form is shown or hidden. The list, panel, visualisation and carousel builders follow
 * the same pattern. Each grows its control array by one and may replace the definition's bounds
 * with an alternate bounds attribute named by boundsAttribute. It then scales those bounds by the
 * plugin width and height ratios and adds the new control to this.Controls. The list and carousel
 * builders first run skin font states through SetFontSkinPluginControls, which applies inline
 * "KEY:value;" overrides. The carousel reuses the panel that createPluginPanel makes for the same
 * id and hosts the WPF carousel inside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using System.IO;
using static valleza.Plugins.CFControls;







namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        /// <summary>
        /// Handles both showing and hiding. On show it refreshes CML text and records this form as
        /// the last front or rear plugin. It re-enables windows according to the modal state,
        /// brings the form forward and focuses its list. It also restarts auto-hide and rebuilds
        /// main controls when mainControlsChanged is set. On hide it stops auto-hide and restores
        /// main controls. In both cases the text update timer ends up matching Visible.
        /// </summary>
        public void CFPlugin_VisibleChanged(object sender, System.EventArgs e)
        {
            // When Functions.IsAllowed(204) is false the handler returns before logging, so
            // neither timer nor the main controls are touched.
            if (Functions.IsAllowed(204) == false) { return; }
            CFTools.writeLog("CFPLUGIN", "CFPlugin_VisibleChanged", "sectionID = " + currentSection + ", visible = " + this.Visible);
            if (this.Visible == true)
            {
                CF_updateCMLText();
                this.Visible = true; //show the form:
                // Which of the two fields holds this form depends on rearScreen.
                if (!rearScreen) { lastFrontPlugin = this; } else { lastRearPlugin = this; }

                // Win32 (user32) is missing off Windows (Mono on Linux): the rest of the handler still runs.
                try {
                // The Win32 window re-enabling below runs only when a main form exists. Without
                // one the handler goes straight on to BringToFront and the timers.
                if (s_mainForm != null)
                {
                    // The value passed depends on rearScreen: currentDisplayNumber when it is set, and -1
                    // when it is not.
                    if (s_mainForm.CF_Main_getVisibleModal(rearScreen ? currentDisplayNumber : -1))
                    {
                        // A front-screen plugin that has a rear form re-enables the rear form's
                        // window. The other open forms are handled only inside this branch.
                        if (!rearScreen && this.GetRearForm() != null)
                        {
                            Win32.EnableWindow(this.GetRearForm().Handle, true);

                            // Other visible forms are re-enabled only when no modal is showing for
                            // currentDisplayNumber. Forms owned by the main form are left as they are.
                            if (s_mainForm.CF_Main_getVisibleModal(currentDisplayNumber) == false)
                            {
                                FormCollection forms = Application.OpenForms;
                                for (int i = 0; i < forms.Count; i++)
                                {
                                    // Every visible open form is re-enabled except those owned by
                                    // the main form, and the check is repeated per form on each
                                    // pass.
                                    if (forms[i].Visible  && forms[i].Owner != this.GetMainForm())
                                    {
                                          Win32.EnableWindow(forms[i].Handle, true);
                                    }
                                }
                            }
                        }
                        else if (rearScreen || CF_displayHooks.displayNumber > 1)//if it's on a second screen then the main form has the opposite issue so active plugins get disabled
                        {
                            if (s_mainForm != null)
                            {
                                // A rear-screen plugin, or one on a display numbered above 1,
                                // re-enables the main form's window instead. It skips forms owned
                                // by the rear form in the loop below.
                                Win32.EnableWindow(this.GetMainForm().Handle, true);
                                if (s_mainForm.CF_Main_getVisibleModal(-1) == false)
                                {
                                    FormCollection forms = Application.OpenForms;
                                    for (int i = 0; i < forms.Count; i++)
                                    {
                                        if (forms[i].Visible  && forms[i].Owner != this.GetRearForm())
                                        {
                                            Win32.EnableWindow(forms[i].Handle, true);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The argument is the reverse of the one in the check above: currentDisplayNumber when
                    // rearScreen is false.
                    if (s_mainForm.CF_Main_getVisibleModal(rearScreen == false ? currentDisplayNumber : -1))
                    {
                        // The plugin's own window is enabled when a modal is reported for the
                        // display chosen above.
                        Win32.EnableWindow(this.Handle, true);
                    }
                }
                } catch (DllNotFoundException) { } catch (EntryPointNotFoundException) { }
                // The form is raised only after the window enabling is done, and list focus is set
                // after that.
                this.BringToFront();
                CF_setListFocus();
                // Turning the timer off and on again restarts its countdown. As a result the
                // auto-hide interval is measured from this showing rather than from an earlier
                // start. An interval of 0 or a null timer skips it.
                if (autoHideInterval != 0 && autoHideTimer != null)
                {
                    autoHideTimer.Enabled = false;
                    autoHideTimer.Enabled = true;
                }

                if (mainControlsChanged)
                {
                    // The parameterless overload runs first, and then the overload for
                    // currentSection with the now-playing show and hide names.
                    CF3_mainControlsCreate(); //refresh the plugin controls since PnP may have been enabled
                    CF3_mainControlsCreate(currentSection, "SHOWNOWPLAYINGCONTROLS", "HIDENOWPLAYINGCONTROLS");
                }
            }
            else
            {
                // While hidden the auto-hide timer is stopped, so it cannot fire for a form that
                // is not on screen.
                if (autoHideInterval != 0 && autoHideTimer != null)
                {
                    autoHideTimer.Enabled = false;
                }

                if (mainControlsChanged)
                {

                    // Only the hide path restores main controls, and only when they were changed
                    // on show.
                    CF3_mainControlsRestore(); //restore main controls when the plugin is closed
                }
            }
            // The text update timer runs only while the form is visible.
            updateTextTimer.Enabled = this.Visible;


            CFTools.writeLog("CFPLUGIN", "CFPlugin_VisibleChanged", "Exiting", CFTools.DebugLevel.THREE);
        }



        /// <summary>
        /// Builds one CFListView from a list definition. It returns without change when
        /// IsAllowed(184) is false or controlDef is null. Any exception, including a bad colour
        /// string or a missing file path, is written by CFTools.writeError, and in that case the
        /// list is not added to Controls.
        /// </summary>
        private void createPluginList(CFIXml controlDef)
        {
            if (!Functions.IsAllowed(184)) { return; }
            try
            {
                if( controlDef == null) { return; } //return if no list found

                ResetXMLPluginControls(controlDef);

                // The array grows by one: the old entries are copied into a temporary array of
                // length cnt + 1, then into a fresh array of that length. For example, with 3
                // existing lists the new array has length 4 and the new list goes at index 3. Any
                // reference held to the old array object does not see the new entry.
                int cnt = listviewArray.Length;
                CFControls.CFListView[] newLV = new CFControls.CFListView[cnt + 1];
                listviewArray.CopyTo(newLV, 0);
                listviewArray = new CFControls.CFListView[cnt + 1];
                newLV.CopyTo(listviewArray, 0);
                listviewArray[cnt] = new CFControls.CFListView();

                // When boundsAttribute names something other than "" or "bounds", that attribute
                // is read for this control's id from the skin panel. A non-empty result overwrites
                // controlDef.info.Bounds itself, so the change stays on the definition. An empty
                // result keeps the definition's bounds.
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    String tempbounds = SkinReader.GetControlAttribute(getSkinPanelName(), controlDef.info.Id, boundsAttribute, pluginSkinReader);
                    if (tempbounds != "" )
                    {
                       controlDef.info.Bounds = SkinReader.ParseBounds(tempbounds); 
                    }
                }
                // Each coordinate is multiplied by its ratio and truncated by the int cast. With a
                // width ratio of 1.5, X 100 becomes 150 and width 101 becomes 151 (from 151.5).
                listviewArray[cnt].Bounds = new Rectangle((int)(controlDef.info.Bounds.X * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Y * getPluginHeightRatio()), (int)(controlDef.info.Bounds.Width * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Height * getPluginHeightRatio()));
                CF.CF_SKIN_STATE lv = new CF.CF_SKIN_STATE();
                // The font state starts as a default CF_SKIN_STATE and is replaced only when
                // FontClass is a key in SkinReader.skinStates. The inline FontStyle overrides are
                // then applied on top.
                if (SkinReader.skinStates.ContainsKey(controlDef.info.FontClass)) lv = new CF.CF_SKIN_STATE(SkinReader.skinStates[controlDef.info.FontClass]);
                SetFontSkinPluginControls(lv, controlDef.info.FontStyle);

                CF.CF_SKIN_STATE art = new CF.CF_SKIN_STATE();
                // The art font class is looked up only when it is non-empty. The art overrides are
                // applied in either case.
                if (controlDef.info.ListView.ArtFontClass != "")
                    if (SkinReader.skinStates.ContainsKey(controlDef.info.ListView.ArtFontClass)) art = new CF.CF_SKIN_STATE(SkinReader.skinStates[controlDef.info.ListView.ArtFontClass]);
                SetFontSkinPluginControls(art, controlDef.info.ListView.ArtFontStyle);

                // The style string is split on '|' and each part is mapped to a FontStyle flag.
                // Unknown or empty parts map to Regular.
                String[] styles = lv.strFontStyle.ToUpper().Split('|');
                FontStyle[] fontSettings = new FontStyle[styles.Length];
                for (int i = 0; i < styles.Length; i++)
                {
                    switch (styles[i].ToUpper()) 
                    {
                        case "BOLD":
                            fontSettings[i] = FontStyle.Bold;
                            break;
                        case "ITALIC":
                            fontSettings[i] = FontStyle.Italic;
                            break;
                        case "REGULAR":
                            fontSettings[i] = FontStyle.Regular;
                            break;
                        case "STRIKEOUT":
                            fontSettings[i] = FontStyle.Strikeout;
                            break;
                        case "UNDERLINE":
                            fontSettings[i] = FontStyle.Underline;
                            break;
                        default:
                            fontSettings[i] = FontStyle.Regular;
                            break; 
                    }
                }
                FontStyle style = FontStyle.Regular;
                // The first flag is taken as is and the rest are ORed in. Because Regular is 0 in
                // System.Drawing, "bold|italic" gives Bold|Italic and "regular|bold" gives Bold.
                for (int i = 0; i < fontSettings.Length; i++)
                {
                    if (i == 0)
                    {
                        style = fontSettings[i];
                    }
                    else
                    {
                        style = style | fontSettings[i];
                    }
                }

                // The art font style is parsed the same way as the main font style, from the art
                // state's style string.
                String[] artStyles = art.strFontStyle.ToUpper().Split('|');
                FontStyle[] artFontSettings = new FontStyle[artStyles.Length];
                for (int i = 0; i < artStyles.Length; i++)
                {
                    switch (artStyles[i].ToUpper())
                    {
                        case "BOLD":
                            artFontSettings[i] = FontStyle.Bold;
                            break;
                        case "ITALIC":
                            artFontSettings[i] = FontStyle.Italic;
                            break;
                        case "REGULAR":
                            artFontSettings[i] = FontStyle.Regular;
                            break;
                        case "STRIKEOUT":
                            artFontSettings[i] = FontStyle.Strikeout;
                            break;
                        case "UNDERLINE":
                            artFontSettings[i] = FontStyle.Underline;
                            break;
                        default:
                            artFontSettings[i] = FontStyle.Regular;
                            break;
                    }
                }
                FontStyle artstyle = FontStyle.Regular;
                for (int i = 0; i < artFontSettings.Length; i++)
                {
                    if (i == 0)
                    {
                        artstyle = artFontSettings[i];
                    }
                    else
                    {
                        artstyle = artstyle | artFontSettings[i];
                    }
                }

                //set default then look for it
                listviewArray[cnt].textcase = TextCases.Default;
                // The text case is compared in lower case. Only "lower", "upper" and "title"
                // change it, and any other value keeps Default.
                switch (lv.strTextCase.ToLower())
                {
                    case "lower":
                        listviewArray[cnt].textcase = TextCases.LowerCase;
                        break;
                    case "upper":
                        listviewArray[cnt].textcase = TextCases.UpperCase;
                        break;
                    case "title":
                        listviewArray[cnt].textcase = TextCases.TitleCase;
                        break;
                }



                listviewArray[cnt].BackColor = Color.Transparent;
                // ColorTranslator.FromHtml parses the colour strings. The selection font colour
                // and the highlight come from the ListView definition, while the fore colour comes
                // from the font state after the inline overrides. A string it cannot parse throws
                // into the catch below.
                listviewArray[cnt].SelectBarFontColor = ColorTranslator.FromHtml(controlDef.info.ListView.SelectedFontColor);
                listviewArray[cnt].ForeColor = ColorTranslator.FromHtml(lv.colorPrimary);
                listviewArray[cnt].SelectBarColor = ColorTranslator.FromHtml(controlDef.info.ListView.HighlightColor);
                // Font sizes scale by the width ratio, not the height ratio. For example, size 20
                // at a width ratio of 1.25 becomes 25.
                listviewArray[cnt].Font = CF_getFont(lv.strFontName, lv.intFontSize * getPluginWidthRatio(), style);
                // Row height is rounded with Math.Round, which uses banker's rounding: 151.5
                // becomes 152, whereas the bounds above would truncate it to 151. The art spacer
                // below is truncated instead.
                listviewArray[cnt].RowSize = (int)Math.Round(controlDef.info.ListView.RowHeight * getPluginHeightRatio());
                listviewArray[cnt].ArtSpacerSize = (int)(controlDef.info.ListView.ArtSpacer * getPluginHeightRatio());
                listviewArray[cnt].ArtFont = CF_getFont(art.strFontName, art.intFontSize * getPluginWidthRatio(), artstyle);
                listviewArray[cnt].SelectBarTransparency = 100;
                // The list starts with no selection; -1 is the value used for no selected index.
                listviewArray[cnt].SelectedIndex = -1;
                listviewArray[cnt].Transparency = 0;
                listviewArray[cnt].WidthRatio = getPluginWidthRatio();
                listviewArray[cnt].HeightRatio = getPluginHeightRatio();
                listviewArray[cnt].ArtSize = new Size((int)Math.Round(controlDef.info.ListView.ArtWidth * getPluginWidthRatio()), (int)Math.Round(controlDef.info.ListView.ArtHeight * getPluginHeightRatio()));
                listviewArray[cnt].Skin = CF_params.pluginSkin;
                listviewArray[cnt].Name = controlDef.info.Id.ToUpper();
                // iconImages stays null unless at least one image resolves, so ListImages receives
                // null rather than an empty list.
                ArrayList iconImages = null;
                if (controlDef.info.ListView.Images != null && controlDef.info.ListView.Images.Length > 0)
                {
                    for (int i = 0; i < controlDef.info.ListView.Images.Length; i++)
                    {
                        Image img = null;
                        // Icon entries are tried through CF_getIconImage first. A null result
                        // falls through to the file search below.
                        if (controlDef.info.ListView.Images[i].IsIcon)
                        {
                            
                            img = CF_getIconImage(controlDef.info.ListView.Images[i].Path);
                        }
                        if (img == null)
                        {
                            // The file search tries four places in order. It starts with the
                            // plugin skin path plus the skin-mapped image path, then the plugin
                            // skin path plus the raw path. Only when pluginSkinReader is not null
                            // does it go on to StartupPath/Skins/pluginSkin, first with the path
                            // mapped without a reader and then with the raw path. Forward slashes
                            // are converted to the platform separator each time.
                            string iconPath = Path.Combine(CF_params.pluginSkinPath, SkinReader.GetSkinImagePath(getSkinPanelName(), controlDef.info.ListView.Images[i].Path, pluginSkinReader).Replace('/', Path.DirectorySeparatorChar));
                            if (!File.Exists(iconPath))
                            {
                                iconPath = Path.Combine(CF_params.pluginSkinPath, controlDef.info.ListView.Images[i].Path.Replace('/', Path.DirectorySeparatorChar));
                                if (!File.Exists(iconPath) && pluginSkinReader != null)
                                {
                                    iconPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", CF_params.pluginSkin, SkinReader.GetSkinImagePath(getSkinPanelName(), controlDef.info.ListView.Images[i].Path, null).Replace('/', Path.DirectorySeparatorChar));
                                    if (!File.Exists(iconPath))
                                    {
                                        iconPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", CF_params.pluginSkin, controlDef.info.ListView.Images[i].Path.Replace('/', Path.DirectorySeparatorChar));
                                        if (!File.Exists(iconPath))
                                        {
                                            iconPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", CF_params.pluginSkin, controlDef.info.ListView.Images[i].Path.Replace('/', Path.DirectorySeparatorChar));
                                        }
                                    }
                                }
                            }
                            // SkinReader.imageCache is keyed by the full file path. The first load
                            // stores the image, and later lists using the same path get that same
                            // cached Image object.
                            if (File.Exists(iconPath))
                            {
                                if (SkinReader.imageCache.ContainsKey(iconPath)) 
                                { 
                                    img = (Image)SkinReader.imageCache[iconPath]; 
                                }
                                else if (File.Exists(iconPath))
                                { 
                                    img = CFTools.ImageFromFile(iconPath); 
                                    SkinReader.imageCache.Add(iconPath,img);
                                }
                            }
                        }
                       
                        // Images that resolve to nothing are skipped, so ListImages indexes can
                        // differ from the definition's Images indexes. With three images where the
                        // second is missing, the third ends up at index 1.
                        if (img != null)
                        {
                            if (iconImages == null)
                            {
                                iconImages = new ArrayList();
                            }
                           iconImages.Add(img); 
                        }
                        
                    }
                }

                listviewArray[cnt].ListImages = iconImages;

                // The control is added to the form last, only after every property above has been
                // set.
                this.Controls.Add(listviewArray[cnt]);
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message,e.StackTrace);
            }
        }

        /// <summary>
        /// Builds one CFPanel from a definition using the same growth, bounds override and scaling
        /// as the list builder. It applies no font or colour settings. It returns without change
        /// when IsAllowed(192) is false or controlDef is null.
        /// </summary>
        private void createPluginPanel(CFIXml controlDef)
        {
            if (Functions.IsAllowed(192) == false) { return; }
            try
            {
                if (controlDef == null) { return; } //return if no list found

               ResetXMLPluginControls(controlDef);

               int cnt = panelArray.Length;
               CFControls.CFPanel[] newPanelArray = new CFControls.CFPanel[cnt + 1];
               panelArray.CopyTo(newPanelArray, 0);
               panelArray = new CFControls.CFPanel[cnt + 1];
               newPanelArray.CopyTo(panelArray, 0);
               panelArray[cnt] = new CFControls.CFPanel();
               if (boundsAttribute != "" && boundsAttribute != "bounds")
               {
                   String tempbounds = SkinReader.GetControlAttribute(getSkinPanelName(), controlDef.info.Id, boundsAttribute, pluginSkinReader);
                   if (tempbounds != "")
                   {
                       controlDef.info.Bounds = SkinReader.ParseBounds(tempbounds); 
                   }
               }
               panelArray[cnt].Bounds = new Rectangle((int)(controlDef.info.Bounds.X * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Y * getPluginHeightRatio()), (int)(controlDef.info.Bounds.Width * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Height * getPluginHeightRatio()));
               // Panel names are upper-cased, like the other controls here.
               panelArray[cnt].Name = controlDef.info.Id.ToUpper();

               this.Controls.Add(panelArray[cnt]);
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }
        /// <summary>
        /// Builds one CFVis from a definition, gated by IsAllowed(196). It uses the same growth,
        /// bounds override and scaling as the other builders.
        /// </summary>
        private void createPluginVis(CFIXml controlDef)
        {
            if (Functions.IsAllowed(196) == false) { return; }
            try
            {
                if (controlDef == null) { return; } //return if no list found

                ResetXMLPluginControls(controlDef);

                int cnt = visArray.Length;
                CFControls.CFVis[] newVisArray = new CFControls.CFVis[cnt + 1];
                visArray.CopyTo(newVisArray, 0);
                visArray = new CFControls.CFVis[cnt + 1];
                newVisArray.CopyTo(visArray, 0);
                visArray[cnt] = new CFControls.CFVis();
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    String tempbounds = SkinReader.GetControlAttribute(getSkinPanelName(), controlDef.info.Id, boundsAttribute, pluginSkinReader);
                    if (tempbounds != "")
                    {
                        controlDef.info.Bounds = SkinReader.ParseBounds(tempbounds); 
                    }
                }

                visArray[cnt].Bounds = new Rectangle((int)(controlDef.info.Bounds.X * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Y * getPluginHeightRatio()), (int)(controlDef.info.Bounds.Width * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Height * getPluginHeightRatio()));
                // The inner picVis fills the control from its origin, using the already scaled
                // width and height.
                visArray[cnt].picVis.Bounds = new Rectangle(0, 0, visArray[cnt].Bounds.Width, visArray[cnt].Bounds.Height);
                visArray[cnt].Name = controlDef.info.Id.ToUpper();
                this.Controls.Add(visArray[cnt]);
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

        }

        /// <summary>
        /// Builds a WPF carousel, gated by IsAllowed(188). It first calls createPluginPanel for the
        /// same definition, which resets the definition and applies the bounds override. That panel
        /// becomes the carousel's container.
        /// </summary>
        private void createPluginCarousel(CFIXml controlDef)
        {
            if (!Functions.IsAllowed(188)) { return; }
            try
            {
                if (controlDef == null) { return; } //return if no list found

                int cnt = carouselArray.Length;
                CFCarousel[] newCarouselArray = new CFCarousel[cnt + 1];
                carouselArray.CopyTo(newCarouselArray, 0);
                carouselArray = new CFCarousel[cnt + 1];
                newCarouselArray.CopyTo(carouselArray, 0);
                carouselArray[cnt] = new CFCarousel();
                // createPluginPanel must run before CF_getPanelID so that a panel with this id
                // exists to be found.
                createPluginPanel(controlDef);

                carouselArray[cnt].Panel = panelArray[CF_getPanelID(controlDef.info.Id)];
                carouselArray[cnt].Panel.BackColor = System.Drawing.Color.Transparent;

                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    String tempbounds = SkinReader.GetControlAttribute(getSkinPanelName(), controlDef.info.Id, boundsAttribute, pluginSkinReader);
                    if (tempbounds != "")
                    {
                        controlDef.info.Bounds = SkinReader.ParseBounds(tempbounds);
                    }
                }

               

               // The carousel's bounds are scaled from the same definition bounds as its panel, so
               // both get the same rectangle.
               carouselArray[cnt].Bounds = new Rectangle((int)(controlDef.info.Bounds.X * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Y * getPluginHeightRatio()), (int)(controlDef.info.Bounds.Width * getPluginWidthRatio()), (int)(controlDef.info.Bounds.Height * getPluginHeightRatio()));
                CF.CF_SKIN_STATE carousel = new CF.CF_SKIN_STATE();
                if (SkinReader.skinStates.ContainsKey(controlDef.info.FontClass)) carousel = new CF.CF_SKIN_STATE(SkinReader.skinStates[controlDef.info.FontClass]);
                SetFontSkinPluginControls(carousel, controlDef.info.FontStyle);
                String[] styles = carousel.strFontStyle.ToUpper().Split('|');
                FontStyle[] fontSettings = new FontStyle[styles.Length];
                for (int i = 0; i < styles.Length; i++)
                {
                    switch (styles[i].ToUpper())
                    {
                        case "BOLD":
                            fontSettings[i] = FontStyle.Bold;
                            break;
                        case "ITALIC":
                            fontSettings[i] = FontStyle.Italic;
                            break;
                        case "REGULAR":
                            fontSettings[i] = FontStyle.Regular;
                            break;
                        case "STRIKEOUT":
                            fontSettings[i] = FontStyle.Strikeout;
                            break;
                        case "UNDERLINE":
                            fontSettings[i] = FontStyle.Underline;
                            break;
                        default:
                            fontSettings[i] = FontStyle.Regular;
                            break;
                    }
                }
                FontStyle style = FontStyle.Regular;
                for (int i = 0; i < fontSettings.Length; i++)
                {
                    if (i == 0)
                    {
                        style = fontSettings[i];
                    }
                    else
                    {
                        style = style | fontSettings[i];
                    }
                }



                carouselArray[cnt].Name = controlDef.info.Id.ToUpper();

                // The action, hold action, hold time and hold parameter are copied from the
                // definition. pluginOwner and pluginSkinReader give the carousel access back to
                // this plugin and its skin reader.
                carouselArray[cnt].CMLAction = controlDef.info.Action;
                carouselArray[cnt].CMLHoldAction = controlDef.info.HoldAction;
                carouselArray[cnt].HoldTime = controlDef.info.HoldTime;
                carouselArray[cnt].HoldParam = controlDef.info.HoldParam;
                carouselArray[cnt].pluginOwner = this;
                carouselArray[cnt].pluginSkinReader = pluginSkinReader;
                carouselArray[cnt].carouselEnabled = controlDef.info.Enabled;

                // System.Windows.Size holds doubles, so unlike the Forms sizes these are not
                // truncated. For example, an art width of 101 at a ratio of 1.5 stays 151.5.
                carouselArray[cnt].ImageItemSize = new System.Windows.Size(controlDef.info.ListView.ArtWidth * getPluginWidthRatio(), controlDef.info.ListView.ArtHeight * getPluginHeightRatio());

                // ItemPath is set only when the definition has non-empty path data. Otherwise the
                // carousel keeps whatever ItemPath it already had.
                if (controlDef.info.CarouselPath.Data != null && controlDef.info.CarouselPath.Data != "")
                {
                    // The data is wrapped in a Path element carrying the WPF presentation and XAML
                    // namespaces. (char)34 is the double quote around each attribute value.
                    // XamlReader.Parse then turns the markup into a System.Windows.Shapes.Path.
                    string pathxaml = "<Path xmlns=" + (char)34 + "http://schemas.microsoft.com/winfx/2006/xaml/presentation" + (char)34 + " xmlns:x=" + (char)34 + "http://schemas.microsoft.com/winfx/2006/xaml" + (char)34 + " Data=" + (char)34 + controlDef.info.CarouselPath.Data + (char)34 + "/>";
                    CFTools.writeLog("CFPLUGIN", "SetCarouselSkin3", pathxaml);
                    carouselArray[cnt].ItemPath = (System.Windows.Shapes.Path)System.Windows.Markup.XamlReader.Parse(pathxaml);
                }


                if (controlDef.info.ListView.Images != null && controlDef.info.ListView.Images.Length > 0)
                {
                    for (int i = 0; i < controlDef.info.ListView.Images.Length; i++)
                    {
                        string icon = null;
                        // Only entries marked IsIcon can become buttons. Non-icon entries, and
                        // icons whose path resolves to null or "", are skipped.
                        if (controlDef.info.ListView.Images[i].IsIcon)
                        {

                            icon = CF_GetIconPath(controlDef.info.ListView.Images[i].Path, pluginSkinReader);
                        }
                        if (icon != null && icon != "")
                        {
                            CFTools.writeLog("CFPLUGIN", "SetCarouselSkin4: Adding image button: ", controlDef.info.Action);
                            // Each button is given its image entry's own Action, not the
                            // carousel's Action.
                            carouselArray[cnt].AddButton(icon, controlDef.info.ListView.Images[i].Action);
                        }
                    }
                }
                // An ElementHost places the WPF carousel inside the Windows Forms panel. Docked to
                // Fill, it follows the panel's size, and a transparent back colour lets the panel
                // background show.
                System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost();
                host.Child = this.carouselArray[cnt];
                host.Dock = System.Windows.Forms.DockStyle.Fill;
                host.BackColor = System.Drawing.Color.Transparent;
                this.carouselArray[cnt].Panel.Controls.Add(host);
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }



        /// <summary>
        /// Applies inline style overrides of the form "KEY:value;KEY:value" to cfSkinCtrl. Keys are
        /// upper-cased, and the value is the text between the first and second colon. For example,
        /// "color:#FFFFFF;size:18px;style:bold" sets colorPrimary to "#FFFFFF", intFontSize to 18
        /// and appends "bold" to the style. An entry with no colon, or a null txtAttr, throws into
        /// the outer catch, and the remaining entries are then not applied.
        /// </summary>
        private void SetFontSkinPluginControls(CF.CF_SKIN_STATE cfSkinCtrl, string txtAttr)
        {
            if (!Functions.IsAllowed(200)) { return; }
            try
            {
                String[] strPropList;
                strPropList = txtAttr.Split(';');
                for (int i = 0; i < strPropList.Length; i++)
                {
                    // Empty entries, such as the one after a trailing ';', are skipped.
                    if (strPropList[i].ToString() == "") { continue; }
                    switch (strPropList[i].ToString().Split(':')[0].ToUpper())
                    {
                        case "COLOR":
                            cfSkinCtrl.colorPrimary = strPropList[i].ToString().Split(':')[1];
                            break;
                        case "COLOR2":
                            cfSkinCtrl.colorSecondary = strPropList[i].ToString().Split(':')[1];
                            break;
                        case "COLORDISABLED":
                            cfSkinCtrl.disabledColor = strPropList[i].ToString().Split(':')[1];
                            break;
                        case "ALIGN":
                            cfSkinCtrl.strAlignment = strPropList[i].ToString().Split(':')[1];
                            break;
                        case "TEXTCASE":
                        case "CASE":
                            cfSkinCtrl.strTextCase = strPropList[i].ToString().Split(':')[1];
                            break;
                        case "SIZE":
                            try
                            {
                                // Spaces and "px" are removed before parsing, so "18 px" gives 18.
                                // A value that still fails to parse leaves the size unchanged.
                                cfSkinCtrl.intFontSize = Int32.Parse(strPropList[i].ToString().Split(':')[1].Replace(" ", "").Replace("px", ""));
                            }
                            catch { }
                            break;
                        case "STYLE":
                            // Styles accumulate with '|' separators. Existing text containing
                            // "none" is cleared first, and a result containing "none" is cleared
                            // afterwards. So "bold" followed by "italic" gives "bold|italic",
                            // while any "none" entry leaves "". The match on "none" is
                            // case-sensitive.
                            if (cfSkinCtrl.strFontStyle.IndexOf("none") != -1) { cfSkinCtrl.strFontStyle = ""; }
                            if (cfSkinCtrl.strFontStyle != "") { cfSkinCtrl.strFontStyle += "|"; }
                            cfSkinCtrl.strFontStyle += strPropList[i].ToString().Split(':')[1];
                            if (cfSkinCtrl.strFontStyle.IndexOf("none") != -1) { cfSkinCtrl.strFontStyle = ""; }
                            break;
                        case "WRAP":
                            try
                            {
                                // Boolean.Parse accepts "true" or "false" in any case after
                                // trimming. Any other value leaves the wrap flag unchanged.
                                cfSkinCtrl.bitWordWrap = Boolean.Parse(strPropList[i].ToString().Split(':')[1].Trim());
                            }
                            catch { }
                            break;
                        case "XOFFSET":
                            try
                            {
                                // Offsets are cleaned and parsed the same way as SIZE. A bad value
                                // keeps the previous offset.
                                cfSkinCtrl.intOffsetX = Int32.Parse(strPropList[i].ToString().Split(':')[1].Replace(" ", "").Replace("px", ""));
                            }
                            catch { }
                            break;
                        case "YOFFSET":
                            try
                            {
                                cfSkinCtrl.intOffsetY = Int32.Parse(strPropList[i].ToString().Split(':')[1].Replace(" ", "").Replace("px", ""));
                            }
                            catch { }
                            break;
                        // Unrecognised keys are ignored without an error.
                        default:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }
    }
}
