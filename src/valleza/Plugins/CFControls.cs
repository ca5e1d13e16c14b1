using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace valleza.Plugins
{
    public partial class CFControls
    {
        public static bool throwScrollingWasDown = false;
        public static bool graffitiStylusWasDown = false;

        #region Controls

        internal class CFLabelScroller
        {
            private CFPlugin owner;
            private CFLabel label;
            private bool resetText;
            private bool scrolling;
            private bool slideMode;
            private int originalX;
            private int currentX;
            private int originalWidth;
            private int currentWidth;
            private int textWidth;
            private int pauseSeconds;
            private string fullText;
            private string truncatedText;
            private System.Windows.Forms.Timer timer;

            /// <summary>
            /// Attaches a scroller to a label of the plugin. With repeat the text runs as a marquee
            /// that comes round again; without it the text slides into view. repeatdelay is the
            /// pause in seconds before the next pass (0: none).
            /// </summary>
            internal CFLabelScroller(CFPlugin owner, CFLabel label, bool repeat, int repeatdelay)
            {
                this.owner = owner;
                this.label = label;
                slideMode = !repeat;
                pauseSeconds = repeatdelay;
                fullText = "";
                truncatedText = "";
                timer = new System.Windows.Forms.Timer();
                timer.Interval = 350;
                if (slideMode)
                    timer.Tick += new EventHandler(slideTimer_Tick);
                else
                    timer.Tick += new EventHandler(scrollTimer_Tick);
                timer.Enabled = true;
            }

            /// <summary>
            /// Runs the marquee mode: each tick drops the first character of the label text, so the
            /// text creeps left one character per 350 ms. When the text runs out or a pause is due,
            /// the next pass restores the full text.
            /// </summary>
            private void scrollTimer_Tick(object sender, EventArgs e)
            {
                try
                {
                    if (!owner.Visible || !label.labelEnabled)
                        return;

                    // After a pause the full text is rebuilt with six trailing spaces, which leave
                    // a visible gap before the text comes round again.
                    if (scrolling && resetText)
                        label.text = fullText.Trim() + "      ";

                    timer.Interval = 350;
                    if (label.doscroll && scrolling)
                    {
                        // On the first tick after a reset the whole string goes back in unchanged;
                        // later ticks remove one leading character. Passing forced=true lets
                        // setText accept text equal to fullText, which it would otherwise ignore.
                        if (resetText)
                            setText(label.text, true);
                        else
                            setText(label.text.Substring(1, label.text.Length - 1), true);
                        resetText = false;
                    }
                    else if (label.doscroll && pauseSeconds > 0)
                    {
                        resetText = true;
                        // pauseSeconds is in seconds and Interval is in milliseconds, so 3 gives a
                        // 3000 ms wait.
                        timer.Interval = pauseSeconds * 1000;
                        scrolling = true;
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            /// <summary>
            /// Runs the slide mode: the label grows one pixel wider and moves one pixel left every
            /// 25 ms until it is 25 px wider than the text. It then snaps back to its saved bounds
            /// and blanks for 500 ms, then shows the truncated text again; with a repeat delay it
            /// slides again after that delay.
            /// </summary>
            private void slideTimer_Tick(object sender, EventArgs e)
            {
                try
                {
                    if (!owner.Visible)
                        return;

                    if (label.doscroll && scrolling)
                    {
                        timer.Interval = 25;
                        currentWidth++;
                        currentX--;
                        // Example: with textWidth 300, sliding continues while the width is below
                        // 325, so a 200 px label slides for about 125 ticks, roughly 3 s.
                        if (label.Bounds.Width < textWidth + 25)
                        {
                            label.Bounds.X = currentX;
                            label.Bounds.Width = currentWidth;
                            label.text = fullText;
                            resetText = false;
                        }
                        else
                        {
                            // Both the label bounds and the running counters are restored, so the
                            // next slide starts again from the original position.
                            label.Bounds.X = originalX;
                            label.Bounds.Width = originalWidth;
                            currentX = originalX;
                            currentWidth = originalWidth;
                            scrolling = false;
                            timer.Interval = 500;
                            label.text = "";
                            resetText = true;
                        }
                        // The repaint area starts at x = 0 and is 10 px wider than the original
                        // width, so it also covers pixels the sliding label has moved over to the
                        // left of its first X.
                        owner.Invalidate(new Rectangle(0, label.Bounds.Y, originalWidth + 10, label.Bounds.Height));
                    }
                    else if (label.doscroll && pauseSeconds > 0)
                    {
                        resetText = true;
                        timer.Interval = pauseSeconds * 1000;
                        scrolling = true;
                        label.text = truncatedText;
                        owner.Invalidate(new Rectangle(0, label.Bounds.Y, originalWidth + 10, label.Bounds.Height));
                    }
                    else if (label.doscroll && label.text == "")
                    {
                        // Without a repeat delay the truncated text comes back once, after the blank.
                        label.text = truncatedText;
                        owner.Invalidate(new Rectangle(0, label.Bounds.Y, originalWidth + 10, label.Bounds.Height));
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            /// <summary>Ends the scrolling for good: the label's section was cleared.</summary>
            internal void Stop()
            {
                timer.Dispose();
            }

            /// <summary>
            /// Sets the label text and decides whether it fits. Text that is too wide is truncated
            /// with "..." and scrolling is armed. With forced=true the call comes from a timer tick
            /// and only advances or ends the scroll cycle. A null value, or text equal to the
            /// current text, is ignored. Any exception is logged rather than rethrown.
            /// </summary>
            internal void setText(string value, bool forced)
            {
                try
                {
                    if (value == null || label.text == value)
                        return;
                    // A non-forced set of the same full text that is already scrolling would
                    // restart the cycle and flicker, so it is skipped. The empty string is exempt
                    // from this check.
                    if (value == fullText && value != "" && !forced)
                        return;

                    // The current bounds are taken as the baseline for sliding. Callers must not
                    // invoke this while a slide has widened the label, or the widened bounds
                    // become the new baseline. Slide mode clears scrolling just below so the
                    // bounds are reset first.
                    originalWidth = label.Bounds.Width;
                    originalX = label.Bounds.X;
                    label.text = value;
                    label.Draw = true;
                    // This Graphics is used only for measuring text. It is disposed at the end of
                    // the try, and an exception before that point skips the dispose.
                    Graphics graphics = owner.CreateGraphics();
                    if (slideMode)
                    {
                        scrolling = false;
                        label.doscroll = false;
                    }
                    currentX = originalX;
                    currentWidth = originalWidth;
                    label.Bounds.X = currentX;
                    label.Bounds.Width = currentWidth;
                    textWidth = CFTools.MeasureString(graphics, label.text, label.Font).Width;

                    if (textWidth > label.Bounds.Width)
                    {
                        // A forced call with text that is still too wide changes nothing, so
                        // marquee ticks keep shortening the string until it fits.
                        if (!forced)
                        {
                            string shortened = "";
                            timer.Interval = 350;
                            // Characters are added until the prefix plus "...   " would reach the
                            // label width. The extra spaces leave room so that the final "..." is
                            // not clipped.
                            for (int i = 0; i < label.text.Length; i++)
                            {
                                if (CFTools.MeasureString(graphics, shortened + "...   ", label.Font).Width >= label.Bounds.Width)
                                    break;
                                shortened += label.text[i];
                            }
                            fullText = label.text;
                            truncatedText = shortened.Trim() + "...";
                            // Slide mode first shows the truncated text, and the slide timer later
                            // reveals fullText. Marquee mode shows the whole text plus a six-space
                            // gap and scrolls it.
                            label.text = slideMode ? truncatedText : label.text.Trim() + "      ";
                            label.doscroll = true;
                            scrolling = true;
                        }
                    }
                    else if (forced && scrolling && (label.text == " " || pauseSeconds == 0))
                    {
                        if (pauseSeconds == 0)
                        {
                            timer.Interval = 350;
                            label.text = fullText + "      ";
                        }
                        else
                        {
                            label.text = truncatedText;
                            scrolling = false;
                        }
                    }
                    else if (forced && scrolling && pauseSeconds > 0)
                    {
                        label.text = "  ";
                    }
                    else
                    {
                        // The text fits and no scroll is running, so all scroll state is cleared.
                        // Without this, a later equal text would be wrongly skipped by the
                        // fullText check.
                        truncatedText = "";
                        fullText = "";
                        label.doscroll = false;
                        scrolling = false;
                    }

                    graphics.Dispose();
                    owner.Invalidate(new Rectangle(slideMode ? 0 : label.Bounds.X, label.Bounds.Y, label.Bounds.Width + 10, label.Bounds.Height));
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Holds the skin settings for an indexer tied to an advanced list through AdvancedListID.
        /// It is data only and has no behaviour here.
        /// </summary>
        public class CFAdvancedListIndexer
        {
            /// <summary>
            /// Text to display
            /// </summary>
            public string Text;
            /// <summary>
            /// The unique ID of the advanced list indexer
            /// </summary>
            public string Name;
            /// <summary>
            /// The color to display text in
            /// </summary>
            public Color ForeColor;
            /// <summary>
            /// The color to display the shadow of the text in
            /// </summary>
            public Color SecondColor;
            public Color DisabledColor;
            /// <summary>
            /// The type of font to display text in
            /// </summary>
            public Font Font;
            /// <summary>
            /// How much should the text be offset from the left of the label bounds
            /// </summary>
            public int xoffset;
            /// <summary>
            /// How much should the text be offset from the top of the label bounds
            /// </summary>
            public int yoffset;
            /// <summary>
            /// How much space should be added between lines
            /// </summary>
            public int linespacing;
            /// <summary>
            /// Current index into the item list
            /// </summary>
            public int currentposition;
            /// <summary>
            /// Specifies if text should wrap around the label if it doesn't all fit on one line
            /// </summary>
            public bool wordWrap;
            /// <summary>
            /// The size of the indexer
            /// </summary>
            public Rectangle Bounds;
            /// <summary>
            /// The orientation of the indexer
            /// </summary>
            public CFOrientation orientation;
            /// <summary>
            /// The alignment of the indexer
            /// </summary>
            public CFLabelAlign Alignment;
            /// <summary>
            /// The CML action to perform when this indexer is pressed.
            /// </summary>
            public string CMLAction;
            /// <summary>
            /// The CML string of text that should be placed here when updated.
            /// </summary>
            public string CMLText;
            public string AdvancedListID;
            public TextCases textcase;
            public bool autosize;
            public bool enabled;


            public SkinReader pluginSkinReader;
            public CFPlugin pluginOwner;
        }
        
        public class CFButton
        {
            /// <summary>
            /// The order in which the buttons will be pressed when using the Enter key.
            /// </summary>
            public int TabIndex = 0;
            /// <summary>
            /// Text to display
            /// </summary>
            public string Text;
            /// <summary>
            /// The unique ID of the button
            /// </summary>
            public string Name;
            /// <summary>
            /// The location and size of the button
            /// </summary>
            public Rectangle Bounds;
            public Color ForeColor;
            /// <summary>
            /// The color to display the shadow of the text in
            /// </summary>
            public Color SecondColor;
            /// <summary>
            /// The type of font to display text in
            /// </summary>
            public Font Font;
            /// <summary>
            /// How much should the text be offset from the left of the button bounds
            /// </summary>
            public int xoffset;
            /// <summary>
            /// How much should the text be offset from the top of the button bounds
            /// </summary>
            public int yoffset;
            /// <summary>
            /// Raised when the button is pressed and when the user releases his/her finger
            /// </summary>
            public event MouseEventHandler SliderTick;
            /// <summary>
            /// Raised when the button is pressed and the user 'holds' his/her finger down
            /// </summary>
            public event MouseEventHandler ButtonDown;
            /// <summary>
            /// Raised when the button is pressed and the user lifts his/her finger
            /// </summary>
            public event MouseEventHandler ButtonClick;
            /// <summary>
            /// Indicator of whether a ButtonDown event is bound or not
            /// </summary>
            public bool HasDown = false;
            /// <summary>
            /// Indicator of whether a ButtonClick event is bound or not
            /// </summary>
            public bool HasClick = false;
            public int HoldTime = 0;
            public int HoldParam = 1;
            public string CMLHoldAction;
            /// <summary>
            /// Specifies if text should wrap around the label if it doesn't all fit on one line
            /// </summary>
            public bool wordWrap;
            public bool Draw;
            public bool alwaysDraw;
            public bool secondaryImageFlag;
            /// <summary>
            /// Indicator of whether this button is a slider control or not
            /// </summary>
            public bool sliderControl;
            /// <summary>
            /// Indicator of whether this slider control is enabled or not
            /// </summary>
            public bool sliderEnabled;
            /// <summary>
            /// Indicator of whether this button is enabled or not, only valid for slider controls with no slider attached
            /// </summary>
            public bool buttonEnabled;
            /// <summary>
            /// Indicator of whether this button is displaying text or not
            /// </summary>
            public bool buttonText;
            /// <summary>
            /// when this slider control is created we set its maximum and minimum limits specific to
            /// its direction e.g. horizontal and vertical limits are different, we use these limits
            /// to define whether we should allow the slider control to capture the mousemove event
            /// and to how far it can move so it does not spill outside of its parent control
            /// </summary>
            public int sliderMaxY;
            public int sliderMinY;
            public int sliderMaxX;
            public int sliderMinX;
            /// <summary>
            /// The orientation of the slider control
            /// </summary>
            public CFOrientation orientation;
            /// <summary>
            /// The alignment of the slider control. 
            /// If aligned vertically, 
            /// 		the top of the control will be the maximum value if alignment = bottom
            /// 		the bottom of the control will be the maximum value if alignment = top
            /// If aligned horizontally, 
            /// 		the left of the control will be the maximum value if alignment = right
            /// 		the right of the control will be the maximum value if alignment = left
            /// 	Note: this is only visual, irrespective of the alignment, the slider will behave the same
            /// </summary>
            public CFSliderAlignment sliderAlignment;
            /// <summary>
            /// The maximum value of the slider
            /// </summary>
            public int sliderMax;
            /// <summary>
            /// The minimum value of the slider
            /// </summary>
            public int sliderMin;
            /// <summary>
            /// The current value of the slider
            /// </summary>
            public int sliderValue;
            /// <summary>
            /// The bounds of the slider itself within the control
            /// </summary>
            public Rectangle sliderBounds;
            /// <summary>
            /// The alignment of the button
            /// </summary>
            public CFLabelAlign Alignment;
            /// <summary>
            /// The CML action to perform when this button is pressed.  If not null, all button down and click events will not be raised.
            /// </summary>
            public string CMLAction;
            /// <summary>
            /// The CML string of text that should be placed here when updated.
            /// </summary>
            public string CMLText;
            /// <summary>
            /// The system-wide unique string identifying the icon to use for this button
            /// </summary>
            public string iconId;
            /// <summary>
            /// The alignment of the icon within this button
            /// </summary>
            public CFIconAlign iconAlignment;
            /// <summary>
            /// The ratio in which to size the icon
            /// </summary>
            public double iconSizeRatio;
            /// <summary>
            /// The x-position within the bounds of this button to place the icon
            /// </summary>
            public int iconxoffset;
            /// <summary>
            /// The y-position within the bounds of this button to place the icon
            /// </summary>
            public int iconyoffset;
            /// <summary>
            /// A variable that can store a reference to an object that corresponds to related data.
            /// </summary>
            public Object Tag;
            public TextCases textcase;
            public bool dynamicButton;
            public string offimage;
            public string downimage;
            public string disabledimage;
            public string togglegroup;
            /// <summary>
            /// The background image to draw for the slider.
            /// </summary>
            public Image sliderbackground;
            /// <summary>
            /// The foreground image to draw for the slider.
            /// </summary>
            public Image sliderforeground;
            /// <summary>
            /// The off image to draw for the slider.
            /// </summary>
            public Image slideroff;
            /// <summary>
            /// The down image to draw for the slider.
            /// </summary>
            public Image sliderdown;
            public bool forcemouseup = false;
            public SkinReader pluginSkinReader;
            public CFPlugin pluginOwner;

            /// <summary>
            /// Raises ButtonClick and returns whether any handler was attached, so the caller can
            /// tell the click was handled. The same pattern is used by fireDown and fireTick.
            /// </summary>
            public bool fireClick(MouseEventArgs e)
            {
                bool ret = false;
                if (ButtonClick != null)
                {
                    ret = true;
                    ButtonClick(this, e);
                }
                return ret;
            }

            public bool fireDown(MouseEventArgs e)
            {
                bool ret = false;
                if (ButtonDown != null)
                {
                    ret = true;
                    ButtonDown(this, e);
                }
                return ret;
            }
            public bool fireTick(MouseEventArgs e)
            {
                bool ret = false;
                if (SliderTick != null)
                {
                    ret = true;
                    SliderTick(this, e);
                }
                return ret;
            }
        }

        public class CFGauge
        {

            /// <summary>
            /// The unique ID of the gauge
            /// </summary>
            public string Name;
            /// <summary>
            /// The location and size of the gauge
            /// </summary>
            public Rectangle Bounds;
            /// <summary>
            /// The location and size of the graphical part of the gauge
            /// </summary>
            public Rectangle GaugeBounds;
            /// <summary>
            /// Current position of the gauge
            /// </summary>
            public int currentposition;
            /// <summary>
            /// Max value of the position
            /// </summary>
            public int maxvalue;
            /// <summary>
            ///  Min value of the position
            /// </summary>
            public int minvalue;
            /// <summary>
            /// specifies the width of the needle in pixels
            /// </summary>
            public int needlewidth;
            /// <summary>
            /// specifies the radius of the needle in pixels
            /// </summary>
            public int needleradius;
            /// <summary>
            /// The color to display, if using gradient, represents start gradient color
            /// </summary>
            public Color color1;
            /// <summary>
            /// Represents the end gradient color
            /// </summary>
            public Color color2;
            /// <summary>
            /// Type of gradient needle
            /// </summary>
            public NeedleType needletype;
            /// <summary>
            /// Enum describes the different types of the gradient needle
            /// </summary>
            public enum NeedleType
            {
                /// <summary>
                /// Creates a flat needle
                /// </summary>
                Straight,
                /// <summary>
                /// Creates a needle that goes from color1 to 2 and then back to 1
                /// </summary>
                Raised,
                /// <summary>
                /// Creates a true gradient needle
                /// </summary>
                Arc
            };
            /// <summary>
            /// The arc start of the gauge
            /// </summary>
            public int arcstart;
            /// <summary>
            /// The angle of the arc
            /// </summary>
            public int sweep;


            public SkinReader pluginSkinReader;
            public CFPlugin pluginOwner;

            private Bitmap backdrop = null;
            /// <summary>
            /// Returns a fresh copy of a ring of thickness needlewidth and outer radius
            /// needleradius, painted in color1 on a magenta key. The caller must treat that key
            /// colour as transparent and dispose the returned bitmap. The cached original is never
            /// handed out.
            /// </summary>
            internal Bitmap Backdrop(out Color transparent)
            {
                transparent = Color.Magenta;
                // Create the background, only once
                if (backdrop == null)
                {

                    // The ring centre is placed at (needleradius, needleradius), so GaugeBounds
                    // must be at least 2 × needleradius square or the ring is clipped.
                    int x1 = needleradius;
                    int y1 = needleradius;

                    // The backdrop is built once and cached. Later changes to GaugeBounds,
                    // needleradius, needlewidth or color1 do not show until backdrop is reset to
                    // null.
                    backdrop = new Bitmap(GaugeBounds.Width, GaugeBounds.Height);
                    using (Graphics graphics = Graphics.FromImage(backdrop))
                    {
                        // Example: radius 50 and width 8 give an inner radius of 42. Filling that
                        // circle with the key colour hollows the disc into an 8 px ring.
                        int backdropNeedleRadius = needleradius - needlewidth;
                        graphics.Clear(transparent);

                        Rectangle rect1 = new Rectangle(x1 - needleradius, y1 - needleradius, needleradius * 2, needleradius * 2);
                        using (Brush brush = new SolidBrush(color1))
                        {
                            graphics.FillEllipse(brush, rect1);
                        }

                        Rectangle rect2 = new Rectangle(x1 - backdropNeedleRadius, y1 - backdropNeedleRadius, backdropNeedleRadius * 2, backdropNeedleRadius * 2);
                        using (Brush backbrush = new SolidBrush(transparent))
                        {
                            graphics.FillEllipse(backbrush, rect2);
                        }
                    }
                }

                // A copy is returned so callers may draw on or dispose it without affecting the
                // cache.
                Bitmap image = new Bitmap(backdrop.Width, backdrop.Height);
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.DrawImage(backdrop, 0, 0);
                }
                return image;
            }
            /// <summary>
            /// Draws the gauge (PaintControls): the part of the backdrop ring from arcstart to the
            /// current position, cut out by the needle polygon. Angles run clockwise on screen from
            /// three o'clock; at maxvalue the needle has swept the whole sweep.
            /// </summary>
            internal void Draw(Graphics g)
            {
                Color transparent;
                using (Bitmap ring = Backdrop(out transparent))
                {
                    int x = Bounds.X + GaugeBounds.X;
                    int y = Bounds.Y + GaugeBounds.Y;
                    float share = maxvalue == minvalue ? 0 : (float)(currentposition - minvalue) / (maxvalue - minvalue);
                    share = Math.Max(0, Math.Min(1, share));
                    // The helper counts angles anticlockwise (y up), so screen angles go in negated.
                    Point[] needle = NeedlePoints(-arcstart, -(arcstart + sweep * share), false, needleradius, x, y, needlewidth);
                    if (needle.Length < 3) return;

                    using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                    using (System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes())
                    {
                        path.AddPolygon(needle);
                        ia.SetColorKey(transparent, transparent);
                        Region clip = g.Clip;
                        g.SetClip(path, System.Drawing.Drawing2D.CombineMode.Intersect);
                        g.DrawImage(ring, new Rectangle(x, y, ring.Width, ring.Height), 0, 0, ring.Width, ring.Height, GraphicsUnit.Pixel, ia);
                        g.Clip = clip;
                    }
                }
            }
            /// <summary>
            /// used to calculate points for the cap end of the needle, handles clockwise rotation and multiple laps (>360 degrees rotation)
            /// </summary>
            /// <param name="firstangle">starting angle of the needle</param>
            /// <param name="secondangle">goal angle of the needle</param>
            /// <param name="clockwise">directions of rotation</param>
            /// <param name="ringRadius">radius of the needle ring: the centre is origin + ringRadius, the arc points lie ringRadius + 10 from it</param>
            /// <param name="orgnlx">origin x of the needle</param>
            /// <param name="orgnly">origin y of the needle</param>
            /// <param name="width">width of the needle</param>
            /// <returns>an array of points that represents the cap end of the needle</returns>
            internal static System.Drawing.Point[] NeedlePoints(float firstangle, float secondangle, bool clockwise, int ringRadius, int orgnlx, int orgnly, int width)
            {
                List<System.Drawing.Point> points = new List<System.Drawing.Point>();

                // The flag is inverted at the start, so the caller's true is handled by the
                // anticlockwise branch below.
                clockwise = !clockwise;

                int degrees;

                if (!clockwise)
                {
                    // 360 is added to the later angle so the span is never negative. Example: from
                    // 350 to 10 the sweep becomes 20 degrees rather than -340.
                    if (secondangle < firstangle) secondangle += 360;
                    degrees = (int)(secondangle - firstangle);
                }
                else
                {
                    if (firstangle < secondangle) firstangle += 360;
                    degrees = (int)(firstangle - secondangle);
                }

                try
                {
                    // The first point is the centre (origin + ringRadius), which the arc points are
                    // joined to.
                    points.Add(new Point(orgnlx + ringRadius, orgnly + ringRadius));

                    // The loop steps 20 degrees at a time, clamped to the total span, so the final
                    // point always lands exactly on the end angle. A span of 0 yields one arc
                    // point.
                    for (int i = 0; ; )
                    {
                        float angle = firstangle + (clockwise ? -1 * i : i);

                        // Degrees are converted to radians for Math.Cos and Math.Sin. Screen Y
                        // grows downwards, so the sine is subtracted.
                        double x = angle * (System.Math.PI / 180);

                        int orgnlx2 = orgnlx + ringRadius + (int)((ringRadius + 10) * (System.Math.Cos(x)));
                        int orgnly2 = orgnly + ringRadius - (int)((ringRadius + 10) * (System.Math.Sin(x)));

                        points.Add(new Point(orgnlx2, orgnly2));

                        if (i >= degrees) break;

                        i += 20;

                        i = System.Math.Min(degrees, i);
                    }
                }
                catch (Exception e)
                {
                    CFTools.writeError(e.Message, e.StackTrace);
                }

                return points.ToArray();
            }
        }

        public partial class CFLabel
        {
            internal string text;
            /// <summary>
            /// Text to display
            /// </summary>
            public string Text
            {
                get { return text; }
                // When a scroller is attached, every assignment goes through setText, which can
                // truncate the text or start scrolling. Reading Text may therefore return the
                // truncated or padded form instead of the assigned value.
                set { if (scroller != null) scroller.setText(value, false); else text = value; }
            }
            /// <summary>
            /// The unique ID of the label
            /// </summary>
            public string Name;
            /// <summary>
            /// The location and size of the label
            /// </summary>
            public Rectangle Bounds;
            /// <summary>
            /// The color to display text in
            /// </summary>
            public Color ForeColor;
            /// <summary>
            /// The color to display the shadow of the text in
            /// </summary>
            public Color SecondColor;
            /// <summary>
            /// The type of font to display text in
            /// </summary>
            public Font Font;
            /// <summary>
            /// Indicator of whether a LabelDown event is bound or not
            /// </summary>
            public bool HasDown = false;
            /// <summary>
            /// Indicator of whether a LabelClick event is bound or not
            /// </summary>
            public bool HasClick = false;
            public bool Draw;
            /// <summary>
            /// Set and cleared only by CFLabelScroller. It tells the timer ticks whether this label
            /// currently needs scrolling.
            /// </summary>
            internal bool doscroll = false;
            /// <summary>
            /// The alignment of the text within the label
            /// </summary>
            public CFLabelAlign Alignment;
            /// <summary>
            /// The CML action to perform when this label is pressed.  If not null, all events will not be raised.
            /// </summary>
            public string CMLAction;
            /// <summary>
            /// The CML string of text that should be placed here when updated.
            /// </summary>
            public string CMLText;
            /// <summary>
            /// Specifies in milliseconds how long the button should be held before firing a CML action if it has been set.
            /// </summary>
            public int HoldTime = 0;
            /// <summary>
            /// The amount of time in between button events before initiating an action
            /// </summary>
            public int HoldParam = 1;
            /// <summary>
            /// The CML action to perform when this label is being held down.
            /// </summary>
            public string CMLHoldAction;
            /// <summary>
            /// Specifies if text should wrap around the label if it doesn't all fit on one line
            /// </summary>
            public bool wordWrap;
            private MouseEventHandler onDown;
            private MouseEventHandler onClick;
            /// <summary>
            /// The identifier of the icon to be displayed in conjunction with this label
            /// </summary>
            public string iconId;
            /// <summary>
            /// The alignment of the icon in relation to the text
            /// </summary>
            public CFIconAlign iconAlignment;
            /// <summary>
            /// The x-position of the icon in relation to its alignment
            /// </summary>
            public int iconxoffset;
            /// <summary>
            /// The y-position of the icon in relation to its alignment
            /// </summary>
            public int iconyoffset;
            /// <summary>
            /// The case of the text within the label
            /// </summary>
            public TextCases textcase;
            /// <summary>
            /// Indicates whether the label is enabled or not.  If not enabled, previous text is maintained, but changes to text are ignored.
            /// </summary>
            public bool labelEnabled;
            /// <summary>
            /// Indicates whether or not to autosize the label to avoid wordwrap issues
            /// </summary>
            public bool autosize;
            /// <summary>
            /// If autosizing, indicates the minumum that autosizing is allowed to size the label (as a divisor of the original size)
            /// </summary>
            public float autosizemin;
            /// <summary>
            /// In conjunction with autosize, tells CF if we should trim the text to fit bounds or not
            /// </summary>
            public bool trimming;
            /// <summary>
            /// The SkinReader object who's skin has this control
            /// </summary>
            public SkinReader pluginSkinReader;
            /// <summary>
            /// The VallezaPlugins object who's control this is
            /// </summary>
            public CFPlugin pluginOwner;
            /// <summary>
            /// Null when the label does not scroll; the Text setter then stores the value directly.
            /// </summary>
            internal CFLabelScroller scroller;
            /// <summary>
            /// Raised when the label is pressed and the user 'holds' his/her finger down
            /// </summary>
            public event MouseEventHandler LabelDown
            {
                // A lock-free add: the new delegate is built from a snapshot and swapped in only
                // if onDown still holds that snapshot, retrying otherwise. This way concurrent
                // subscribers cannot drop each other's handlers.
                add
                {
                    MouseEventHandler save;
                    MouseEventHandler temp;
                    save = onDown;
                    do
                    {
                        temp = save;
                        MouseEventHandler want = (MouseEventHandler)Delegate.Combine(temp, value);
                        save = System.Threading.Interlocked.CompareExchange(ref onDown, want, temp);
                    }
                    while ((object)save != temp);
                }
                // Uses the same compare-and-swap retry as add. Removing a handler that was never
                // added leaves the list unchanged.
                remove
                {
                    MouseEventHandler save;
                    MouseEventHandler temp;
                    save = onDown;
                    do
                    {
                        temp = save;
                        MouseEventHandler want = (MouseEventHandler)Delegate.Remove(temp, value);
                        save = System.Threading.Interlocked.CompareExchange(ref onDown, want, temp);
                    }
                    while ((object)save != temp);
                }
            }

        }        

        public class CFPictureBox
        {

            /// <summary>
            /// The unique ID of the picture box
            /// </summary>
            public string Name;
            /// <summary>
            /// The location and size of the picture box
            /// </summary>
            public Rectangle Bounds;
            /// <summary>
            /// The image to display
            /// </summary>
            public Image Image;
            public bool pbEnabled;
            /// <summary>
            /// Raised when the image is pressed and the user 'holds' his/her finger down
            /// </summary>
            public event MouseEventHandler PictureBoxDown;
            /// <summary>
            /// Raised when the image is pressed and the user lifts his/her finger
            /// </summary>
            public event MouseEventHandler PictureBoxClick;
            public bool Draw;
            /// <summary>
            /// Indicator of whether a PictureBoxDown event is bound or not
            /// </summary>
            public bool HasDown = false;
            /// <summary>
            /// Indicator of whether a PictureBoxClick event is bound or not
            /// </summary>
            public bool HasClick = false;
            /// <summary>
            /// The CML action to perform when this button is pressed.  If not null, all events will not be raised.
            /// </summary>
            public string CMLAction;
            /// <summary>
            /// Specifies in milliseconds how long the button should be held before firing a CML action if it has been set.
            /// </summary>
            public int HoldTime = 0;
            /// <summary>
            /// The amount of time in between button events before initiating an action
            /// </summary>
            public int HoldParam = 1;
            /// <summary>
            /// The CML action to perform when this label is being held down.
            /// </summary>
            public string CMLHoldAction;
            /// <summary>
            /// Indicates if this is a background picture box or not
            /// </summary>
            public bool IsBackground = false;
            /// <summary>
            /// The color key to use when drawing the image of a background image box
            /// </summary>
            public Color ColorKey;
            public SkinReader pluginSkinReader;
            public CFPlugin pluginOwner;

            /// <summary>
            /// Unlike CFButton.fireClick, this does not report whether a handler ran.
            /// </summary>
            public void fireClick(MouseEventArgs e)
            {
                if (this.PictureBoxClick != null)
                    this.PictureBoxClick(this, e);

            }

            public void fireDown(MouseEventArgs e)
            {
                if (this.PictureBoxDown != null)
                    this.PictureBoxDown(this, e);
            }
        }

        /// <summary>
        /// Holds the data for a row or column of positioncount indicator images, with
        /// currentposition marking the active one. It has no behaviour of its own.
        /// </summary>
        public class CFPositionIndicator
        {

            /// <summary>
            /// The unique ID of the position indicator
            /// </summary>
            public string Name;
            /// <summary>
            /// The location and size of the position indicator
            /// </summary>
            public Rectangle Bounds;
            /// <summary>
            /// The location and size of the graphical part of the position indicator
            /// </summary>
            public Rectangle indicatorImageBounds;
            /// <summary>
            /// Current position of the position indicator
            /// </summary>
            public int currentposition;
            /// <summary>
            /// Number of total positions
            /// </summary>
            public int positioncount;
            /// <summary>
            ///  Offset of pixels to start placing indicators
            /// </summary>
            public int offset;
            /// <summary>
            /// The orientation of the position indicator
            /// </summary>
            public CFOrientation orientation;
            /// <summary>
            /// The CML action to perform when this indicator is pressed.
            /// </summary>
            public string CMLAction;
            /// <summary>
            /// The alignment of the indicator position
            /// </summary>
            public CFPositionIndicatorAlign alignment;
            /// <summary>
            /// The image to use for the off indicator
            /// </summary>
            public Image offimage;
            /// <summary>
            /// The image to use for the down indicator
            /// </summary>
            public Image downimage;
            /// <summary>
            /// The image to use for the disabled indicator
            /// </summary>
            public Image disabledimage;
            public SkinReader pluginSkinReader;
            public CFPlugin pluginOwner;
        }

        #endregion

    }
}
