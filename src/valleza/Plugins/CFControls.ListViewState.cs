using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace valleza.Plugins
{
    public partial class CFControls
    {
        public partial class CFListView : CFListViewPanel
        {
            /// <summary>
            /// Creates an empty list: Init creates the item lists and timers and reads the
            /// throw-scrolling settings.
            /// </summary>
            public CFListView()
            {
                Init();
            }

            /// <summary>
            /// The 2000 ms highlight timer ran out: the keyboard highlight ends.
            /// </summary>
            private void esyNI3rX2(object sender, EventArgs e)
            {
                eSLYLcvU7F.Enabled = false;
                eSWIdul0w = false;
                this.Invalidate();
            }

            #region State named in three generations (one storage, the other names over it)
            // Items: items (storage), ekoQdXkYT, _itmViewItems.
            private ArrayList ekoQdXkYT { get { return items; } set { items = value; } }
            private ArrayList _itmViewItems { get { return items; } set { items = value; } }
            // Selected index: selectedindex (storage), e3YwJXYGr, SimpleLVI.
            private int e3YwJXYGr { get { return selectedindex; } set { selectedindex = value; } }
            private int SimpleLVI { get { return selectedindex; } set { selectedindex = value; } }
            // Top line: topitem (storage), es69ja27u, offSet.
            private int es69ja27u { get { return topitem; } set { topitem = value; } }
            private int offSet { get { return topitem; } set { topitem = value; } }
            // Row height: itemheight (storage), eC9l7UOms, itemHeight.
            private int eC9l7UOms { get { return itemheight; } set { itemheight = value; } }
            private int itemHeight { get { return itemheight; } set { itemheight = value; } }
            // Visible lines: visibleitems (storage), eBu0b0veK, listDisplayCount.
            private int eBu0b0veK { get { return visibleitems; } set { visibleitems = value; } }
            private int listDisplayCount { get { return visibleitems; } set { visibleitems = value; } }
            // Row icons: listimages / fblistimages (storage), imageIcons / fbImageIcons.
            private ArrayList imageIcons { get { return listimages; } set { listimages = value; } }
            private ArrayList fbImageIcons { get { return fblistimages; } set { fblistimages = value; } }
            // The 350 ms paging timer: pagingTimer (storage), eCDYHrHdNy.
            private Timer eCDYHrHdNy { get { return pagingTimer; } set { pagingTimer = value; } }
            // The component container: components (storage), e5DB5yUh3.
            private Container e5DB5yUh3 { get { return components; } set { components = value; } }
            // Throw scrolling in progress and its 50 ms timer: throwing / throwtimer (storage).
            private bool ej9zZpjJm { get { return throwing; } set { throwing = value; } }
            private Timer eQXjVT9SK { get { return throwtimer; } set { throwtimer = value; } }
            // The last press (drag anchor): lastMouseArgs (storage), eMmfAxxli.
            private MouseEventArgs eMmfAxxli { get { return lastMouseArgs; } set { lastMouseArgs = value; } }
            // Selection bar colour (SelectBarColor): selectmainbarcolor (storage), eZRKOPpCy.
            private Color selectmainbarcolor;
            private Color eZRKOPpCy { get { return selectmainbarcolor; } set { selectmainbarcolor = value; } }
            // Quick-search letter shown over the list: SimplePicture (storage), ePssrITpU.
            private string SimplePicture;
            private string ePssrITpU { get { return SimplePicture; } set { SimplePicture = value; } }
            // Cached art-browse background: artworkbackground (storage), ehxUU163g.
            private Bitmap artworkbackground;
            private Bitmap ehxUU163g { get { return artworkbackground; } set { artworkbackground = value; } }
            // One paint that rebuilds the background: updatedisplay (storage), eFt3NqFQr.
            private bool updatedisplay;
            private bool eFt3NqFQr { get { return updatedisplay; } set { updatedisplay = value; } }
            // Art grid mode (ArtBrowse): artworkGrid (storage), eYG4RsDpq.
            private bool artworkGrid;
            private bool eYG4RsDpq { get { return artworkGrid; } set { artworkGrid = value; } }
            // Grid columns and rows (ArtColumns, ArtRows): displayitemcount / gridRowCount (storage).
            private int displayitemcount;
            private int gridRowCount;
            private int eLHpWSYp5 { get { return displayitemcount; } set { displayitemcount = value; } }
            private int e5xCh0w01 { get { return gridRowCount; } set { gridRowCount = value; } }
            // Width and height ratios (WidthRatio, HeightRatio): scaleWidth / scaleHeight (storage).
            private double scaleWidth = 1;
            private double scaleHeight = 1;
            private double eEyrq1HFR { get { return scaleWidth; } set { scaleWidth = value; } }
            private double eVLvKkZr2 { get { return scaleHeight; } set { scaleHeight = value; } }
            // Art cell size (ArtSize): DisplayRect (storage), eleD5HBj6.
            private Rectangle DisplayRect;
            private Size eleD5HBj6 { get { return DisplayRect.Size; } set { DisplayRect.Size = value; } }
            // Spacer under the art (ArtSpacerSize): noImageScaleWidth (storage), eE8cYaO9y.
            private int noImageScaleWidth;
            private int eE8cYaO9y { get { return noImageScaleWidth; } set { noImageScaleWidth = value; } }
            // Art caption font (ArtFont): GridSmallFont (storage), ef25E3b2t.
            private Font GridSmallFont;
            private Font ef25E3b2t { get { return GridSmallFont; } set { GridSmallFont = value; } }
            // The events: the field-like events of CFControls.2.cs, under the names that raise them.
            private EventHandler eRJY5LPmUp { get { return SingleClick; } set { SingleClick = value; } }
            private EventHandler egiYDk61CQ { get { return DoubleClick; } set { DoubleClick = value; } }
            private EventHandler eHvYP71k9Y { get { return SelectedIndexChanged; } set { SelectedIndexChanged = value; } }
            private EventHandler eOVYvDgkRB { get { return EndofList; } set { EndofList = value; } }
            private KeyEventHandler ebeYXxgR1V { get { return ListKeyDown; } set { ListKeyDown = value; } }
            private KeyEventHandler eaGYrEhXyX { get { return ListKeyUp; } set { ListKeyUp = value; } }
            #endregion

            #region State named only once
            // Flags behind NewList, RotatePicture, PictureMode, SingleClickAlways, DisableKeyJump
            // and PaintHighlightOverride.
            private bool ex9VqVZej;
            private bool emskX8tL9;
            private bool eXndkocAu;
            private bool emWbvPrxm;
            private bool ePMAQR41K;
            private bool eIReQ8amc;
            // Keyboard highlight active (set by key and wheel navigation).
            private bool eSWIdul0w;
            // A page jump snaps the selection to the page top.
            private bool epjPa2Cxy;
            // Wrap at the list ends: armed, and enabled.
            private bool eyLYbv1X1G;
            private bool eliinDKdm;
            // Dragging; throw-detect window open; throw stopping; scroll direction (true = forward).
            private bool e0CGtMyb5;
            private bool ejFOYDvuE;
            private bool es2Y2DPwmg;
            private bool esYYYZajof;
            // Timers: key search, quick search, edge repeat (600 ms each), throw check, highlight.
            private Timer eXXETBlhs;
            private Timer eooZgftre;
            private Timer eMkyGkuoE;
            private Timer ehtRRXKbO;
            private Timer eSLYLcvU7F;
            // Back history, and a second list.
            private ArrayList e1QqpNYLS;
            private ArrayList eQfFvIeq7;
            // Selection offset in view; pressed row relative to the top (-1 none, -2 above,
            // -3 below); RowSize.
            private int etD7KFlsr;
            private int eITgJNKs3;
            private int e0lXq9ohD;
            // SelectBarTransparency, SelectBarFontColor, SelectHighlightText, Skin.
            private int e6KTcMLX3;
            private Color eCVSPPQ7x;
            private string emcJ47Fux;
            private string eV4YWE1PRL;
            private float[] ewoMgGADs;
            // Typed key-search text; press Y; last Y.
            private string ePfaBCjR2;
            private int eFKYNprUmP;
            private int esxYhlhOx8;
            // Settings from throwscrolling.xml: QUICKSEARCH, ENABLED, CHECKINTERVAL, CLICKPAUSE,
            // THROWDETECT, MOUSEMOVECHANGE, SPEED1 to SPEED6, STOPSPEED.
            private bool eteYxU1F86;
            private bool e2FY8jCuEY;
            private int ehLY6oJcar;
            private int eFLYmCwrw4;
            private int ewBYi1QZKt;
            private int ecHYnhc6Lp;
            private int eWUYtH11fy;
            private int exYYVLrxnp;
            private int eLwY4iRCst;
            private int eNiYkbpxma;
            private int eAnYdZG7Ay;
            private int eJ6YIQBv0R;
            private int ee3Ye4S4N7;
            // Art grid drawing state of RenderPaint.
            private bool grid_showArtwork;
            private bool grid_showMusicText;
            private bool grid_mainBarDisplayed;
            private bool grid_mainBarHasInfo;
            private object singleMainBar;
            /// <summary>
            /// When true, local cover files (a video's .jpg, the ffmpeg frame) are ignored and a
            /// video gets the skin's VideoArt icon.
            /// </summary>
            public bool IgnoreLocalCover;
            #endregion
        }
    }
}
