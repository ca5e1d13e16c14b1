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
        /// Appends one button built from the skin definition in a. A null a adds nothing. Any
        /// exception is logged and never rethrown, so one bad definition does not stop the rest of
        /// the form from loading.
        /// </summary>
        private void onCreateButtonControl(eYjHIxh0Gew3qaEt9f.e2M0I7CcuTBMIaGfrw a)
        {
            {
                try
                {
                    if (a == null)
                    {
                        return;
                    }
                    LoadControlPreLoad(a);
                    // The array grows by exactly one slot on each call, and the new button goes at
                    // the old length. Earlier buttons keep their indices. Each call copies the
                    // whole array, so building n buttons costs O(n²) copies.
                    int tabIndex = this.buttonArray.Length;
                    CFControls.CFButton[] array = new CFControls.CFButton[tabIndex + 1];
                    this.buttonArray.CopyTo(array, 0);
                    this.buttonArray = new CFControls.CFButton[tabIndex + 1];
                    array.CopyTo(this.buttonArray, 0);
                    this.buttonArray[tabIndex] = new CFControls.CFButton();
                    // When ei4GJMkf93 names an attribute other than "bounds", the skin value of
                    // that attribute replaces the definition's bounds. If the lookup returns an
                    // empty string, the bounds from the definition stay in use.
                    if (this.ei4GJMkf93 != "" && this.ei4GJMkf93 != "bounds")
                    {
                        string controlAttribute = SkinReader.GetControlAttribute(this.getSection(), a.eMDbFCnj6, this.ei4GJMkf93, this.pluginSkinReader);
                        if (controlAttribute != "")
                        {
                            a.ewpvE9DiS = SkinReader.ParseBounds(controlAttribute);
                        }
                    }
                    // Skin coordinates are scaled to the screen: X and Width use the ejdzQFYTN()
                    // factor, Y and Height use e2RSSADZdS(). For example, X 100 with a factor of
                    // 1.5 gives 150. The int cast truncates, so 101 * 1.5 = 151.5 becomes 151.
                    this.buttonArray[tabIndex].Bounds = new Rectangle((int)(a.ewpvE9DiS.X * this.ejdzQFYTN()), (int)(a.ewpvE9DiS.Y * this.e2RSSADZdS()), (int)(a.ewpvE9DiS.Width * this.ejdzQFYTN()), (int)(a.ewpvE9DiS.Height * this.e2RSSADZdS()));
                    // If no entry is keyed by eBTPl8T3h, the button keeps the default-constructed
                    // style.
                    eQs7WlNUAJQbCPiBDy.elZdYWc1nSvNmHwmN4 e = new eQs7WlNUAJQbCPiBDy.elZdYWc1nSvNmHwmN4();
                    if (SkinReader.skinStates.ContainsKey(a.eBTPl8T3h))
                    {
                        e = new eQs7WlNUAJQbCPiBDy.elZdYWc1nSvNmHwmN4(SkinReader.skinStates[a.eBTPl8T3h]);
                    }
                    // HandleSharedState merges the inline style edsh6ICPP into e before any of its
                    // fields are read below.
                    HandleSharedState(e, a.edsh6ICPP);
                    // The font style string is split on '|', so "Bold|Italic" yields two tokens.
                    // Unknown or empty tokens map to Regular.
                    string[] array2 = e.ee7N74HD9.ToUpper().Split(new char[]
                    {
                        '|'
                    });
                    FontStyle[] array3 = new FontStyle[array2.Length];
                    for (int i = 0; i < array2.Length; i++)
                    {
                        switch (array2[i].ToUpper())
                        {
                            case "BOLD":
                                array3[i] = FontStyle.Bold;
                                continue;
                            case "ITALIC":
                                array3[i] = FontStyle.Italic;
                                continue;
                            case "REGULAR":
                                array3[i] = FontStyle.Regular;
                                continue;
                            case "STRIKEOUT":
                                array3[i] = FontStyle.Strikeout;
                                continue;
                            case "UNDERLINE":
                                array3[i] = FontStyle.Underline;
                                continue;
                            default:
                                array3[i] = FontStyle.Regular;
                                continue;
                        }
                    }
                    // The first token is assigned and the rest are ORed in. Regular is zero, so
                    // "Bold|Regular" still ends up as just Bold.
                    FontStyle style = FontStyle.Regular;
                    for (int j = 0; j < array3.Length; j++)
                    {
                        if (j == 0)
                        {
                            style = array3[j];
                        }
                        else
                        {
                            style |= array3[j];
                        }
                    }
                    // Alignment matching ignores case. Any unrecognised value falls back to LEFT.
                    switch (e.eK0RH5eW7.ToUpper())
                    {
                        case "LEFT":
                            this.buttonArray[tabIndex].Alignment = CFControls.CFLabelAlign.LEFT;
                            break;
                        case "CENTER":
                            this.buttonArray[tabIndex].Alignment = CFControls.CFLabelAlign.CENTER;
                            break;
                        case "RIGHT":
                            this.buttonArray[tabIndex].Alignment = CFControls.CFLabelAlign.RIGHT;
                            break;
                        default:
                            this.buttonArray[tabIndex].Alignment = CFControls.CFLabelAlign.LEFT;
                            break;
                    }
                    // Default is set first, so a value outside lower/upper/title leaves the text
                    // case unchanged.
                    this.buttonArray[tabIndex].textcase = TextCases.Default;
                    switch (e.eQlmkcpel.ToLower())
                    {
                        case "lower":
                            this.buttonArray[tabIndex].textcase = TextCases.LowerCase;
                            break;
                        case "upper":
                            this.buttonArray[tabIndex].textcase = TextCases.UpperCase;
                            break;
                        case "title":
                            this.buttonArray[tabIndex].textcase = TextCases.TitleCase;
                            break;
                    }
                    this.buttonArray[tabIndex].CMLAction = a.eSkI8k16Q;
                    this.buttonArray[tabIndex].CMLHoldAction = a.evcJPQE70;
                    this.buttonArray[tabIndex].HoldTime = a.eQlmkcpel;
                    this.buttonArray[tabIndex].HoldParam = a.efc2PQT8s;
                    this.buttonArray[tabIndex].CMLText = a.ee7N74HD9;
                    this.buttonArray[tabIndex].alwaysDraw = a.ewhEuYWYD;
                    this.buttonArray[tabIndex].TabIndex = a.eGeLV5RfS;
                    this.buttonArray[tabIndex].buttonEnabled = a.ePeMevOAN;
                    this.buttonArray[tabIndex].secondaryImageFlag = false;
                    this.buttonArray[tabIndex].sliderControl = false;
                    this.buttonArray[tabIndex].Draw = true;
                    this.buttonArray[tabIndex].wordWrap = e.evcJPQE70;
                    this.buttonArray[tabIndex].Name = a.eMDbFCnj6.ToUpper();
                    this.buttonArray[tabIndex].pluginSkinReader = this.pluginSkinReader;
                    this.buttonArray[tabIndex].togglegroup = a.e0QoaP8pN;
                    this.buttonArray[tabIndex].ForeColor = ColorTranslator.FromHtml(e.eBTPl8T3h);
                    this.buttonArray[tabIndex].SecondColor = ColorTranslator.FromHtml(e.edsh6ICPP);
                    // The font size is scaled by the horizontal factor only. For example, size 20
                    // at a factor of 1.5 gives 30 points, whatever the vertical factor is.
                    this.buttonArray[tabIndex].Font = base.CF_getFont(e.eaRnQATbC, (float)((float)e.e3j67Pp7D * this.ejdzQFYTN()), style);
                    this.buttonArray[tabIndex].xoffset = (int)((float)e.efc2PQT8s * this.ejdzQFYTN());
                    this.buttonArray[tabIndex].yoffset = (int)((float)e.eC2UoXJrd * this.e2RSSADZdS());
                    this.buttonArray[tabIndex].buttonText = a.eK0RH5eW7;
                    this.buttonArray[tabIndex].forcemouseup = a.eW49xuPO8;
                    // Text is assigned only when the definition asks for button text or eEFGcTGPQc
                    // is set. Otherwise Text keeps whatever the new button starts with.
                    if (this.buttonArray[tabIndex].buttonText || this.eEFGcTGPQc)
                    {
                        // The skin's case rule is applied once, here, to the definition text.
                        // Default keeps the text exactly as written.
                        if (this.buttonArray[tabIndex].textcase == TextCases.LowerCase)
                        {
                            this.buttonArray[tabIndex].Text = CFTools.ConvertTextCase(a.e3j67Pp7D, TextCases.LowerCase);
                        }
                        else
                        {
                            if (this.buttonArray[tabIndex].textcase == TextCases.UpperCase)
                            {
                                this.buttonArray[tabIndex].Text = CFTools.ConvertTextCase(a.e3j67Pp7D, TextCases.UpperCase);
                            }
                            else
                            {
                                if (this.buttonArray[tabIndex].textcase == TextCases.TitleCase)
                                {
                                    this.buttonArray[tabIndex].Text = CFTools.ConvertTextCase(a.e3j67Pp7D, TextCases.TitleCase);
                                }
                                else
                                {
                                    this.buttonArray[tabIndex].Text = a.e3j67Pp7D;
                                }
                            }
                        }
                    }
                    this.buttonArray[tabIndex].iconId = a.etcYpLc7O.eMDbFCnj6;
                    // Icon alignment is LEFT unless the value reads RIGHT or CENTER, compared
                    // without regard to case.
                    CFControls.CFIconAlign iconAlignment = CFControls.CFIconAlign.LEFT;
                    if (a.etcYpLc7O.eaRnQATbC.ToUpper() == "RIGHT")
                    {
                        iconAlignment = CFControls.CFIconAlign.RIGHT;
                    }
                    else
                    {
                        if (a.etcYpLc7O.eaRnQATbC.ToUpper() == "CENTER")
                        {
                            iconAlignment = CFControls.CFIconAlign.CENTER;
                        }
                    }
                    this.buttonArray[tabIndex].iconAlignment = iconAlignment;
                    this.buttonArray[tabIndex].iconSizeRatio = a.etcYpLc7O.eBTPl8T3h;
                    // If an icon offset cannot be computed, it falls back to 0, and the button is
                    // still built.
                    try
                    {
                        this.buttonArray[tabIndex].iconxoffset = (int)((float)a.etcYpLc7O.edsh6ICPP * this.ejdzQFYTN());
                    }
                    catch
                    {
                        this.buttonArray[tabIndex].iconxoffset = 0;
                    }
                    try
                    {
                        this.buttonArray[tabIndex].iconyoffset = (int)((float)a.etcYpLc7O.eSkI8k16Q * this.e2RSSADZdS());
                    }
                    catch
                    {
                        this.buttonArray[tabIndex].iconyoffset = 0;
                    }
                    this.buttonArray[tabIndex].dynamicButton = a.epJTIre4I.eMDbFCnj6;
                    this.buttonArray[tabIndex].offimage = a.epJTIre4I.eaRnQATbC;
                    this.buttonArray[tabIndex].downimage = a.epJTIre4I.eBTPl8T3h;
                    this.buttonArray[tabIndex].disabledimage = a.epJTIre4I.edsh6ICPP;
                }
                catch (Exception ex)
                {
                    // When an exception reaches this point, the slot already added stays in
                    // buttonArray, holding whatever was set before the failure.
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Appends a slider, stored as a CFButton with sliderControl set. The thumb size comes from
        /// the slideroff image. The thumb starts at the bottom of a vertical track or the right end
        /// of a horizontal one. A null a adds nothing, and exceptions are logged.
        /// </summary>
        private void onCreateSliderControl(eYjHIxh0Gew3qaEt9f.e2M0I7CcuTBMIaGfrw a)
        {
            {
                try
                {
                    if (a == null)
                    {
                        return;
                    }
                    LoadControlPreLoad(a);
                    int tabIndex = this.buttonArray.Length;
                    CFControls.CFButton[] array = new CFControls.CFButton[tabIndex + 1];
                    this.buttonArray.CopyTo(array, 0);
                    this.buttonArray = new CFControls.CFButton[tabIndex + 1];
                    array.CopyTo(this.buttonArray, 0);
                    this.buttonArray[tabIndex] = new CFControls.CFButton();
                    // x and y are the thumb's top-left corner, and num and num2 are its width and
                    // height. All four stay 0 when there is no slideroff image.
                    int x = 0;
                    int y = 0;
                    int num = 0;
                    int num2 = 0;
                    if (this.ei4GJMkf93 != "" && this.ei4GJMkf93 != "bounds")
                    {
                        string controlAttribute = SkinReader.GetControlAttribute(this.getSection(), a.eMDbFCnj6, this.ei4GJMkf93, this.pluginSkinReader);
                        if (controlAttribute != "")
                        {
                            a.ewpvE9DiS = SkinReader.ParseBounds(controlAttribute);
                        }
                    }
                    this.buttonArray[tabIndex].CMLAction = a.eSkI8k16Q;
                    this.buttonArray[tabIndex].CMLText = a.ee7N74HD9;
                    this.buttonArray[tabIndex].sliderEnabled = a.el60fZxdX;
                    this.buttonArray[tabIndex].sliderbackground = this.CF_getIconImage(a.epQfWkGZu);
                    this.buttonArray[tabIndex].sliderforeground = this.CF_getIconImage(a.e5RHECRY4);
                    this.buttonArray[tabIndex].slideroff = this.CF_getIconImage(a.eagFIQBI2);
                    this.buttonArray[tabIndex].sliderdown = this.CF_getIconImage(a.eI0BAgTtb);
                    // Orientation is trimmed and compared without regard to case. A null or
                    // unknown value gives VERTICAL.
                    if (a.eJxKWDhG9 != null && a.eJxKWDhG9.Trim().ToLower() == "horizontal")
                    {
                        this.buttonArray[tabIndex].orientation = CFControls.CFOrientation.HORIZONTAL;
                    }
                    else
                    {
                        if (a.eJxKWDhG9 != null && a.eJxKWDhG9.Trim().ToLower() == "vertical")
                        {
                            this.buttonArray[tabIndex].orientation = CFControls.CFOrientation.VERTICAL;
                        }
                        else
                        {
                            this.buttonArray[tabIndex].orientation = CFControls.CFOrientation.VERTICAL;
                        }
                    }
                    // Alignment accepts left, right, top or bottom. Anything else, including null,
                    // gives TOP.
                    if (a.euDqsUTai != null && a.euDqsUTai.Trim().ToLower() == "left")
                    {
                        this.buttonArray[tabIndex].sliderAlignment = CFControls.CFSliderAlignment.LEFT;
                    }
                    else
                    {
                        if (a.euDqsUTai != null && a.euDqsUTai.Trim().ToLower() == "right")
                        {
                            this.buttonArray[tabIndex].sliderAlignment = CFControls.CFSliderAlignment.RIGHT;
                        }
                        else
                        {
                            if (a.euDqsUTai != null && a.euDqsUTai.Trim().ToLower() == "top")
                            {
                                this.buttonArray[tabIndex].sliderAlignment = CFControls.CFSliderAlignment.TOP;
                            }
                            else
                            {
                                if (a.euDqsUTai != null && a.euDqsUTai.Trim().ToLower() == "bottom")
                                {
                                    this.buttonArray[tabIndex].sliderAlignment = CFControls.CFSliderAlignment.BOTTOM;
                                }
                                else
                                {
                                    this.buttonArray[tabIndex].sliderAlignment = CFControls.CFSliderAlignment.TOP;
                                }
                            }
                        }
                    }
                    if (this.buttonArray[tabIndex].slideroff != null)
                    {
                        num = this.buttonArray[tabIndex].slideroff.Width;
                        num2 = this.buttonArray[tabIndex].slideroff.Height;
                    }
                    // In a vertical slider the thumb is centred across the track width, even when
                    // it is wider than the track. For example, a track at X 100, width 40, scale
                    // 1: a 60-wide thumb gives x = 100 - 10 = 90, and a 20-wide thumb gives x =
                    // 110. The thumb rests at the bottom: track Y 50, height 200 and a 30-high
                    // thumb give y = 220.
                    if (this.buttonArray[tabIndex].orientation == CFControls.CFOrientation.VERTICAL)
                    {
                        if (num > (int)(a.ewpvE9DiS.Width * this.ejdzQFYTN()))
                        {
                            x = (int)(a.ewpvE9DiS.X * this.ejdzQFYTN()) - (num - (int)(a.ewpvE9DiS.Width * this.ejdzQFYTN())) / 2;
                        }
                        else
                        {
                            x = (int)(a.ewpvE9DiS.X * this.ejdzQFYTN()) + ((int)(a.ewpvE9DiS.Width * this.ejdzQFYTN()) - num) / 2;
                        }
                        y = (int)(a.ewpvE9DiS.Y * this.e2RSSADZdS()) + (int)(a.ewpvE9DiS.Height * this.e2RSSADZdS()) - num2;
                    }
                    else
                    {
                        // In a horizontal slider the thumb is centred across the track height the
                        // same way. It rests at the right end: x = track X + track width - thumb
                        // width.
                        if (num2 > (int)(a.ewpvE9DiS.Height * this.e2RSSADZdS()))
                        {
                            y = (int)(a.ewpvE9DiS.Y * this.e2RSSADZdS()) - (num2 - (int)(a.ewpvE9DiS.Height * this.e2RSSADZdS())) / 2;
                        }
                        else
                        {
                            y = (int)(a.ewpvE9DiS.Y * this.e2RSSADZdS()) + ((int)(a.ewpvE9DiS.Height * this.e2RSSADZdS()) - num2) / 2;
                        }
                        x = (int)(a.ewpvE9DiS.X * this.ejdzQFYTN()) + (int)(a.ewpvE9DiS.Width * this.ejdzQFYTN()) - num;
                    }
                    this.buttonArray[tabIndex].Bounds = new Rectangle((int)(a.ewpvE9DiS.X * this.ejdzQFYTN()), (int)(a.ewpvE9DiS.Y * this.e2RSSADZdS()), (int)(a.ewpvE9DiS.Width * this.ejdzQFYTN()), (int)(a.ewpvE9DiS.Height * this.e2RSSADZdS()));
                    this.buttonArray[tabIndex].sliderBounds = new Rectangle(x, y, num, num2);
                    // The resting position computed above becomes the maximum. The scaled track
                    // origin is the minimum. Thumb travel runs between these two values.
                    this.buttonArray[tabIndex].sliderMaxY = y;
                    this.buttonArray[tabIndex].sliderMinY = (int)(a.ewpvE9DiS.Y * this.e2RSSADZdS());
                    this.buttonArray[tabIndex].sliderMaxX = x;
                    this.buttonArray[tabIndex].sliderMinX = (int)(a.ewpvE9DiS.X * this.ejdzQFYTN());
                    this.buttonArray[tabIndex].TabIndex = a.eGeLV5RfS;
                    this.buttonArray[tabIndex].buttonEnabled = a.ePeMevOAN;
                    this.buttonArray[tabIndex].secondaryImageFlag = false;
                    this.buttonArray[tabIndex].sliderMax = a.eiyQupM7M;
                    this.buttonArray[tabIndex].sliderMin = a.eEsy6F6pt;
                    this.buttonArray[tabIndex].sliderControl = true;
                    this.buttonArray[tabIndex].Draw = true;
                    this.buttonArray[tabIndex].Name = a.eMDbFCnj6.ToUpper();
                    this.buttonArray[tabIndex].xoffset = 0;
                    this.buttonArray[tabIndex].yoffset = 0;
                    this.buttonArray[tabIndex].Text = "";
                    // The slider starts at sliderMin.
                    this.buttonArray[tabIndex].sliderValue = this.buttonArray[tabIndex].sliderMin;
                    // The slider is first set to -1 and then to sliderMin, so the last value
                    // handed to the base is sliderMin.
                    base.CF_setSlider(this.buttonArray[tabIndex].Name, -1);
                    base.CF_setSlider(this.buttonArray[tabIndex].Name, this.buttonArray[tabIndex].sliderMin);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Creates or refreshes a scrolling list from the skin definition in a. When
        /// loadControl.advlistviews is set, a new list is appended and added to Controls. Otherwise
        /// the existing list whose name matches the upper-cased, trimmed name is reconfigured in
        /// place. If no such list exists, the method returns without changes.
        /// </summary>
        private void onCreateAdvancedList(eYjHIxh0Gew3qaEt9f.e2M0I7CcuTBMIaGfrw a)
        {
            {
                try
                {
                    if (a == null)
                    {
                        return;
                    }
                    LoadControlPreLoad(a);
                    int num = -1;
                    if (this.CF_displayHooks.loadControl.advlistviews)
                    {
                        num = this.advancedlistArray.Length;
                        CFControls.CFAdvancedList[] array = new CFControls.CFAdvancedList[num + 1];
                        this.advancedlistArray.CopyTo(array, 0);
                        this.advancedlistArray = new CFControls.CFAdvancedList[num + 1];
                        array.CopyTo(this.advancedlistArray, 0);
                        this.advancedlistArray[num] = new CFControls.CFAdvancedList();
                    }
                    else
                    {
                        num = this.CF_getAdvancedListID(a.eMDbFCnj6.ToUpper().Trim());
                    }
                    if (num == -1)
                    {
                        return;
                    }
                    if (this.ei4GJMkf93 != "" && this.ei4GJMkf93 != "bounds")
                    {
                        string controlAttribute = SkinReader.GetControlAttribute(this.getSection(), a.eMDbFCnj6, this.ei4GJMkf93, this.pluginSkinReader);
                        if (controlAttribute != "")
                        {
                            a.ewpvE9DiS = SkinReader.ParseBounds(controlAttribute);
                        }
                    }
                    // The selected row is kept only when an existing list is reconfigured. It is
                    // put back after the settings below are applied.
                    int position = -1;
                    if (!this.CF_displayHooks.loadControl.advlistviews && num != -1 && this.advancedlistArray[num].DataBinding != null)
                    {
                        position = this.advancedlistArray[num].DataBinding.Position;
                    }
                    // ScaleRatio holds the same two factors used for Bounds, so list content
                    // scales the same way as the control.
                    this.advancedlistArray[num].ScaleRatio = new PointF((float)this.ejdzQFYTN(), (float)this.e2RSSADZdS());
                    this.advancedlistArray[num].Bounds = new Rectangle((int)(a.ewpvE9DiS.X * this.ejdzQFYTN()), (int)(a.ewpvE9DiS.Y * this.e2RSSADZdS()), (int)(a.ewpvE9DiS.Width * this.ejdzQFYTN()), (int)(a.ewpvE9DiS.Height * this.e2RSSADZdS()));
                    this.advancedlistArray[num].UpdateBackground(this);
                    // The data XML is looked up first under the plugin's skin path, then under
                    // Skins\<current skin> in the startup folder. '/' in the skin path is turned
                    // into the platform separator. If neither file exists, xmlDataSet is left as
                    // it was.
                    if (this.pluginSkinReader != null && File.Exists(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + a.eCNCgAyCk.ee7N74HD9.Replace("/", Path.DirectorySeparatorChar.ToString())))
                    {
                        this.advancedlistArray[num].xmlDataSet = new System.Data.DataSet();
                        this.advancedlistArray[num].xmlBindingSource = new System.Windows.Forms.BindingSource();
                        // The schema, when its file exists, is read before the data so the tables
                        // take its column types. Without a schema, ReadXml infers the tables from
                        // the data.
                        if (File.Exists(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + a.eCNCgAyCk.eSkI8k16Q.Replace("/", Path.DirectorySeparatorChar.ToString())))
                        {
                            this.advancedlistArray[num].xmlDataSet.ReadXmlSchema(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + a.eCNCgAyCk.eSkI8k16Q.Replace("/", Path.DirectorySeparatorChar.ToString()));
                        }
                        this.advancedlistArray[num].xmlDataSet.ReadXml(this.pluginSkinReader.skinPath + Path.DirectorySeparatorChar + a.eCNCgAyCk.ee7N74HD9.Replace("/", Path.DirectorySeparatorChar.ToString()));
                    }
                    else
                    {
                        if (File.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + a.eCNCgAyCk.ee7N74HD9.Replace("/", Path.DirectorySeparatorChar.ToString())))
                        {
                            this.advancedlistArray[num].xmlDataSet = new System.Data.DataSet();
                            this.advancedlistArray[num].xmlBindingSource = new System.Windows.Forms.BindingSource();
                            if (File.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + a.eCNCgAyCk.eSkI8k16Q.Replace("/", Path.DirectorySeparatorChar.ToString())))
                            {
                                this.advancedlistArray[num].xmlDataSet.ReadXmlSchema(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + a.eCNCgAyCk.eSkI8k16Q.Replace("/", Path.DirectorySeparatorChar.ToString()));
                            }
                            this.advancedlistArray[num].xmlDataSet.ReadXml(CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + a.eCNCgAyCk.ee7N74HD9.Replace("/", Path.DirectorySeparatorChar.ToString()));
                        }
                    }
                    this.advancedlistArray[num].AllowIndexer = true;
                    this.advancedlistArray[num].AllowJumpScroll = true;
                    this.advancedlistArray[num].AllowMultiselect = false;
                    this.advancedlistArray[num].BackColor = Color.Black;
                    this.advancedlistArray[num].ContentImage = null;
                    // The binding is cleared only for a newly created list. A reconfigured list
                    // keeps its binding, which the restored position relies on.
                    if (this.CF_displayHooks.loadControl.advlistviews)
                    {
                        this.advancedlistArray[num].DataBinding = null;
                    }
                    this.advancedlistArray[num].EnableKeyHandling = false;
                    this.advancedlistArray[num].EnableMouseWheelHandling = false;
                    this.advancedlistArray[num].EnableOpacityMask = false;
                    this.advancedlistArray[num].EnablePaging = false;
                    this.advancedlistArray[num].ExcludeOpacityMask = new Rectangle(0, 0, 0, 0);
                    this.advancedlistArray[num].Margin = new System.Windows.Forms.Padding(20, 0, 20, 0);
                    this.advancedlistArray[num].Name = a.eMDbFCnj6.ToUpper();
                    this.advancedlistArray[num].OpacityMask = null;
                    this.advancedlistArray[num].Position = new Point(0, 0);
                    this.advancedlistArray[num].ScrollingAlignment = 0;
                    this.advancedlistArray[num].TopLayerImage = null;
                    this.advancedlistArray[num].TransparencyTreshold = 128;
                    this.advancedlistArray[num].ImageCache = SkinReader.advancedListImages;
                    this.advancedlistArray[num].TextCache = SkinReader.advancedListTexts;
                    if (this.pluginSkinReader != null)
                    {
                        // Default images are taken from the first folder that exists, in this
                        // order: listview, icons, images. If none exists, the skin folder itself
                        // is used.
                        this.advancedlistArray[num].DefaultImagesPath = string.Concat(new object[]
                        {
                            this.pluginSkinReader.skinPath,
                            Path.DirectorySeparatorChar,
                            "listview"
                        });
                        if (!Directory.Exists(this.advancedlistArray[num].DefaultImagesPath))
                        {
                            this.advancedlistArray[num].DefaultImagesPath = string.Concat(new object[]
                            {
                                this.pluginSkinReader.skinPath,
                                Path.DirectorySeparatorChar,
                                "icons"
                            });
                        }
                        if (!Directory.Exists(this.advancedlistArray[num].DefaultImagesPath))
                        {
                            this.advancedlistArray[num].DefaultImagesPath = string.Concat(new object[]
                            {
                                this.pluginSkinReader.skinPath,
                                Path.DirectorySeparatorChar,
                                "images"
                            });
                        }
                        if (!Directory.Exists(this.advancedlistArray[num].DefaultImagesPath))
                        {
                            this.advancedlistArray[num].DefaultImagesPath = this.pluginSkinReader.skinPath;
                        }
                    }
                    else
                    {
                        // Without a plugin skin reader, the same fallback order applies under
                        // Skins\<current skin> in the startup folder.
                        this.advancedlistArray[num].DefaultImagesPath = string.Concat(new object[]
                        {
                            CFTools.StartupPath,
                            Path.DirectorySeparatorChar,
                            "Skins",
                            Path.DirectorySeparatorChar,
                            SkinReader.currentSkin,
                            Path.DirectorySeparatorChar,
                            "listview"
                        });
                        if (!Directory.Exists(this.advancedlistArray[num].DefaultImagesPath))
                        {
                            this.advancedlistArray[num].DefaultImagesPath = string.Concat(new object[]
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
                        if (!Directory.Exists(this.advancedlistArray[num].DefaultImagesPath))
                        {
                            this.advancedlistArray[num].DefaultImagesPath = string.Concat(new object[]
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
                        if (!Directory.Exists(this.advancedlistArray[num].DefaultImagesPath))
                        {
                            this.advancedlistArray[num].DefaultImagesPath = string.Concat(new object[]
                            {
                                CFTools.StartupPath,
                                Path.DirectorySeparatorChar,
                                "Skins",
                                Path.DirectorySeparatorChar,
                                SkinReader.currentSkin
                            });
                        }
                    }
                    this.advancedlistArray[num].TabIndex = a.eGeLV5RfS;
                    this.advancedlistArray[num].MinScrollDistance = SkinReader.minscrolldistance;
                    this.advancedlistArray[num].DecellerationFactor = SkinReader.decellerationfactor;
                    this.advancedlistArray[num].HoldTimeFactor = SkinReader.holdtimefactor;
                    this.advancedlistArray[num].DistanceFactor = SkinReader.distancefactor;
                    this.advancedlistArray[num].action = a.eSkI8k16Q;
                    // An action of the form "letterpicker:<list name>:<main column>:<picker
                    // column>" makes this list the letter picker for the named main list. It must
                    // have exactly four colon-separated parts.
                    if (this.advancedlistArray[num].action != null && this.advancedlistArray[num].action.IndexOf("letterpicker") != -1)
                    {
                        string[] array2 = this.advancedlistArray[num].action.Split(new char[]
                        {
                            ':'
                        });
                        if (array2.Length == 4 && array2[0].ToLower() == "letterpicker")
                        {
                            // The picker index and both column indexes are stored on the main
                            // list, and its selection changes are hooked. If a column index cannot
                            // be parsed as an int, the link is skipped silently.
                            int num2 = this.CF_getAdvancedListID(array2[1]);
                            if (num2 != -1)
                            {
                                try
                                {
                                    int mainlistcompareindex = int.Parse(array2[2]);
                                    int letterpickercompareindex = int.Parse(array2[3]);
                                    this.advancedlistArray[num2].letterpickerindex = num;
                                    this.advancedlistArray[num2].mainlistcompareindex = mainlistcompareindex;
                                    this.advancedlistArray[num2].letterpickercompareindex = letterpickercompareindex;
                                    // The handler is added each time this runs. Recreating the
                                    // picker list for the same main list attaches it again.
                                    this.advancedlistArray[num2].SelectedIndexChanged += new EventHandler<ItemArgs>(this.On_SelectedIndexChanged);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // The restored row is also made the only highlighted item, so the highlight
                    // matches the binding position.
                    if (position != -1)
                    {
                        this.advancedlistArray[num].DataBinding.Position = position;
                        this.advancedlistArray[num].ClearHighlights();
                        this.advancedlistArray[num].HighlightedItems.Add(this.advancedlistArray[num].DataBinding.Position);
                    }
                    if (this.CF_displayHooks.loadControl.advlistviews)
                    {
                        this.Controls.Add(this.advancedlistArray[num]);
                    }
                    else
                    {
                        this.advancedlistArray[num].Refresh();
                    }
                    this.advancedlistArray[num].TemplateFile = a.eCNCgAyCk.eMDbFCnj6;
                    // The data binding is set last, after the list is added or refreshed.
                    // DataMember is always the first table. A data set with no tables throws here,
                    // and the exception is logged.
                    if (this.advancedlistArray[num].xmlBindingSource != null && this.advancedlistArray[num].xmlDataSet != null)
                    {
                        this.advancedlistArray[num].xmlBindingSource.DataSource = this.advancedlistArray[num].xmlDataSet;
                        this.advancedlistArray[num].xmlBindingSource.DataMember = this.advancedlistArray[num].xmlDataSet.Tables[0].TableName.ToString();
                        this.advancedlistArray[num].DataBinding = this.advancedlistArray[num].xmlBindingSource;
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Keeps a letter-picker list in step with its main list. When the main list's current row
        /// changes, the picker moves to its first row whose compare column starts with the same
        /// first letter, ignoring case. Nothing happens unless all three link values are set.
        /// </summary>
        private void On_SelectedIndexChanged(object sender, ItemArgs e)
        {
            {
                try
                {
                    if (((CFControls.CFAdvancedList)sender).letterpickerindex != -1 && ((CFControls.CFAdvancedList)sender).mainlistcompareindex != -1 && ((CFControls.CFAdvancedList)sender).letterpickercompareindex != -1)
                    {
                        System.Data.DataRowView dataRowView = (System.Data.DataRowView)((CFControls.CFAdvancedList)sender).DataBinding.CurrencyManager.List[((CFControls.CFAdvancedList)sender).DataBinding.CurrencyManager.Position];
                        string text = dataRowView[((CFControls.CFAdvancedList)sender).mainlistcompareindex].ToString();
                        string text2;
                        // A leading "the " is skipped when picking the letter, so "The Beatles"
                        // maps to "B". The Trim and the length check apply only to this test. An
                        // empty value throws in Substring, and that exception is logged.
                        if (text.Trim().Length > 4 && text.Substring(0, 4).ToLower() == "the ")
                        {
                            text2 = text.Trim().Substring(4, 1);
                        }
                        else
                        {
                            text2 = text.Trim().Substring(0, 1);
                        }
                        // The scan stops at the first match. If no picker row matches, the picker
                        // position stays where it was.
                        for (int i = 0; i < this.advancedlistArray[((CFControls.CFAdvancedList)sender).letterpickerindex].DataBinding.CurrencyManager.List.Count; i++)
                        {
                            if (((string)((System.Data.DataRowView)this.advancedlistArray[((CFControls.CFAdvancedList)sender).letterpickerindex].DataBinding.CurrencyManager.List[i])[((CFControls.CFAdvancedList)sender).letterpickercompareindex]).StartsWith(text2, StringComparison.InvariantCultureIgnoreCase))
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
