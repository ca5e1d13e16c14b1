/*
 * Adds parts of the nested CFControls classes: click plumbing for CFLabel, a panel that can
 * capture the screen area under itself and pull focus back to a parent form, a list item record, a
 * label that paints only a translucent colour fill, and the methods and state of CFListView.
 * CFListView keeps CFListViewItem objects in ArrayLists. CheckItem flips an item's Checked flag,
 * repaints and then raises CheckItemChanged. startPaging pages once at once and arms pagingTimer,
 * and stopPaging disarms it. Three static switches set through the enable methods are shared by
 * every CFListView instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using CFControlsExtender.Listview;

namespace valleza.Plugins
{
    public partial class CFControls
    {

        public partial class CFLabel
        {
            public event MouseEventHandler LabelClick
            {
                // Subscribers are stored in the onClick delegate, which fireClick and makesound
                // both read, so the event and those methods always see the same handler list.
                add { onClick += value; }
                remove { onClick -= value; }
            }

            public void fireClick(MouseEventArgs e)
            {
                // Copying the delegate to a local first means a handler removed between the null
                // check and the call cannot leave a null to invoke.
                MouseEventHandler handler = onClick;
                if (handler != null)
                    handler(this, e);
            }

            /// <summary>
            /// Raises the handlers held in onDown with this label as sender, and does nothing when
            /// none are attached.
            /// </summary>
            public void fireDown(MouseEventArgs e)
            {
                MouseEventHandler handler = onDown;
                if (handler != null)
                    handler(this, e);
            }

            /// <summary>
            /// True when a click handler is attached and HasClick is true, or when CMLAction holds
            /// a non-empty string. For example, no handlers and CMLAction "x" gives true. The null
            /// test comes before the empty-string test, so a null CMLAction counts as absent.
            /// </summary>
            public bool makesound() { if ((onClick != null && HasClick == true) || (CMLAction != null && CMLAction != "")) { return true; } return false; }
        }

        public class CFPanel : System.Windows.Forms.Panel
        {
            Form parentForm;
            Image prerender = null;
            bool parentfocus = false;
            bool prerenderPreviousImage = false;

            /// <summary>
            /// Does nothing unless PreRenderPreviousImage is true. Otherwise PreRender is replaced
            /// with a new bitmap of the screen pixels the panel covers at the moment of the call.
            /// </summary>
            public void ControlSnapShot()
            {
                if (prerenderPreviousImage == true)
                {
                    // The bitmap takes the panel's own width and height, so the capture matches
                    // the panel one to one.
                    Bitmap screenCapture = new Bitmap(this.Bounds.Width, this.Bounds.Height);
                    Graphics g = Graphics.FromImage(screenCapture);
                    // Copies the on-screen pixels under the panel into the bitmap (a straight
                    // source copy from the screen, as a BitBlt with SRCCOPY from the screen DC).
                    // Bounds are relative to the parent, so the panel's screen position is taken.
                    g.CopyFromScreen(this.PointToScreen(Point.Empty), Point.Empty, this.Bounds.Size);
                    // Only the Graphics is released here. The bitmap stays alive, because it is
                    // kept as the prerendered image.
                    g.Dispose();

                    prerender = screenCapture;
                }
            }

            public Image PreRender
            {
                get { return prerender; }
                set { prerender = value; }
            }

            public Form ParentForm
            {
                get { return parentForm; }
                set { parentForm = value; }
            }

            public bool ParentFocus
            {
                get { return parentfocus; }
                set { parentfocus = value; }
            }

            public bool PreRenderPreviousImage
            {
                get { return prerenderPreviousImage; }
                set { prerenderPreviousImage = value; }
            }

            // Gives the focus back to the parent form when ParentFocus is set.
            protected override void WndProc(ref Message m)
            {
                // The message is processed normally first. After that, every message the panel
                // receives, not only clicks, moves focus to parentForm while ParentFocus is true
                // and a form is set.
                base.WndProc(ref m);

                if (parentForm != null && this.parentfocus == true)
                {
                    parentForm.Focus();
                }
            }
        }

        /// <summary>
        /// Adds no members, so it behaves exactly like a PictureBox under its own type name.
        /// </summary>
        public class CFPictureBox2 : System.Windows.Forms.PictureBox
        {
        }

        /// <summary>
        /// A plain data record for one list row. The attribute lets it go through binary
        /// serialization along with its public fields.
        /// </summary>
        [Serializable()]
        public class CFListViewItem
        {
            public bool Checked;
            public bool IsDir;
            public int ImageIndex;
            /// <summary>
            /// Set only by the constructor that takes an array. That constructor leaves ImageIndex
            /// at its default of 0, not -1.
            /// </summary>
            public int[] ImageIndexArray;
            public string Text;
            public string Value;
            /// <summary>
            /// Carries an arbitrary object with the row. It is filled only by the two constructors
            /// that take qr.
            /// </summary>
            public object qResult;
            public bool fbimages = false;

            /// <summary>
            /// Leaves every field at its default, so IsDir is false and ImageIndex is 0. The other
            /// constructors default IsDir to true and ImageIndex to -1.
            /// </summary>
            public CFListViewItem() {}

            /// <summary>
            /// new CFListViewItem("A", "B") yields ImageIndex -1, Checked false, IsDir true and no
            /// fb images.
            /// </summary>
            public CFListViewItem(string Text, string Value)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = -1;
                this.Checked = false;
                this.IsDir = true;
                this.fbimages = false;
            }

            public CFListViewItem(string Text, string Value, bool IsDir)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = -1;
                this.Checked = false;
                this.IsDir = IsDir;
                this.fbimages = false;
            }

            public CFListViewItem(string Text, string Value, int ImageIndex, bool IsDir)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = ImageIndex;
                this.Checked = false;
                this.IsDir = IsDir;
                this.fbimages = false;
            }

            public CFListViewItem(string Text, string Value, int ImageIndex, bool IsDir, bool fbimg)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = ImageIndex;
                this.Checked = false;
                this.IsDir = IsDir;
                this.fbimages = fbimg;
            }
            public CFListViewItem(string Text, string Value, int ImageIndex, bool IsDir, object qr)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = ImageIndex;
                this.Checked = false;
                this.IsDir = IsDir;
                this.qResult = qr;
                this.fbimages = false;
            }
            public CFListViewItem(string Text, string Value, int[] ImageIndexArray, bool IsDir, object qr)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndexArray = ImageIndexArray;
                this.Checked = false;
                this.IsDir = IsDir;
                this.qResult = qr;
                this.fbimages = false;
            }
        }

        // Adds the given rectangle to the graphics path and builds a region from that path; the
        // caller disposes it, which releases the region.
        public class CFListRegion : IDisposable
        {
            private Region m_rgRegion = null;

            /// <summary>
            /// The rectangle is added to the caller's path, not a copy of it. The caller can then
            /// fill the same path, as OnPaintBackground does.
            /// </summary>
            public CFListRegion(Rectangle pi_oBaseRect, ref GraphicsPath pi_oGP)
            {
                pi_oGP.AddRectangle(pi_oBaseRect);

                this.m_rgRegion = new Region(pi_oGP);
            }

            public void Dispose()
            {
                // No null check is needed, because the constructor always assigns the region.
                m_rgRegion.Dispose();
            }

        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public class CFListViewPanel : Label
        {
            /// <summary>
            /// The parent shows through wherever nothing is painted, because the back colour is
            /// transparent. The fill defaults to steel blue at alpha 200.
            /// </summary>
            public CFListViewPanel()
            {
                this.m_iTransparency = 200;
                this.m_oFillColor = Color.SteelBlue;
                this.BackColor = Color.Transparent;
            }

            /// <summary>
            /// Left empty so the Label's text is never drawn. The only visible output is the
            /// background fill.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
            }

            /// <summary>
            /// Replaces the base background painting entirely. Any exception is logged through
            /// CFTools.writeError rather than passed to the caller.
            /// </summary>
            protected override void OnPaintBackground(PaintEventArgs e)
            {
                try
                {
                    // At transparency 0 nothing is drawn, and the control is fully see-through.
                    if (this.m_iTransparency > 0)
                    {
                        // The fill colour gets the transparency value as its alpha. For example,
                        // 200 gives about 200/255, or 78 percent, opacity over what lies beneath.
                        Color newColor = System.Drawing.Color.FromArgb(m_iTransparency, this.m_oFillColor);
                        Rectangle fillRectangle = new Rectangle(0, 0, this.Size.Width, this.Size.Height);
                        GraphicsPath graphicsPath = new GraphicsPath();
                        Graphics drawingArea = e.Graphics;

                        SolidBrush brush = new SolidBrush(newColor);

                        // Constructing the region adds fillRectangle to graphicsPath, and that is
                        // what gives FillPath a shape to fill.
                        CFListRegion cfregion = new CFListRegion(fillRectangle, ref graphicsPath);

                        drawingArea.FillPath(brush, graphicsPath);
                        brush.Dispose();
                        cfregion.Dispose();
                        graphicsPath.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            #region Accessors
            /// <summary>
            /// Writes straight to Control.Visible. The hiding Visible property below routes its
            /// setter through here.
            /// </summary>
            private void setVisibility(bool pi_bIsVisible)
            {
                base.Visible = pi_bIsVisible;
            }
            #endregion Accessors


            #region Mutators
            public Color FillColor
            {
                get { return this.m_oFillColor; }
                set
                {
                    this.m_oFillColor = value;

                    // Invalidating makes the new colour appear on the next paint without waiting
                    // for some other redraw.
                    this.Invalidate();
                }
            }

            public int Transparency
            {
                get { return this.m_iTransparency; }
                set
                {
                    // Values outside 0 to 255 are silently ignored and the old value kept. For
                    // example, setting 300 after the default leaves 200.
                    if (value >= 0 && value <= 255)
                    {
                        this.m_iTransparency = value;

                        this.Invalidate();
                    }
                    else
                        return;
                }
            }

            /// <summary>
            /// Hides the inherited Visible, while both getter and setter still act on the base
            /// property.
            /// </summary>
            public new bool Visible
            {
                get { return base.Visible; }
                set { this.setVisibility(value); }
            }
            #endregion Mutators


            private Color m_oFillColor;
            private int m_iTransparency;
        }

        public class CFAdvancedList : CFControlsExtender.Listview.ThrowScrollListview
        {
        }
        
        public partial class CFListView : CFListViewPanel
        {             
            #region Properties
            /// <summary>
            /// These three flags are static, so a change made through the enable methods applies to
            /// every CFListView at once.
            /// </summary>
            internal static bool liifdevice = false;
            internal static bool throwscroll = false;
            private static bool videoart = false;

            #endregion
			
            #region Events

            #region CheckItemChanged
            public event EventHandler CheckItemChanged = null;
            #endregion
            #region DoubleClick
            public event EventHandler DoubleClick = null;           
            #endregion
			#region SingleClick
			public event EventHandler SingleClick = null;
			#endregion
			#region SelectedIndexChanged
			public event EventHandler SelectedIndexChanged = null;
			#endregion
            #region ListKeyDown
            public event KeyEventHandler ListKeyDown = null;
            #endregion
            #region ListKeyUp
            public event KeyEventHandler ListKeyUp = null;
            #endregion
            #region EndOfList
            public event EventHandler EndofList = null;
            #endregion
			

			#endregion

            #region Methods

            #region clearClickEvents
            /// <summary>
            /// Drops every subscriber of SingleClick and DoubleClick. Other events keep their
            /// handlers.
            /// </summary>
            public void clearClickEvents()
            {
                this.SingleClick = null;
                this.DoubleClick = null;
            }
            #endregion

            #region enableRollOver
            public static void enableRollOver(bool rollover)
            {
                liifdevice = rollover;
            }
            #endregion
            #region enableThrowScrolling
            public static void enableThrowScrolling(bool throwscrolling)
            {
                throwscroll = throwscrolling;
            }
            #endregion
            #region enableVideoArt
            public static void enableVideoArt(bool enablevideoart)
            {
                videoart = enablevideoart;
            }
            #endregion
                      
            #region startPaging
            public void startPaging(PagingDirection direction)
            {
                // The direction is stored so that pagingTimerTick can repeat the same move.
                pagingDirection = direction;

                switch (pagingDirection)
                {
                    case PagingDirection.DOWN:
                        pageDown();
                        break;
                    case PagingDirection.UP:
                        pageUp();
                        break;
                }

                // The first repeat waits 1250 ms. pagingTimerTick then shortens the interval to
                // 350 ms, so a held paging action starts slowly and then speeds up.
                pagingTimer.Interval = 1250;
                pagingTimer.Enabled = true;
            }
            #endregion

            #region stopPaging
            public void stopPaging()
            {
                // Only stops the timer. pagingDirection keeps its last value until the next
                // startPaging.
                pagingTimer.Enabled = false;
            }
            #endregion

            #region pagingTimerTick
            private void pagingTimerTick(object sender, EventArgs e)
            {
                switch (pagingDirection)
                {
                    case PagingDirection.DOWN:
                        pageDown();
                        break;
                    case PagingDirection.UP:
                        pageUp();
                        break;
                }

                 // Setting the interval on every tick keeps the faster rate once paging is under
                 // way.
                 pagingTimer.Interval = 350;
            }
            #endregion            

            #region SingleClickTimer1Tick
            void SingleClickTimer1Tick(object sender, EventArgs e)
            {
                // singleclicked is cleared only when a SingleClick subscriber exists. clicktimer1
                // is turned off in every case, so this handler acts as a one-shot.
                if (SingleClick != null && singleclicked == true)
                {
                    singleclicked = false;                    
                }
                clicktimer1.Enabled = false;
                // Repaints so that any look tied to the click state can be redrawn once the timer
                // ends.
                this.Invalidate();
            }
            #endregion

            public System.Collections.ArrayList ListImages
            {
                get { return listimages; }
                set { listimages = value; }
            }

            public System.Collections.ArrayList FBListImages
            {
                get { return fblistimages; }
                set { fblistimages = value; }
            }

            /// <summary>
            /// Sets resetpaging with item and offset zero, empties Items and requests a repaint.
            /// </summary>
            public void ClearList()
            {
                resetpaging = true;
                resetitem = 0;
                resetoffset = 0;
                Items.Clear();
                this.Invalidate();
            }

            public void CheckItem(int pi_iIndex)
            {
                try
                {
                    // An index below 0 or not below items.Count is ignored. For example, index 3
                    // on a three-item list changes nothing and raises no event.
                    if (pi_iIndex >= 0 && pi_iIndex < items.Count)
                    {
                        ((CFListViewItem)items[pi_iIndex]).Checked = (!((CFListViewItem)items[pi_iIndex]).Checked);

                        // The repaint is requested before CheckItemChanged is raised, and handlers
                        // already see the flipped Checked value.
                        this.Invalidate();

                        if (CheckItemChanged != null)
                            CheckItemChanged(this, new EventArgs());
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            /// <summary>
            /// Frees the components container when disposing is true and it exists, then lets the
            /// base control release its own resources.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            #endregion
			
            bool movedown;
			int item, oldItem;
			ArrayList items, itemboundaries, itemheights, listimages, fblistimages;
			bool firstmove;
			int initialOffset;
            MouseEventArgs lastMouseArgs;

			Color currentColor, currentTextColor;

			/// <summary>
			/// Set up and started by startPaging, and stopped by stopPaging. Its interval moves
			/// between 1250 and 350 ms.
			/// </summary>
			Timer pagingTimer;
            Timer clicktimer = null;
            Timer clicktimer1 = null;
            Timer clicktimer2 = null;
            Timer scrolltimer = null;
            Timer throwtimer = null;
            Timer redrawtimer = null;
			
            String cglpath = null;
			String cgldefault = null;
			String defachar = null;
            String emptytext = null;
            Bitmap defaimg = null;

            /// <summary>
            /// The last direction passed to startPaging. Both startPaging and pagingTimerTick read
            /// it to pick pageDown or pageUp.
            /// </summary>
            PagingDirection pagingDirection;

            bool maxiteminview = true;
            bool checkboxes = false;
            bool ischeckboxlist = false;
            bool fullFormatting = false;
            bool fastscroll = false;
            bool resetpaging = false;
            bool itemTappable = false;
            bool drawingBegun = false;
            bool simple = false;
            /// <summary>
            /// Cleared by SingleClickTimer1Tick, and only when a SingleClick handler exists.
            /// </summary>
            bool singleclicked = false;
            bool ctheight = false;
            bool upperListReached = false;
            bool lowerListReached = false;
            bool customfont = false;
            bool throwing = false;
            bool listended = false;

            int MAXY;
            int scrolldiff;
            int resetitem;                        
            int resetoffset;
            int userFontHeight = 20;
            int itemheight;
            int checkboxsize;
            int oldmousey;
            int selectedindex;
            int lastindexselected;
            int userselectedindex;
            int topitem;
            int visibleitems;
            int totalheight;
            int throwvelocity;
            int throwdistance;
            int scrolloffset;
            int textoffset;
            int imageoffset;
            int imagesize;
            int columncount;
            double pagingDistance;
            double pagingDistancePerCallback;

            Size textsize;
            Font userfont;
            float[] columnwidths;

            /// <summary>
            /// A public field rather than a property, so setting it does not repaint the list by
            /// itself.
            /// </summary>
            public TextCases textcase;

            /// <summary>
            /// Released in Dispose when disposing is true.
            /// </summary>
            private System.ComponentModel.Container components = null;

		}
        }
}
