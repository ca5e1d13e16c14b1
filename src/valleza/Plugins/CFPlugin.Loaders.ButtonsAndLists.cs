/*
 * Builds live controls for a CFPlugin form from skin control definitions (CFIXml): buttons,
 * sliders and data-bound scrolling lists. Each loader calls LoadControlPreLoad first, can replace
 * the definition's bounds with the skin attribute named by boundsAttribute, scales coordinates by
 * getScaleSizeX and getScaleSizeY, and then copies settings onto the control. Buttons and sliders
 * share buttonArray, which grows by one slot per call. Lists live in advancedlistArray and are
 * either created or reconfigured in place, depending on loadControl.advlistviews. A list whose
 * action has the letterpicker form subscribes On_SelectedIndexChanged on another list, which must
 * already be loaded so that CF_getAdvancedListID can find it. Every loader logs exceptions through
 * CFTools.writeError instead of rethrowing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using CFControlsExtender.Listview;
using System.Timers;
namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        /// <summary>
        /// Appends one button built from the skin definition in controlDef. A null controlDef adds nothing. Any
        /// exception is logged and never rethrown, so one bad definition does not stop the rest of
        /// the form from loading.
        /// </summary>
        private void onCreateButtonControl(CFIXml controlDef)
        {
            {
                // The whole body is guarded. If a step after the array has grown throws, the new
                // button stays in buttonArray, configured only up to the point of failure.
                try
                {
                    if (controlDef == null)
                    {
                        return;
                    }
                    // Runs before the array grows, so an exception here is logged and no slot is
                    // added.
                    LoadControlPreLoad(controlDef);
                    // The new button's index is the old length. For example, with 3 buttons
                    // newIndex is 3 and the grown array has length 4.
                    int newIndex = this.buttonArray.Length;
                    // Grows by copying into a temporary array, allocating a fresh buttonArray one
                    // longer and copying back. Existing buttons keep their indexes. A null
                    // buttonArray throws here and the exception is caught below.
                    CFControls.CFButton[] grownButtons = new CFControls.CFButton[newIndex + 1];
                    this.buttonArray.CopyTo(grownButtons, 0);
                    this.buttonArray = new CFControls.CFButton[newIndex + 1];
                    grownButtons.CopyTo(this.buttonArray, 0);
                    // The last slot starts empty after growth, so the button must be constructed
                    // before any property is set on it.
                    this.buttonArray[newIndex] = new CFControls.CFButton();
                    // When boundsAttribute names an attribute other than "bounds", the skin value of
                    // that attribute replaces the definition's bounds. If the lookup returns an
                    // empty string, the bounds from the definition stay in use.
                    if (this.boundsAttribute != "" && this.boundsAttribute != "bounds")
                    {
                        // The attribute is looked up in the current section under the control's
                        // id, using the plugin's own skin reader.
                        string controlAttribute = SkinReader.GetControlAttribute(this.getSection(), controlDef.info.Id, this.boundsAttribute, this.pluginSkinReader);
                        if (controlAttribute != "")
                        {
                            controlDef.info.Bounds = SkinReader.ParseBounds(controlAttribute);
                        }
                    }
                    // Skin coordinates are scaled to the screen: X and Width use the getScaleSizeX()
                    // factor, Y and Height use getScaleSizeY(). For example, X 100 with a factor of
                    // 1.5 gives 150. The int cast truncates, so 101 * 1.5 = 151.5 becomes 151.
                    this.buttonArray[newIndex].Bounds = new Rectangle((int)(controlDef.info.Bounds.X * this.getScaleSizeX()), (int)(controlDef.info.Bounds.Y * this.getScaleSizeY()), (int)(controlDef.info.Bounds.Width * this.getScaleSizeX()), (int)(controlDef.info.Bounds.Height * this.getScaleSizeY()));
                    // If the skin has no font class of that id, the button keeps the
                    // default-constructed style.
                    CF.CF_SKIN_STATE fontState = new CF.CF_SKIN_STATE();
                    // The font class id is the key into the shared SkinReader.skinStates table.
                    if (SkinReader.skinStates.ContainsKey(controlDef.info.FontClass))
                    {
                        fontState = new CF.CF_SKIN_STATE(SkinReader.skinStates[controlDef.info.FontClass]);
                    }
                    // HandleSharedState merges the control's inline font style into fontState before
                    // any of its fields are read below.
                    HandleSharedState(fontState, controlDef.info.FontStyle);
                    // The style string is upper-cased and split on '|'. For example, "Bold|Italic"
                    // becomes the tokens "BOLD" and "ITALIC".
                    string[] styleTokens = fontState.strFontStyle.ToUpper().Split(new char[]
                    {
                        '|'
                    });
                    // One FontStyle is kept per token, in the same order as the tokens.
                    FontStyle[] tokenStyles = new FontStyle[styleTokens.Length];
                    for (int i = 0; i < styleTokens.Length; i++)
                    {
                        // Unrecognised tokens map to Regular, including the single empty token
                        // that an empty style string produces. Regular is the zero flag, so it
                        // adds nothing when OR-ed with others.
                        switch (styleTokens[i].ToUpper())
                        {
                            case "BOLD":
                                tokenStyles[i] = FontStyle.Bold;
                                continue;
                            case "ITALIC":
                                tokenStyles[i] = FontStyle.Italic;
                                continue;
                            case "REGULAR":
                                tokenStyles[i] = FontStyle.Regular;
                                continue;
                            case "STRIKEOUT":
                                tokenStyles[i] = FontStyle.Strikeout;
                                continue;
                            case "UNDERLINE":
                                tokenStyles[i] = FontStyle.Underline;
                                continue;
                            default:
                                tokenStyles[i] = FontStyle.Regular;
                                continue;
                        }
                    }
                    // The first token's style is taken as is and later ones are OR-ed in. For
                    // example, "BOLD|UNDERLINE" yields Bold | Underline, and an empty string
                    // yields Regular.
                    FontStyle style = FontStyle.Regular;
                    for (int j = 0; j < tokenStyles.Length; j++)
                    {
                        if (j == 0)
                        {
                            style = tokenStyles[j];
                        }
                        else
                        {
                            style |= tokenStyles[j];
                        }
                    }
                    // Matching is case-insensitive, and any value other than CENTER or RIGHT falls
                    // back to LEFT.
                    switch (fontState.strAlignment.ToUpper())
                    {
                        case "LEFT":
                            this.buttonArray[newIndex].Alignment = CFControls.CFLabelAlign.LEFT;
                            break;
                        case "CENTER":
                            this.buttonArray[newIndex].Alignment = CFControls.CFLabelAlign.CENTER;
                            break;
                        case "RIGHT":
                            this.buttonArray[newIndex].Alignment = CFControls.CFLabelAlign.RIGHT;
                            break;
                        default:
                            this.buttonArray[newIndex].Alignment = CFControls.CFLabelAlign.LEFT;
                            break;
                    }
                    // Default is set first so that a text case not matched below leaves the button
                    // with Default.
                    this.buttonArray[newIndex].textcase = TextCases.Default;
                    switch (fontState.strTextCase.ToLower())
                    {
                        case "lower":
                            this.buttonArray[newIndex].textcase = TextCases.LowerCase;
                            break;
                        case "upper":
                            this.buttonArray[newIndex].textcase = TextCases.UpperCase;
                            break;
                        case "title":
                            this.buttonArray[newIndex].textcase = TextCases.TitleCase;
                            break;
                    }
                    // Action, hold and text settings are copied unchanged from the definition,
                    // without scaling.
                    this.buttonArray[newIndex].CMLAction = controlDef.info.Action;
                    this.buttonArray[newIndex].CMLHoldAction = controlDef.info.HoldAction;
                    this.buttonArray[newIndex].HoldTime = controlDef.info.HoldTime;
                    this.buttonArray[newIndex].HoldParam = controlDef.info.HoldParam;
                    this.buttonArray[newIndex].CMLText = controlDef.info.CmlText;
                    this.buttonArray[newIndex].alwaysDraw = controlDef.info.DownState;
                    this.buttonArray[newIndex].TabIndex = controlDef.info.TabIndex;
                    this.buttonArray[newIndex].buttonEnabled = controlDef.info.Enabled;
                    this.buttonArray[newIndex].secondaryImageFlag = false;
                    this.buttonArray[newIndex].sliderControl = false;
                    this.buttonArray[newIndex].Draw = true;
                    this.buttonArray[newIndex].wordWrap = fontState.bitWordWrap;
                    // Names are stored upper-cased. Later lookups by name, such as the
                    // CF_setSlider calls for sliders, therefore see the upper-case form.
                    this.buttonArray[newIndex].Name = controlDef.info.Id.ToUpper();
                    this.buttonArray[newIndex].pluginSkinReader = this.pluginSkinReader;
                    this.buttonArray[newIndex].togglegroup = controlDef.info.ToggleGroup;
                    // ColorTranslator.FromHtml accepts forms such as "#RRGGBB" or known colour
                    // names. An unparseable value throws, and the outer catch then logs it.
                    this.buttonArray[newIndex].ForeColor = ColorTranslator.FromHtml(fontState.colorPrimary);
                    this.buttonArray[newIndex].SecondColor = ColorTranslator.FromHtml(fontState.colorSecondary);
                    // The font size is scaled by the X factor alone. For example, size 12 with an
                    // X factor of 1.5 gives 18.
                    this.buttonArray[newIndex].Font = base.CF_getFont(fontState.strFontName, (float)((float)fontState.intFontSize * this.getScaleSizeX()), style);
                    // Text offsets are scaled the same way as coordinates, with X by the X factor
                    // and Y by the Y factor, and the int cast truncates.
                    this.buttonArray[newIndex].xoffset = (int)((float)fontState.intOffsetX * this.getScaleSizeX());
                    this.buttonArray[newIndex].yoffset = (int)((float)fontState.intOffsetY * this.getScaleSizeY());
                    this.buttonArray[newIndex].buttonText = controlDef.info.TextEnabled;
                    this.buttonArray[newIndex].forcemouseup = controlDef.info.ForceMouseUp;
                    // Text is assigned only when the definition asks for button text or placeholderBackground
                    // is set. Otherwise Text keeps whatever the new button starts with.
                    if (this.buttonArray[newIndex].buttonText || this.placeholderBackground)
                    {
                        // The stored text is converted once, here, to the chosen case. Default
                        // leaves the definition's text unchanged.
                        if (this.buttonArray[newIndex].textcase == TextCases.LowerCase)
                        {
                            this.buttonArray[newIndex].Text = CFTools.ConvertTextCase(controlDef.info.Text, TextCases.LowerCase);
                        }
                        else
                        {
                            if (this.buttonArray[newIndex].textcase == TextCases.UpperCase)
                            {
                                this.buttonArray[newIndex].Text = CFTools.ConvertTextCase(controlDef.info.Text, TextCases.UpperCase);
                            }
                            else
                            {
                                if (this.buttonArray[newIndex].textcase == TextCases.TitleCase)
                                {
                                    this.buttonArray[newIndex].Text = CFTools.ConvertTextCase(controlDef.info.Text, TextCases.TitleCase);
                                }
                                else
                                {
                                    this.buttonArray[newIndex].Text = controlDef.info.Text;
                                }
                            }
                        }
                    }
                    // Icon alignment is matched case-insensitively. RIGHT and CENTER are
                    // recognised, and anything else stays LEFT.
                    this.buttonArray[newIndex].iconId = controlDef.info.Icon.Image;
                    CFControls.CFIconAlign iconAlignment = CFControls.CFIconAlign.LEFT;
                    if (controlDef.info.Icon.Align.ToUpper() == "RIGHT")
                    {
                        iconAlignment = CFControls.CFIconAlign.RIGHT;
                    }
                    else
                    {
                        if (controlDef.info.Icon.Align.ToUpper() == "CENTER")
                        {
                            iconAlignment = CFControls.CFIconAlign.CENTER;
                        }
                    }
                    this.buttonArray[newIndex].iconAlignment = iconAlignment;
                    this.buttonArray[newIndex].iconSizeRatio = controlDef.info.Icon.SizeRatio;
                    // Each icon offset has its own try, so a failure while reading or scaling it
                    // sets that offset to 0 instead of aborting the rest of the button.
                    try
                    {
                        this.buttonArray[newIndex].iconxoffset = (int)((float)controlDef.info.Icon.XOffset * this.getScaleSizeX());
                    }
                    catch
                    {
                        this.buttonArray[newIndex].iconxoffset = 0;
                    }
                    try
                    {
                        this.buttonArray[newIndex].iconyoffset = (int)((float)controlDef.info.Icon.YOffset * this.getScaleSizeY());
                    }
                    catch
                    {
                        this.buttonArray[newIndex].iconyoffset = 0;
                    }
                    // Image settings are copied as given by the definition. They are not resolved
                    // through CF_getIconImage here, unlike the slider images.
                    this.buttonArray[newIndex].dynamicButton = controlDef.info.ButtonImages.Dynamic;
                    this.buttonArray[newIndex].offimage = controlDef.info.ButtonImages.OffImage;
                    this.buttonArray[newIndex].downimage = controlDef.info.ButtonImages.DownImage;
                    this.buttonArray[newIndex].disabledimage = controlDef.info.ButtonImages.DisabledImage;
                }
                catch (Exception ex)
                {
                    // Only the message and stack trace are logged. The control is neither removed
                    // nor retried.
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Appends a slider, stored as a CFButton with sliderControl set. The thumb size comes from
        /// the slideroff image. The thumb starts at the bottom of a vertical track or the right end
        /// of a horizontal one. A null controlDef adds nothing, and exceptions are logged.
        /// </summary>
        private void onCreateSliderControl(CFIXml controlDef)
        {
            {
                try
                {
                    if (controlDef == null)
                    {
                        return;
                    }
                    // The slider is appended to buttonArray in the same way as a button, so
                    // sliders and buttons share one index space.
                    LoadControlPreLoad(controlDef);
                    int newIndex = this.buttonArray.Length;
                    CFControls.CFButton[] grownButtons = new CFControls.CFButton[newIndex + 1];
                    this.buttonArray.CopyTo(grownButtons, 0);
                    this.buttonArray = new CFControls.CFButton[newIndex + 1];
                    grownButtons.CopyTo(this.buttonArray, 0);
                    this.buttonArray[newIndex] = new CFControls.CFButton();
                    // x and y are the thumb's top-left corner, and thumbWidth and thumbHeight are its width and
                    // height. All four stay 0 when there is no slideroff image.
                    int x = 0;
                    int y = 0;
                    int thumbWidth = 0;
                    int thumbHeight = 0;
                    // Applies the same bounds override as for buttons, before any of the geometry
                    // below reads Bounds.
                    if (this.boundsAttribute != "" && this.boundsAttribute != "bounds")
                    {
                        string controlAttribute = SkinReader.GetControlAttribute(this.getSection(), controlDef.info.Id, this.boundsAttribute, this.pluginSkinReader);
                        if (controlAttribute != "")
                        {
                            controlDef.info.Bounds = SkinReader.ParseBounds(controlAttribute);
                        }
                    }
                    // Slider images are resolved into image objects with CF_getIconImage. The
                    // thumb size below depends on slideroff having been resolved.
                    this.buttonArray[newIndex].CMLAction = controlDef.info.Action;
                    this.buttonArray[newIndex].CMLText = controlDef.info.CmlText;
                    this.buttonArray[newIndex].sliderEnabled = controlDef.info.SliderEnabled;
                    this.buttonArray[newIndex].sliderbackground = this.CF_getIconImage(controlDef.info.SliderBackground);
                    this.buttonArray[newIndex].sliderforeground = this.CF_getIconImage(controlDef.info.SliderForeground);
                    this.buttonArray[newIndex].slideroff = this.CF_getIconImage(controlDef.info.SliderOff);
                    this.buttonArray[newIndex].sliderdown = this.CF_getIconImage(controlDef.info.SliderDown);
                    // Orientation is trimmed and compared case-insensitively. Null or any value
                    // other than "horizontal" gives VERTICAL.
                    if (controlDef.info.Orientation != null && controlDef.info.Orientation.Trim().ToLower() == "horizontal")
                    {
                        this.buttonArray[newIndex].orientation = CFControls.CFOrientation.HORIZONTAL;
                    }
                    else
                    {
                        if (controlDef.info.Orientation != null && controlDef.info.Orientation.Trim().ToLower() == "vertical")
                        {
                            this.buttonArray[newIndex].orientation = CFControls.CFOrientation.VERTICAL;
                        }
                        else
                        {
                            this.buttonArray[newIndex].orientation = CFControls.CFOrientation.VERTICAL;
                        }
                    }
                    // Slider alignment accepts left, right, top and bottom, trimmed and
                    // case-insensitive. Null or any other value gives TOP.
                    if (controlDef.info.SliderAlignment != null && controlDef.info.SliderAlignment.Trim().ToLower() == "left")
                    {
                        this.buttonArray[newIndex].sliderAlignment = CFControls.CFSliderAlignment.LEFT;
                    }
                    else
                    {
                        if (controlDef.info.SliderAlignment != null && controlDef.info.SliderAlignment.Trim().ToLower() == "right")
                        {
                            this.buttonArray[newIndex].sliderAlignment = CFControls.CFSliderAlignment.RIGHT;
                        }
                        else
                        {
                            if (controlDef.info.SliderAlignment != null && controlDef.info.SliderAlignment.Trim().ToLower() == "top")
                            {
                                this.buttonArray[newIndex].sliderAlignment = CFControls.CFSliderAlignment.TOP;
                            }
                            else
                            {
                                if (controlDef.info.SliderAlignment != null && controlDef.info.SliderAlignment.Trim().ToLower() == "bottom")
                                {
                                    this.buttonArray[newIndex].sliderAlignment = CFControls.CFSliderAlignment.BOTTOM;
                                }
                                else
                                {
                                    this.buttonArray[newIndex].sliderAlignment = CFControls.CFSliderAlignment.TOP;
                                }
                            }
                        }
                    }
                    // The thumb uses the image's own pixel size, which is not scaled by the skin
                    // factors.
                    if (this.buttonArray[newIndex].slideroff != null)
                    {
                        thumbWidth = this.buttonArray[newIndex].slideroff.Width;
                        thumbHeight = this.buttonArray[newIndex].slideroff.Height;
                    }
                    // On a vertical track the thumb is centred across the track's width,
                    // overhanging both sides equally when it is wider. For example, track X 100
                    // and width 20 with a 40-wide thumb gives x = 100 - 10 = 90. With a 10-wide
                    // thumb it gives x = 100 + 5 = 105.
                    if (this.buttonArray[newIndex].orientation == CFControls.CFOrientation.VERTICAL)
                    {
                        if (thumbWidth > (int)(controlDef.info.Bounds.Width * this.getScaleSizeX()))
                        {
                            x = (int)(controlDef.info.Bounds.X * this.getScaleSizeX()) - (thumbWidth - (int)(controlDef.info.Bounds.Width * this.getScaleSizeX())) / 2;
                        }
                        else
                        {
                            x = (int)(controlDef.info.Bounds.X * this.getScaleSizeX()) + ((int)(controlDef.info.Bounds.Width * this.getScaleSizeX()) - thumbWidth) / 2;
                        }
                        // The thumb starts flush with the bottom of the track. For example, track
                        // Y 50, height 200 and thumb height 30 give y = 220.
                        y = (int)(controlDef.info.Bounds.Y * this.getScaleSizeY()) + (int)(controlDef.info.Bounds.Height * this.getScaleSizeY()) - thumbHeight;
                    }
                    else
                    {
                        // On a horizontal track the thumb is centred across the track's height in
                        // the same way.
                        if (thumbHeight > (int)(controlDef.info.Bounds.Height * this.getScaleSizeY()))
                        {
                            y = (int)(controlDef.info.Bounds.Y * this.getScaleSizeY()) - (thumbHeight - (int)(controlDef.info.Bounds.Height * this.getScaleSizeY())) / 2;
                        }
                        else
                        {
                            y = (int)(controlDef.info.Bounds.Y * this.getScaleSizeY()) + ((int)(controlDef.info.Bounds.Height * this.getScaleSizeY()) - thumbHeight) / 2;
                        }
                        // The thumb starts flush with the right end. For example, track X 100,
                        // width 300 and thumb width 40 give x = 360.
                        x = (int)(controlDef.info.Bounds.X * this.getScaleSizeX()) + (int)(controlDef.info.Bounds.Width * this.getScaleSizeX()) - thumbWidth;
                    }
                    // Bounds is the whole scaled track, and sliderBounds below is only the thumb.
                    this.buttonArray[newIndex].Bounds = new Rectangle((int)(controlDef.info.Bounds.X * this.getScaleSizeX()), (int)(controlDef.info.Bounds.Y * this.getScaleSizeY()), (int)(controlDef.info.Bounds.Width * this.getScaleSizeX()), (int)(controlDef.info.Bounds.Height * this.getScaleSizeY()));
                    this.buttonArray[newIndex].sliderBounds = new Rectangle(x, y, thumbWidth, thumbHeight);
                    // The starting position is the maximum and the track's top or left edge is the
                    // minimum. In the vertical example the thumb's y ranges from 50 to 220.
                    this.buttonArray[newIndex].sliderMaxY = y;
                    this.buttonArray[newIndex].sliderMinY = (int)(controlDef.info.Bounds.Y * this.getScaleSizeY());
                    this.buttonArray[newIndex].sliderMaxX = x;
                    this.buttonArray[newIndex].sliderMinX = (int)(controlDef.info.Bounds.X * this.getScaleSizeX());
                    this.buttonArray[newIndex].TabIndex = controlDef.info.TabIndex;
                    this.buttonArray[newIndex].buttonEnabled = controlDef.info.Enabled;
                    this.buttonArray[newIndex].secondaryImageFlag = false;
                    // Max and Min come straight from the definition, and the initial value below
                    // is set to Min.
                    this.buttonArray[newIndex].sliderMax = controlDef.info.Max;
                    this.buttonArray[newIndex].sliderMin = controlDef.info.Min;
                    this.buttonArray[newIndex].sliderControl = true;
                    this.buttonArray[newIndex].Draw = true;
                    this.buttonArray[newIndex].Name = controlDef.info.Id.ToUpper();
                    // Sliders have no text, so the text offsets are zeroed and Text is emptied.
                    this.buttonArray[newIndex].xoffset = 0;
                    this.buttonArray[newIndex].yoffset = 0;
                    this.buttonArray[newIndex].Text = "";
                    this.buttonArray[newIndex].sliderValue = this.buttonArray[newIndex].sliderMin;
                    // Two calls go through the base class by the upper-case Name set above, first
                    // with -1 and then with sliderMin. The value passed last is sliderMin, so both
                    // calls must come after Name is assigned.
                    base.CF_setSlider(this.buttonArray[newIndex].Name, -1);
                    base.CF_setSlider(this.buttonArray[newIndex].Name, this.buttonArray[newIndex].sliderMin);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Creates or refreshes a scrolling list from the skin definition in controlDef. When
        /// loadControl.advlistviews is set, a new list is appended and added to Controls. Otherwise
        /// the existing list whose name matches the upper-cased, trimmed name is reconfigured in
        /// place. If no such list exists, the method returns without changes.
        /// </summary>
        private void onCreateAdvancedList(CFIXml controlDef)
        {
            {
                try
                {
                    if (controlDef == null)
                    {
                        return;
                    }
                    LoadControlPreLoad(controlDef);
                    // -1 means that no list is available. It stays -1 when the lookup below finds
                    // no list with the matching name.
                    int listIndex = -1;
                    // When the flag is set, a new list is appended to advancedlistArray in the
                    // same way buttons are appended. Otherwise an existing list is looked up.
                    if (this.CF_displayHooks.loadControl.advlistviews)
                    {
                        listIndex = this.advancedlistArray.Length;
                        CFControls.CFAdvancedList[] grownLists = new CFControls.CFAdvancedList[listIndex + 1];
                        this.advancedlistArray.CopyTo(grownLists, 0);
                        this.advancedlistArray = new CFControls.CFAdvancedList[listIndex + 1];
                        grownLists.CopyTo(this.advancedlistArray, 0);
                        this.advancedlistArray[listIndex] = new CFControls.CFAdvancedList();
                    }
                    else
                    {
                        listIndex = this.CF_getAdvancedListID(controlDef.info.Id.ToUpper().Trim());
                    }
                    if (listIndex == -1)
                    {
                        return;
                    }
                    if (this.boundsAttribute != "" && this.boundsAttribute != "bounds")
                    {
                        string controlAttribute = SkinReader.GetControlAttribute(this.getSection(), controlDef.info.Id, this.boundsAttribute, this.pluginSkinReader);
                        if (controlAttribute != "")
                        {
                            controlDef.info.Bounds = SkinReader.ParseBounds(controlAttribute);
                        }
                    }
                    // The current row is remembered only when an existing, already bound list is
                    // being refreshed, so that the selection can be restored after
                    // reconfiguration.
                    int position = -1;
                    if (!this.CF_displayHooks.loadControl.advlistviews && listIndex != -1 && this.advancedlistArray[listIndex].DataBinding != null)
                    {
                        position = this.advancedlistArray[listIndex].DataBinding.Position;
                    }
                    // The raw scale factors go to the list as well, and the bounds are scaled here
                    // just as buttons' bounds are.
                    this.advancedlistArray[listIndex].ScaleRatio = new PointF((float)this.getScaleSizeX(), (float)this.getScaleSizeY());
                    this.advancedlistArray[listIndex].Bounds = new Rectangle((int)(controlDef.info.Bounds.X * this.getScaleSizeX()), (int)(controlDef.info.Bounds.Y * this.getScaleSizeY()), (int)(controlDef.info.Bounds.Width * this.getScaleSizeX()), (int)(controlDef.info.Bounds.Height * this.getScaleSizeY()));
                    // Called after Bounds is set, passing this form.
                    this.advancedlistArray[listIndex].UpdateBackground(this);
                    // Data files are looked for first under the plugin's skin path, then under the
                    // global Skins folder for SkinReader.currentSkin. Forward slashes become the
                    // platform separator, so "data/list.xml" becomes "data\list.xml" on Windows.
                    // The schema is read before the data, and only when the XSD file exists.
                    if (this.pluginSkinReader != null && File.Exists(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XmlFile.Replace("/", Path.DirectorySeparatorChar.ToString())))
                    {
                        this.advancedlistArray[listIndex].xmlDataSet = new System.Data.DataSet();
                        this.advancedlistArray[listIndex].xmlBindingSource = new System.Windows.Forms.BindingSource();
                        if (File.Exists(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XsdFile.Replace("/", Path.DirectorySeparatorChar.ToString())))
                        {
                            this.advancedlistArray[listIndex].xmlDataSet.ReadXmlSchema(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XsdFile.Replace("/", Path.DirectorySeparatorChar.ToString()));
                        }
                        this.advancedlistArray[listIndex].xmlDataSet.ReadXml(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XmlFile.Replace("/", Path.DirectorySeparatorChar.ToString()));
                    }
                    else
                    {
                        // If neither XML file exists, xmlDataSet and xmlBindingSource keep
                        // whatever the list already had. On a refresh, that is the previously
                        // loaded data.
                        if (File.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XmlFile.Replace("/", Path.DirectorySeparatorChar.ToString())))
                        {
                            this.advancedlistArray[listIndex].xmlDataSet = new System.Data.DataSet();
                            this.advancedlistArray[listIndex].xmlBindingSource = new System.Windows.Forms.BindingSource();
                            if (File.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XsdFile.Replace("/", Path.DirectorySeparatorChar.ToString())))
                            {
                                this.advancedlistArray[listIndex].xmlDataSet.ReadXmlSchema(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XsdFile.Replace("/", Path.DirectorySeparatorChar.ToString()));
                            }
                            this.advancedlistArray[listIndex].xmlDataSet.ReadXml(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + controlDef.info.AdvancedList.XmlFile.Replace("/", Path.DirectorySeparatorChar.ToString()));
                        }
                    }
                    // These settings are fixed here and are not read from the skin.
                    this.advancedlistArray[listIndex].AllowIndexer = true;
                    this.advancedlistArray[listIndex].AllowJumpScroll = true;
                    this.advancedlistArray[listIndex].AllowMultiselect = false;
                    this.advancedlistArray[listIndex].BackColor = Color.Black;
                    this.advancedlistArray[listIndex].ContentImage = null;
                    // Only a newly created list is unbound here. A refreshed list keeps its
                    // binding, which the saved position relies on.
                    if (this.CF_displayHooks.loadControl.advlistviews)
                    {
                        this.advancedlistArray[listIndex].DataBinding = null;
                    }
                    this.advancedlistArray[listIndex].EnableKeyHandling = false;
                    this.advancedlistArray[listIndex].EnableMouseWheelHandling = false;
                    this.advancedlistArray[listIndex].EnableOpacityMask = false;
                    this.advancedlistArray[listIndex].EnablePaging = false;
                    this.advancedlistArray[listIndex].ExcludeOpacityMask = new Rectangle(0, 0, 0, 0);
                    this.advancedlistArray[listIndex].Margin = new System.Windows.Forms.Padding(20, 0, 20, 0);
                    this.advancedlistArray[listIndex].Name = controlDef.info.Id.ToUpper();
                    this.advancedlistArray[listIndex].OpacityMask = null;
                    this.advancedlistArray[listIndex].Position = new Point(0, 0);
                    this.advancedlistArray[listIndex].ScrollingAlignment = 0;
                    this.advancedlistArray[listIndex].TopLayerImage = null;
                    this.advancedlistArray[listIndex].TransparencyTreshold = 128;
                    // Both caches come from shared SkinReader fields, so every list loaded here
                    // uses the same ones.
                    this.advancedlistArray[listIndex].ImageCache = SkinReader.advancedListImages;
                    this.advancedlistArray[listIndex].TextCache = SkinReader.advancedListTexts;
                    // The default images folder is chosen by falling back through listview, icons
                    // and images, and finally the skin root. Each check tests the path assigned
                    // just before, so the first existing folder is kept. For example, if only
                    // "images" exists, the path ends in images.
                    if (this.pluginSkinReader != null)
                    {
                        this.advancedlistArray[listIndex].DefaultImagesPath = string.Concat(new object[]
                        {
                            this.pluginSkinReader.skinPath,
                            Path.DirectorySeparatorChar,
                            "listview"
                        });
                        if (!Directory.Exists(this.advancedlistArray[listIndex].DefaultImagesPath))
                        {
                            this.advancedlistArray[listIndex].DefaultImagesPath = string.Concat(new object[]
                            {
                                this.pluginSkinReader.skinPath,
                                Path.DirectorySeparatorChar,
                                "icons"
                            });
                        }
                        if (!Directory.Exists(this.advancedlistArray[listIndex].DefaultImagesPath))
                        {
                            this.advancedlistArray[listIndex].DefaultImagesPath = string.Concat(new object[]
                            {
                                this.pluginSkinReader.skinPath,
                                Path.DirectorySeparatorChar,
                                "images"
                            });
                        }
                        if (!Directory.Exists(this.advancedlistArray[listIndex].DefaultImagesPath))
                        {
                            this.advancedlistArray[listIndex].DefaultImagesPath = this.pluginSkinReader.skinPath;
                        }
                    }
                    else
                    {
                        // Uses the same fallback chain, rooted at the global Skins folder for the
                        // current skin when there is no plugin skin reader.
                        this.advancedlistArray[listIndex].DefaultImagesPath = string.Concat(new object[]
                        {
                            CFTools.StartupPath,
                            Path.DirectorySeparatorChar,
                            "Skins",
                            Path.DirectorySeparatorChar,
                            SkinReader.currentSkin,
                            Path.DirectorySeparatorChar,
                            "listview"
                        });
                        if (!Directory.Exists(this.advancedlistArray[listIndex].DefaultImagesPath))
                        {
                            this.advancedlistArray[listIndex].DefaultImagesPath = string.Concat(new object[]
                            {
                                CFTools.StartupPath,
                                Path.DirectorySeparatorChar,
                                "Skins",
                                Path.DirectorySeparatorChar,
                                SkinReader.currentSkin,
                                Path.DirectorySeparatorChar,
                                "icons"
                            });
                        }
                        if (!Directory.Exists(this.advancedlistArray[listIndex].DefaultImagesPath))
                        {
                            this.advancedlistArray[listIndex].DefaultImagesPath = string.Concat(new object[]
                            {
                                CFTools.StartupPath,
                                Path.DirectorySeparatorChar,
                                "Skins",
                                Path.DirectorySeparatorChar,
                                SkinReader.currentSkin,
                                Path.DirectorySeparatorChar,
                                "images"
                            });
                        }
                        if (!Directory.Exists(this.advancedlistArray[listIndex].DefaultImagesPath))
                        {
                            this.advancedlistArray[listIndex].DefaultImagesPath = string.Concat(new object[]
                            {
                                CFTools.StartupPath,
                                Path.DirectorySeparatorChar,
                                "Skins",
                                Path.DirectorySeparatorChar,
                                SkinReader.currentSkin
                            });
                        }
                    }
                    this.advancedlistArray[listIndex].TabIndex = controlDef.info.TabIndex;
                    // Scrolling and touch factors are shared values from SkinReader, so every list
                    // gets the same values.
                    this.advancedlistArray[listIndex].MinScrollDistance = SkinReader.minscrolldistance;
                    this.advancedlistArray[listIndex].DecellerationFactor = SkinReader.decellerationfactor;
                    this.advancedlistArray[listIndex].HoldTimeFactor = SkinReader.holdtimefactor;
                    this.advancedlistArray[listIndex].DistanceFactor = SkinReader.distancefactor;
                    this.advancedlistArray[listIndex].action = controlDef.info.Action;
                    // The gate requires the lower-case text "letterpicker" somewhere in the
                    // action. The wiring then needs exactly four ':'-separated parts, for example
                    // "letterpicker:MAINLIST:0:1". Otherwise the action is kept as a plain action.
                    if (this.advancedlistArray[listIndex].action != null && this.advancedlistArray[listIndex].action.IndexOf("letterpicker") != -1)
                    {
                        string[] actionParts = this.advancedlistArray[listIndex].action.Split(new char[]
                        {
                            ':'
                        });
                        if (actionParts.Length == 4 && actionParts[0].ToLower() == "letterpicker")
                        {
                            // The main list is looked up by the second part exactly as written. If
                            // it has not been loaded yet, -1 comes back and nothing is wired.
                            int mainListIndex = this.CF_getAdvancedListID(actionParts[1]);
                            if (mainListIndex != -1)
                            {
                                // Both indexes are parsed before anything is assigned, so a
                                // non-numeric part leaves the main list untouched, and the failure
                                // is swallowed without logging.
                                try
                                {
                                    int mainlistcompareindex = int.Parse(actionParts[2]);
                                    int letterpickercompareindex = int.Parse(actionParts[3]);
                                    // The picker's index and both column indexes are stored on the
                                    // main list, and the handler is attached to the main list. The
                                    // handler therefore receives the main list as sender.
                                    this.advancedlistArray[mainListIndex].letterpickerindex = listIndex;
                                    this.advancedlistArray[mainListIndex].mainlistcompareindex = mainlistcompareindex;
                                    this.advancedlistArray[mainListIndex].letterpickercompareindex = letterpickercompareindex;
                                    this.advancedlistArray[mainListIndex].SelectedIndexChanged += new EventHandler<ItemArgs>(this.On_SelectedIndexChanged);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // Restores the saved row and makes it the only highlighted item.
                    if (position != -1)
                    {
                        this.advancedlistArray[listIndex].DataBinding.Position = position;
                        this.advancedlistArray[listIndex].ClearHighlights();
                        this.advancedlistArray[listIndex].HighlightedItems.Add(this.advancedlistArray[listIndex].DataBinding.Position);
                    }
                    // A new list joins the form's Controls collection, while an existing one is
                    // only redrawn.
                    if (this.CF_displayHooks.loadControl.advlistviews)
                    {
                        this.Controls.Add(this.advancedlistArray[listIndex]);
                    }
                    else
                    {
                        this.advancedlistArray[listIndex].Refresh();
                    }
                    // The layout template is assigned after the list is added or refreshed.
                    this.advancedlistArray[listIndex].TemplateFile = controlDef.info.AdvancedList.Layout;
                    // The binding source is pointed at the first table of the data set, and only
                    // then is the list bound to it. A data set with no tables throws here, and the
                    // exception is logged.
                    if (this.advancedlistArray[listIndex].xmlBindingSource != null && this.advancedlistArray[listIndex].xmlDataSet != null)
                    {
                        this.advancedlistArray[listIndex].xmlBindingSource.DataSource = this.advancedlistArray[listIndex].xmlDataSet;
                        this.advancedlistArray[listIndex].xmlBindingSource.DataMember = this.advancedlistArray[listIndex].xmlDataSet.Tables[0].TableName.ToString();
                        this.advancedlistArray[listIndex].DataBinding = this.advancedlistArray[listIndex].xmlBindingSource;
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Keeps a letter-picker list in step with its main list. It reads the selected row of the
        /// sending main list, takes the first letter of the compared column (skipping a leading
        /// "The "), and moves the picker's CurrencyManager to the first picker row whose compared
        /// column starts with that letter.
        /// </summary>
        private void On_SelectedIndexChanged(object sender, ItemArgs e)
        {
            {
                try
                {
                    // All three indexes must have been set by the letterpicker wiring. A value of
                    // -1 on any of them means no picker is linked.
                    if (((CFControls.CFAdvancedList)sender).letterpickerindex != -1 && ((CFControls.CFAdvancedList)sender).mainlistcompareindex != -1 && ((CFControls.CFAdvancedList)sender).letterpickercompareindex != -1)
                    {
                        // The sender's current row is the row at its CurrencyManager's position.
                        // The cast assumes the list is bound to DataRowView rows, as the XML data
                        // set binding provides.
                        System.Data.DataRowView dataRowView = (System.Data.DataRowView)((CFControls.CFAdvancedList)sender).DataBinding.CurrencyManager.List[((CFControls.CFAdvancedList)sender).DataBinding.CurrencyManager.Position];
                        string mainValue = dataRowView[((CFControls.CFAdvancedList)sender).mainlistcompareindex].ToString();
                        string firstLetter;
                        // A leading "the " is skipped, case-insensitively, when more text follows.
                        // For example, "The Beatles" gives "B" and "Abba" gives "A". An empty
                        // value makes Substring throw, and the exception is logged.
                        if (mainValue.Trim().Length > 4 && mainValue.Substring(0, 4).ToLower() == "the ")
                        {
                            firstLetter = mainValue.Trim().Substring(4, 1);
                        }
                        else
                        {
                            firstLetter = mainValue.Trim().Substring(0, 1);
                        }
                        // A linear scan over the picker's rows. The first row whose compared
                        // column starts with the letter, ignoring case, becomes current. If no row
                        // matches, the picker stays where it was.
                        for (int i = 0; i < this.advancedlistArray[((CFControls.CFAdvancedList)sender).letterpickerindex].DataBinding.CurrencyManager.List.Count; i++)
                        {
                            // The column value is cast to string, so a non-string column throws,
                            // and the catch below logs it.
                            if (((string)((System.Data.DataRowView)this.advancedlistArray[((CFControls.CFAdvancedList)sender).letterpickerindex].DataBinding.CurrencyManager.List[i])[((CFControls.CFAdvancedList)sender).letterpickercompareindex]).StartsWith(firstLetter, StringComparison.InvariantCultureIgnoreCase))
                            {
                                this.advancedlistArray[((CFControls.CFAdvancedList)sender).letterpickerindex].DataBinding.CurrencyManager.Position = i;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
    }
}
