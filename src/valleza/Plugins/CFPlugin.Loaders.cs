/*
 * Builds skin-driven controls for a plugin form: each loader takes one parsed SkinReader.Control
 * entry and appends a new control of one kind to that kind's array field on the class. The loaders
 * share a pattern. Each returns on null input, most run LoadControlPreLoad, and each grows its
 * array by one. Each may then replace the bounds from the attribute named by boundsAttribute, and
 * finally copies settings across, scaling skin coordinates by ScaleX and ScaleY. Text controls
 * also resolve a named skin state from SkinReader.skinStates for font, colours, alignment and text
 * case. Any exception inside a loader is written through CFTools.writeError and swallowed, so one
 * bad entry does not stop the caller from loading the rest.
 */
using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        // These are internal and should not be used
        #region InternalOnly

        #region "SKIN CONTROLS"
        void LoadAdvancedListIndexer(SkinReader.Control sc)
        {
            // Builds a CFAdvancedListIndexer: font, colours, alignment and case come from the skin
            // state named by sc.colormain, while list link, action and text come straight from the
            // entry; the control is kept in advancedlistindexerArray and is not added to the
            // form's Controls here.
            try
            {
                // A null entry is ignored without logging and leaves the array unchanged.
                if (sc == null)
                    return;

                // PRELOAD
                LoadControlPreLoad(sc);

                // Create Control
                int cindex = advancedlistindexerArray.Length;
                // Grows the array by one while keeping existing entries at their indexes, so the
                // new control lands at cindex, the old length; with three indexers already loaded
                // the array becomes four slots and the new one goes in slot 3.
                CFControls.CFAdvancedListIndexer[] savecontrols = new CFControls.CFAdvancedListIndexer[cindex + 1];
                advancedlistindexerArray.CopyTo(savecontrols, 0);

                // The second allocation and copy give the same one-larger array; every later line
                // reaches the new control through advancedlistindexerArray[cindex].
                advancedlistindexerArray = new CFControls.CFAdvancedListIndexer[cindex + 1];
                savecontrols.CopyTo(advancedlistindexerArray, 0);
                advancedlistindexerArray[cindex] = new CFControls.CFAdvancedListIndexer();

                // Bounds ---
                string strbounds;
                // An override attribute is looked up only when boundsAttribute names something other
                // than the default "bounds". An empty string returned by the lookup keeps the
                // bounds already parsed from the skin.
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    // The override is read for this control name under GetControlBaseName(); when
                    // found it is parsed and written back into sc.controlboundary, so the scaling
                    // at the end of the method uses it.
                    strbounds = SkinReader.GetControlAttribute(GetControlBaseName(), sc.controlname, boundsAttribute, pluginSkinReader);
                    if (strbounds != "")
                        sc.controlboundary = SkinReader.ParseBounds(strbounds);
                }

                // State
                CF.CF_SKIN_STATE state = new CF.CF_SKIN_STATE();
                // Without a matching key, the default-constructed CF_SKIN_STATE supplies the font,
                // colour, alignment and case values read below.
                if (SkinReader.skinStates.ContainsKey(sc.colormain))
                    state = new CF.CF_SKIN_STATE(SkinReader.skinStates[sc.colormain]);
                // Runs after the state is chosen and before any of its fields are read, so its
                // handling of sc.colorsecond is in place for everything below.
                HandleSharedState(state, sc.colorsecond);

                // Font
                string[] strFontSpliter = state.strFontStyle.ToUpper().Split(new char[] { '|' });
                // The style string is a '|'-separated list such as "Bold|Italic"; each part maps
                // to one FontStyle flag, and any unrecognised part, including the single empty
                // part an empty string splits into, counts as Regular.
                System.Drawing.FontStyle[] fntstyle = new System.Drawing.FontStyle[strFontSpliter.Length];

                for (int si = 0; si < strFontSpliter.Length; si++)
                {
                    // ToUpper here repeats the one applied before splitting, so matching is
                    // case-insensitive either way.
                    switch (strFontSpliter[si].ToUpper())
                    {
                        case "BOLD":
                            fntstyle[si] = System.Drawing.FontStyle.Bold;
                            break;
                        case "ITALIC":
                            fntstyle[si] = System.Drawing.FontStyle.Italic;
                            break;
                        case "REGULAR":
                            fntstyle[si] = System.Drawing.FontStyle.Regular;
                            break;
                        case "STRIKEOUT":
                            fntstyle[si] = System.Drawing.FontStyle.Strikeout;
                            break;
                        case "UNDERLINE":
                            fntstyle[si] = System.Drawing.FontStyle.Underline;
                            break;
                        default:
                            fntstyle[si] = System.Drawing.FontStyle.Regular;
                            break;
                    }
                }
                // Folds the flags with bitwise OR; Regular is zero, so "Regular|Bold" gives Bold
                // and "Bold|Underline" gives both flags. The i == 0 branch only seeds the result
                // with the first flag.
                System.Drawing.FontStyle NewStyle = System.Drawing.FontStyle.Regular;
                for (int i = 0; i < fntstyle.Length; i++)
                {
                    if (i == 0)
                        NewStyle = fntstyle[i];
                    else
                        NewStyle = NewStyle | fntstyle[i];
                }

                // Aligment
                switch (state.strAlignment.ToUpper())
                {
                    case "LEFT":
                        advancedlistindexerArray[cindex].Alignment = CFControls.CFLabelAlign.LEFT;
                        break;
                    case "CENTER":
                        advancedlistindexerArray[cindex].Alignment = CFControls.CFLabelAlign.CENTER;
                        break;
                    case "RIGHT":
                        advancedlistindexerArray[cindex].Alignment = CFControls.CFLabelAlign.RIGHT;
                        break;
                    // Any other alignment text, including an empty one, falls back to LEFT, the
                    // same as an explicit "left".
                    default:
                        advancedlistindexerArray[cindex].Alignment = CFControls.CFLabelAlign.LEFT;
                        break;
                }

                // Default is set first because the switch below has no default branch; any value
                // other than lower, upper or title keeps it.
                advancedlistindexerArray[cindex].textcase = TextCases.Default;
                switch (state.strTextCase.ToLower())
                {
                    case "lower":
                        advancedlistindexerArray[cindex].textcase = TextCases.LowerCase;
                        break;
                    case "upper":
                        advancedlistindexerArray[cindex].textcase = TextCases.UpperCase;
                        break;
                    case "title":
                        advancedlistindexerArray[cindex].textcase = TextCases.TitleCase;
                        break;
                }

                // A fresh indexer starts with currentposition -1 rather than 0.
                advancedlistindexerArray[cindex].currentposition = -1;

                // SETTINGS --
                advancedlistindexerArray[cindex].linespacing = sc.linespacing;
                // Copied from the entry unchanged; nothing here checks that an advanced list with
                // this ID exists.
                advancedlistindexerArray[cindex].AdvancedListID = sc.AdvancedListID;
                advancedlistindexerArray[cindex].autosize = sc.autosize;
                advancedlistindexerArray[cindex].enabled = sc.enabled;
                advancedlistindexerArray[cindex].CMLAction = sc.action;
                advancedlistindexerArray[cindex].CMLText = sc.cmltext;
                advancedlistindexerArray[cindex].wordWrap = state.bitWordWrap;

                // Names are stored upper-cased, so code that finds controls by name must use upper
                // case, as the CF_setPictureImage calls in the picture box loader do.
                advancedlistindexerArray[cindex].Name = sc.controlname.ToUpper();
                advancedlistindexerArray[cindex].pluginSkinReader = pluginSkinReader;
                // ColorTranslator.FromHtml takes forms such as "#RRGGBB" or known colour names;
                // the strings come straight from the state.
                advancedlistindexerArray[cindex].ForeColor = ColorTranslator.FromHtml(state.colorPrimary);
                advancedlistindexerArray[cindex].SecondColor = ColorTranslator.FromHtml(state.colorSecondary);
                // An empty disabled colour gives Color.Empty instead of a parsed colour.
                if (state.disabledColor != "")
                    advancedlistindexerArray[cindex].DisabledColor = ColorTranslator.FromHtml(state.disabledColor);
                else
                    advancedlistindexerArray[cindex].DisabledColor = System.Drawing.Color.Empty;
                // Font size is scaled by ScaleX alone, so intFontSize 20 with ScaleX 1.25 asks
                // CF_getFont for size 25, with the combined NewStyle.
                advancedlistindexerArray[cindex].Font = CF_getFont(state.strFontName, (float)(state.intFontSize * ScaleX), NewStyle);
                // Each offset is scaled on its own axis, xoffset by ScaleX and yoffset by ScaleY,
                // and truncated toward zero by the int cast: 5 with ScaleX 1.5 gives 7.
                advancedlistindexerArray[cindex].xoffset = (int)((float)state.intOffsetX * ScaleX);
                advancedlistindexerArray[cindex].yoffset = (int)((float)state.intOffsetY * ScaleY);

                // The case conversion is applied once to the skin content at load time; the chosen
                // textcase is also kept on the control.
                if (advancedlistindexerArray[cindex].textcase == TextCases.LowerCase)
                    advancedlistindexerArray[cindex].Text = CFTools.ConvertTextCase(sc.content, TextCases.LowerCase);
                else if (advancedlistindexerArray[cindex].textcase == TextCases.UpperCase)
                    advancedlistindexerArray[cindex].Text = CFTools.ConvertTextCase(sc.content, TextCases.UpperCase);
                else if (advancedlistindexerArray[cindex].textcase == TextCases.TitleCase)
                    advancedlistindexerArray[cindex].Text = CFTools.ConvertTextCase(sc.content, TextCases.TitleCase);
                else
                    advancedlistindexerArray[cindex].Text = sc.content;

                // Orientation is trimmed and compared case-insensitively; null or any unrecognised
                // value gives VERTICAL, the same as "vertical".
                if (sc.Orientation != null && sc.Orientation.Trim().ToLower() == "horizontal")
                    advancedlistindexerArray[cindex].orientation = CFControls.CFOrientation.HORIZONTAL;
                else if (sc.Orientation != null && sc.Orientation.Trim().ToLower() == "vertical")
                    advancedlistindexerArray[cindex].orientation = CFControls.CFOrientation.VERTICAL;
                else
                    advancedlistindexerArray[cindex].orientation = CFControls.CFOrientation.VERTICAL;

                // Bounds are set last, each skin coordinate scaled on its axis and truncated: X
                // 100 with ScaleX 1.5 becomes 150, and a width of 75 becomes 112.
                advancedlistindexerArray[cindex].Bounds = new System.Drawing.Rectangle((int)((double)sc.controlboundary.X * ScaleX),
                (int)((double)sc.controlboundary.Y * ScaleY), (int)((double)sc.controlboundary.Width * ScaleX),
                (int)((double)sc.controlboundary.Height * ScaleY));

            }
            catch (System.Exception ex)
            {
                // Errors are logged with message and stack trace and not rethrown; by this point
                // the array may already hold the new, partly set up control.
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a CFGestureArea, which takes its rectangle through its constructor in unscaled
        /// skin units shifted onto this plugin's display, along with the form itself; unlike most
        /// loaders here, no preload step runs.
        /// </summary>
        private void LoadControlGestureArea(SkinReader.Control sc)
        {
            try
            {
                if (sc == null)
                    return;

                // Create Control
                int cindex = gestureareaArray.Length;
                // Same grow-by-one copy as the other loaders; slot cindex stays empty until the
                // constructor call below fills it.
                CFControls.CFGestureArea[] savecontrols = new CFControls.CFGestureArea[cindex + 1];
                gestureareaArray.CopyTo(savecontrols, 0);

                gestureareaArray = new CFControls.CFGestureArea[cindex + 1];
                savecontrols.CopyTo(gestureareaArray, 0);

                // Bounds ---
                string strbounds;
                // Same override rule as the other loaders: only a non-empty value of a non-default
                // attribute replaces the bounds.
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    strbounds = SkinReader.GetControlAttribute(GetControlBaseName(), sc.controlname, boundsAttribute, pluginSkinReader);
                    if (strbounds != "")
                        sc.controlboundary = SkinReader.ParseBounds(strbounds);
                }

                // Rectangle is a struct, so offsetting this local copy leaves sc.controlboundary
                // unchanged.
                System.Drawing.Rectangle _boundary = sc.controlboundary;
                // Shifts the rectangle by the top-left corner of the display in use, indexed
                // 1-based through displayNumber - 1. For a second display at (1920, 0), skin
                // bounds at (10, 20) become (1930, 20). No ScaleX or ScaleY is applied.
                _boundary.Offset(CFTools.AllScreens[CF_displayHooks.displayNumber - 1].Bounds.Location);

                // The area receives the form and the screen rectangle in its constructor instead
                // of having Bounds set afterwards.
                gestureareaArray[cindex] = new CFControls.CFGestureArea(this, _boundary);
                gestureareaArray[cindex].Name = sc.controlname.ToUpper();
                gestureareaArray[cindex].CMLAction = sc.action;
                // The skin's VISIBLEONLY flag.
                gestureareaArray[cindex].VisibleOnly = sc.gestureareavisibleonly.controlname;
            }
            catch (System.Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a CFPositionIndicator from images, counts and rectangles in the skin entry
        /// rather than from a skin state, so no font, colour or text is set; no preload step runs.
        /// </summary>
        void LoadPositionIndicatorControl(SkinReader.Control sc)
        {
            try
            {
                if (sc == null)
                    return;

                // Create Control
                int cindex = positionindicatorArray.Length;
                // Same grow-by-one copy; the new indicator is always at index cindex, the old
                // array length.
                CFControls.CFPositionIndicator[] savecontrols = new CFControls.CFPositionIndicator[cindex + 1];
                positionindicatorArray.CopyTo(savecontrols, 0);

                positionindicatorArray = new CFControls.CFPositionIndicator[cindex + 1];
                savecontrols.CopyTo(positionindicatorArray, 0);
                positionindicatorArray[cindex] = new CFControls.CFPositionIndicator();

                // Bounds ---
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    // The override bounds, when present, replace sc.controlboundary before the
                    // scaling further down reads it.
                    string strbounds = SkinReader.GetControlAttribute(GetControlBaseName(), sc.controlname, boundsAttribute, pluginSkinReader);
                    if (strbounds != "")
                        sc.controlboundary = SkinReader.ParseBounds(strbounds);
                }

                positionindicatorArray[cindex].CMLAction = sc.action;
                // The off image comes from the indicator icon's sourcepath and the down image from
                // its downpath, both resolved through CF_getIconImage.
                positionindicatorArray[cindex].offimage = CF_getIconImage(sc.indicatoricon.sourcepath);
                positionindicatorArray[cindex].downimage = CF_getIconImage(sc.indicatoricon.downpath);


                // Orientation follows the same rule as the indexer: null or unrecognised text
                // gives VERTICAL.
                if (sc.Orientation != null && sc.Orientation.Trim().ToLower() == "horizontal")
                    positionindicatorArray[cindex].orientation = CFControls.CFOrientation.HORIZONTAL;
                else if (sc.Orientation != null && sc.Orientation.Trim().ToLower() == "vertical")
                    positionindicatorArray[cindex].orientation = CFControls.CFOrientation.VERTICAL;
                else
                    positionindicatorArray[cindex].orientation = CFControls.CFOrientation.VERTICAL;

                // Alignment text is trimmed and compared case-insensitively; null, empty or any
                // other value gives CENTER, whereas the text controls in this class fall back to
                // LEFT.
                if (sc.Alignment != null && sc.Alignment.Trim().ToLower() == "left")
                    positionindicatorArray[cindex].alignment = CFControls.CFPositionIndicatorAlign.LEFT;
                else if (sc.Alignment != null && sc.Alignment.Trim().ToLower() == "right")
                    positionindicatorArray[cindex].alignment = CFControls.CFPositionIndicatorAlign.RIGHT;
                else if (sc.Alignment != null && sc.Alignment.Trim().ToLower() == "top")
                    positionindicatorArray[cindex].alignment = CFControls.CFPositionIndicatorAlign.TOP;
                else if (sc.Alignment != null && sc.Alignment.Trim().ToLower() == "bottom")
                    positionindicatorArray[cindex].alignment = CFControls.CFPositionIndicatorAlign.BOTTOM;
                else
                    positionindicatorArray[cindex].alignment = CFControls.CFPositionIndicatorAlign.CENTER;

                // Control bounds are scaled per axis and truncated toward zero by the int casts.
                positionindicatorArray[cindex].Bounds = new System.Drawing.Rectangle((int)((double)sc.controlboundary.X * ScaleX),
                    (int)((double)sc.controlboundary.Y * ScaleY),
                    (int)(sc.controlboundary.Width * ScaleX),
                    (int)(sc.controlboundary.Height * ScaleY));

                // The indicator image rectangle comes from sc.imagenfo and is scaled the same way
                // as the control bounds: X and width by ScaleX, Y and height by ScaleY.
                positionindicatorArray[cindex].indicatorImageBounds = new System.Drawing.Rectangle(
                    (int)(sc.imagenfo.X * ScaleX),
                    (int)(sc.imagenfo.Y * ScaleY),
                    (int)((double)sc.imagenfo.Width * ScaleX),
                    (int)((double)sc.imagenfo.Height * ScaleY));

                // The offset comes from sc.imagebounds scaled by ScaleX only, so 8 with ScaleX 1.5
                // gives 12; any exception in this step sets it to 0 instead of ending the whole
                // load.
                try
                {
                    positionindicatorArray[cindex].offset = (int)((float)sc.imagebounds * ScaleX);
                }
                catch
                {
                    positionindicatorArray[cindex].offset = 0;
                }

                // Position and count are copied unscaled and unchecked, so a position outside the
                // count passes through as given.
                positionindicatorArray[cindex].currentposition = sc.currentposition;
                positionindicatorArray[cindex].positioncount = sc.positioncount;
                positionindicatorArray[cindex].Name = sc.controlname.ToUpper();

            }
            catch (System.Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a CFLabel in this order: bounds first, then font, colours, alignment and case
        /// from the skin state, then actions, hold settings, icon placement, optional scrolling and
        /// finally the text.
        /// </summary>
        void LoadLabelControl(SkinReader.Control sc)
        {
            try
            {
                if (sc == null)
                    return;

                // PRELOAD
                LoadControlPreLoad(sc);

                // Create Control
                int cindex = labelArray.Length;
                CFControls.CFLabel[] savecontrols = new CFControls.CFLabel[cindex + 1];
                labelArray.CopyTo(savecontrols, 0);

                labelArray = new CFControls.CFLabel[cindex + 1];
                savecontrols.CopyTo(labelArray, 0);

                // Same grow-by-one pattern; the new label always sits at index cindex.
                labelArray[cindex] = new CFControls.CFLabel();

                // Bounds ---
                string strbounds;
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    strbounds = SkinReader.GetControlAttribute(GetControlBaseName(), sc.controlname, boundsAttribute, pluginSkinReader);
                    if (strbounds != "")
                        sc.controlboundary = SkinReader.ParseBounds(strbounds);
                }

                // Unlike the indexer, the label gets its scaled bounds before the state and font
                // are resolved; scaling and truncation are the same.
                labelArray[cindex].Bounds = new System.Drawing.Rectangle(
                    (int)(sc.controlboundary.X * ScaleX), (int)(sc.controlboundary.Y * ScaleY),
                    (int)(sc.controlboundary.Width * ScaleX), (int)(sc.controlboundary.Height * ScaleY));

                // State
                CF.CF_SKIN_STATE state = new CF.CF_SKIN_STATE();
                // A colormain with no matching state leaves the default CF_SKIN_STATE in use.
                if (SkinReader.skinStates.ContainsKey(sc.colormain))
                    state = new CF.CF_SKIN_STATE(SkinReader.skinStates[sc.colormain]);
                HandleSharedState(state, sc.colorsecond);

                // Font
                string[] strFontSpliter = state.strFontStyle.ToUpper().Split(new char[] { '|' });
                // Same style parsing as in LoadAdvancedListIndexer: "Italic|Underline" yields both
                // flags, and unknown words count as Regular.
                System.Drawing.FontStyle[] fntstyle = new System.Drawing.FontStyle[strFontSpliter.Length];

                for (int si = 0; si < strFontSpliter.Length; si++)
                {
                    switch (strFontSpliter[si].ToUpper())
                    {
                        case "BOLD":
                            fntstyle[si] = System.Drawing.FontStyle.Bold;
                            break;
                        case "ITALIC":
                            fntstyle[si] = System.Drawing.FontStyle.Italic;
                            break;
                        case "REGULAR":
                            fntstyle[si] = System.Drawing.FontStyle.Regular;
                            break;
                        case "STRIKEOUT":
                            fntstyle[si] = System.Drawing.FontStyle.Strikeout;
                            break;
                        case "UNDERLINE":
                            fntstyle[si] = System.Drawing.FontStyle.Underline;
                            break;
                        default:
                            fntstyle[si] = System.Drawing.FontStyle.Regular;
                            break;
                    }
                }
                System.Drawing.FontStyle NewStyle = System.Drawing.FontStyle.Regular;
                for (int i = 0; i < fntstyle.Length; i++)
                {
                    if (i == 0)
                        NewStyle = fntstyle[i];
                    else
                        NewStyle = NewStyle | fntstyle[i];
                }

                // Unrecognised or empty alignment falls back to LEFT.
                switch (state.strAlignment.ToUpper())
                {
                    case "LEFT":
                        labelArray[cindex].Alignment = CFControls.CFLabelAlign.LEFT;
                        break;
                    case "CENTER":
                        labelArray[cindex].Alignment = CFControls.CFLabelAlign.CENTER;
                        break;
                    case "RIGHT":
                        labelArray[cindex].Alignment = CFControls.CFLabelAlign.RIGHT;
                        break;
                    default:
                        {
                            labelArray[cindex].Alignment = CFControls.CFLabelAlign.LEFT;
                            break;
                        }
                }

                // Default is kept unless the state names lower, upper or title.
                labelArray[cindex].textcase = TextCases.Default;
                switch (state.strTextCase.ToLower())
                {
                    case "lower":
                        labelArray[cindex].textcase = TextCases.LowerCase;
                        break;
                    case "upper":
                        labelArray[cindex].textcase = TextCases.UpperCase;
                        break;
                    case "title":
                        labelArray[cindex].textcase = TextCases.TitleCase;
                        break;
                }

                labelArray[cindex].trimming = sc.trimming;
                labelArray[cindex].CMLAction = sc.action;
                labelArray[cindex].CMLText = sc.cmltext;
                // Hold action, hold time and hold parameter are copied unchanged from the entry.
                labelArray[cindex].CMLHoldAction = sc.holdaction;
                labelArray[cindex].HoldTime = sc.holdtime;
                labelArray[cindex].HoldParam = sc.holdparam;
                labelArray[cindex].Name = sc.controlname.ToUpper();
                // Draw starts true, and isScrolling starts false even when a scroller is created
                // further down.
                labelArray[cindex].Draw = true;
                // The entry's enabled flag goes into labelEnabled on this control type.
                labelArray[cindex].labelEnabled = sc.enabled;
                labelArray[cindex].wordWrap = state.bitWordWrap;
                labelArray[cindex].isScrolling = false;
                labelArray[cindex].ForeColor = ColorTranslator.FromHtml(state.colorPrimary);
                labelArray[cindex].SecondColor = ColorTranslator.FromHtml(state.colorSecondary);
                labelArray[cindex].Font = CF_getFont(state.strFontName, (float)(state.intFontSize * ScaleX), NewStyle);
                labelArray[cindex].pluginSkinReader = pluginSkinReader;
                // iconId takes the controlname field of the entry's icon.
                labelArray[cindex].iconId = sc.icon.controlname;
                labelArray[cindex].autosize = sc.autosize;
                labelArray[cindex].autosizemin = sc.autosizeminsize;

                // Icon alignment is read from the text in sc.icon.sourcepath: "RIGHT" or "CENTER"
                // in any letter case select those, and anything else leaves LEFT.
                CFControls.CFIconAlign iconAlignment = CFControls.CFIconAlign.LEFT;
                if (sc.icon.sourcepath.ToUpper() == "RIGHT")
                    iconAlignment = CFControls.CFIconAlign.RIGHT;
                else if (sc.icon.sourcepath.ToUpper() == "CENTER")
                    iconAlignment = CFControls.CFIconAlign.CENTER;

                labelArray[cindex].iconAlignment = iconAlignment;

                try
                {
                    // The icon x offset is sc.icon.width scaled by ScaleX, so 10 with ScaleX 1.2
                    // gives 12; if this throws, the offset becomes 0.
                    labelArray[cindex].iconxoffset = (int)((float)sc.icon.width * ScaleX);
                }
                catch { labelArray[cindex].iconxoffset = 0; }


                try
                {
                    // The icon y offset is sc.icon.height scaled by ScaleY, with the same fallback
                    // to 0 on an exception.
                    labelArray[cindex].iconyoffset = (int)((float)sc.icon.height * ScaleY);
                }
                catch { labelArray[cindex].iconyoffset = 0; }

                // A scroller is created only when the entry asks for autoscroll or repeat. It
                // receives the form, the label, the repeat flag and the repeat delay; without
                // either flag the scroller is not set here.
                if (sc.autoscroll || sc.repeat)
                {
                    labelArray[cindex].scroller = new CFControls.CFLabelScroller(this, labelArray[cindex], sc.repeat, sc.repeatdelay);
                }

                // Text is assigned last, after any scroller exists, converted once according to
                // the stored text case.
                if (labelArray[cindex].textcase == TextCases.LowerCase)
                    labelArray[cindex].Text = CFTools.ConvertTextCase(sc.content, TextCases.LowerCase);
                else if (labelArray[cindex].textcase == TextCases.UpperCase)
                    labelArray[cindex].Text = CFTools.ConvertTextCase(sc.content, TextCases.UpperCase);
                else if (labelArray[cindex].textcase == TextCases.TitleCase)
                    labelArray[cindex].Text = CFTools.ConvertTextCase(sc.content, TextCases.TitleCase);
                else
                    labelArray[cindex].Text = sc.content;

            }
            catch (System.Exception ex)
            {
                // Logged and swallowed; the label may already be in labelArray with only part of
                // its settings applied.
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a CFPictureBox, sets its bounds, actions and transparency key, then loads its
        /// image from a file under the skin folder or, failing that branch, from an icon.
        /// </summary>
        void LoadPictureBoxControl(SkinReader.Control sc)
        {
            try
            {
                if (sc == null)
                    return;

                // PRELOAD
                LoadControlPreLoad(sc);

                // Create Control
                int cindex = pictureboxArray.Length;
                CFControls.CFPictureBox[] savecontrols = new CFControls.CFPictureBox[cindex + 1];
                pictureboxArray.CopyTo(savecontrols, 0);

                pictureboxArray = new CFControls.CFPictureBox[cindex + 1];
                savecontrols.CopyTo(pictureboxArray, 0);
                pictureboxArray[cindex] = new CFControls.CFPictureBox();

                // Bounds ---
                string strbounds;
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    strbounds = SkinReader.GetControlAttribute(GetControlBaseName(), sc.controlname, boundsAttribute, pluginSkinReader);
                    if (strbounds != "")
                        sc.controlboundary = SkinReader.ParseBounds(strbounds);
                }

                // Bounds are scaled per axis and truncated toward zero.
                pictureboxArray[cindex].Bounds = new System.Drawing.Rectangle((int)(sc.controlboundary.X * ScaleX),
                    (int)(sc.controlboundary.Y * ScaleY),
                    (int)(sc.controlboundary.Width * ScaleX),
                    (int)(sc.controlboundary.Height * ScaleY));

                pictureboxArray[cindex].Draw = true;
                pictureboxArray[cindex].Name = sc.controlname.ToUpper();
                pictureboxArray[cindex].pbEnabled = sc.enabled;
                pictureboxArray[cindex].pluginSkinReader = pluginSkinReader;
                pictureboxArray[cindex].CMLAction = sc.action;
                pictureboxArray[cindex].CMLHoldAction = sc.holdaction;
                pictureboxArray[cindex].HoldTime = sc.holdtime;
                pictureboxArray[cindex].HoldParam = sc.holdparam;
                // IsBackground takes the entry's usegesturescreen flag.
                pictureboxArray[cindex].IsBackground = sc.usegesturescreen;

                // The colour key is always read from this control's "colorkey" attribute, whatever
                // boundsAttribute holds.
                string strColorKey = SkinReader.GetControlAttribute(
                    GetControlBaseName(), sc.controlname, "colorkey", pluginSkinReader
                    );
                // A missing or empty colorkey gives Color.Empty instead of a parsed colour.
                if (!string.IsNullOrEmpty(strColorKey))
                {
                    System.Drawing.Color transparentKey = ColorTranslator.FromHtml(strColorKey);
                    pictureboxArray[cindex].ColorKey = transparentKey;
                }
                else
                {
                    pictureboxArray[cindex].ColorKey = System.Drawing.Color.Empty;
                }

                // A non-empty imagesource takes precedence; the icon is consulted only when
                // imagesource's controlname is empty.
                if (sc.imagesource.controlname != "")
                {
                    Image sourceImage = null;
                    // The base folder is the plugin skin reader's skinPath, or
                    // CF_params.pluginSkinPath when there is no reader.
                    string fpath = pluginSkinReader == null ? CF_params.pluginSkinPath : pluginSkinReader.skinPath;
                    // Forward slashes in the skin's relative path become the platform separator,
                    // so "images/bg.png" becomes images\bg.png on Windows, appended to the base
                    // folder.
                    fpath = fpath + Path.DirectorySeparatorChar + sc.imagesource.controlname.Replace("/", Path.DirectorySeparatorChar.ToString());
                    // When that file is missing, the path is rebuilt under StartupPath, the Skins
                    // folder and the skin named by CF_params.pluginSkin, and this second path is
                    // used whether it exists or not.
                    if (!File.Exists(fpath)) fpath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin + Path.DirectorySeparatorChar + sc.imagesource.controlname.Replace("/", Path.DirectorySeparatorChar.ToString());

                    // The cache is keyed by the full resolved path, so picture boxes that name the
                    // same file share one Image loaded once.
                    if (SkinReader.imageCache.ContainsKey(fpath))
                    {
                        sourceImage = (Image)SkinReader.imageCache[fpath];
                    }
                    else if (File.Exists(fpath))
                    {
                        // Only an existing file is loaded and cached; otherwise sourceImage stays
                        // null and no image is set.
                        sourceImage = CFTools.ImageFromFile(fpath);
                        SkinReader.imageCache.Add(fpath, sourceImage);
                    }

                    if (sourceImage != null)
                    {
                        // The image is applied through CF_setPictureImage using the same
                        // upper-cased name given to the control above, not written to the control
                        // directly.
                        CF_setPictureImage(
                            sc.controlname.ToUpper(),
                            sourceImage
                            );
                    }

                }
                else if (sc.icon.controlname != "")
                {
                    // When CF_getIconImage returns null, the picture box is left without an image.
                    Image iconPicture = CF_getIconImage(sc.icon.controlname);
                    if (iconPicture != null)
                    {
                        CF_setPictureImage(
                            sc.controlname.ToUpper(),
                            iconPicture
                            );
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Logged and swallowed; the picture box may already be in pictureboxArray with
                // only part of its settings applied.
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Creates a CFPictureBox2 with only bounds and name taken from the skin entry; among these
        /// loaders it alone adds its control to the form's Controls collection.
        /// </summary>
        void LoadPictureBox2Control(SkinReader.Control sc)
        {
            try
            {
                if (sc == null)
                    return;

                // PRELOAD
                LoadControlPreLoad(sc);

                // Create Control
                int cindex = picturebox2Array.Length;
                CFControls.CFPictureBox2[] savecontrols = new CFControls.CFPictureBox2[cindex + 1];
                picturebox2Array.CopyTo(savecontrols, 0);

                picturebox2Array = new CFControls.CFPictureBox2[cindex + 1];
                savecontrols.CopyTo(picturebox2Array, 0);
                picturebox2Array[cindex] = new CFControls.CFPictureBox2();

                // Bounds ---
                if (boundsAttribute != "" && boundsAttribute != "bounds")
                {
                    string strbounds = SkinReader.GetControlAttribute(GetControlBaseName(), sc.controlname, boundsAttribute, pluginSkinReader);
                    if (strbounds != "")
                        sc.controlboundary = SkinReader.ParseBounds(strbounds);
                }

                picturebox2Array[cindex].Bounds = new System.Drawing.Rectangle((int)(sc.controlboundary.X * ScaleX),
                    (int)(sc.controlboundary.Y * ScaleY),
                    (int)(sc.controlboundary.Width * ScaleX),
                    (int)(sc.controlboundary.Height * ScaleY));

                picturebox2Array[cindex].Name = sc.controlname.ToUpper();
                // Adding it to Controls makes it a child Windows Forms control of the form; the
                // other loaders here only store their controls in arrays.
                Controls.Add(picturebox2Array[cindex]);

            }
            catch (System.Exception ex)
            {
                // Logged and swallowed like the other loaders, so loading continues with the next
                // entry.
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        #endregion

        #endregion
    }
}
