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
            private void HighlightTimer_Tick(object sender, EventArgs e)
            {
                highlightTimer.Enabled = false;
                highlightActive = false;
                this.Invalidate();
            }

            #region Storage, and the names the paint code reads some of it by
            // Items: items, also read as _itmViewItems.
            private ArrayList _itmViewItems { get { return items; } set { items = value; } }
            // Selected index: selectedindex, also read as SimpleLVI.
            private int SimpleLVI { get { return selectedindex; } set { selectedindex = value; } }
            // Top line: topitem, also read as offSet.
            private int offSet { get { return topitem; } set { topitem = value; } }
            // Row height: itemheight, also read as itemHeight.
            private int itemHeight { get { return itemheight; } set { itemheight = value; } }
            // Visible lines: visibleitems, also read as listDisplayCount.
            private int listDisplayCount { get { return visibleitems; } set { visibleitems = value; } }
            // Row icons: listimages / fblistimages, also read as imageIcons / fbImageIcons.
            private ArrayList imageIcons { get { return listimages; } set { listimages = value; } }
            private ArrayList fbImageIcons { get { return fblistimages; } set { fblistimages = value; } }
            // Selection bar colour (SelectBarColor).
            private Color selectmainbarcolor;
            // Quick-search letter shown over the list.
            private string quickSearchLetter;
            // Cached art-browse background.
            private Bitmap artworkbackground;
            // One paint that rebuilds the background.
            private bool updatedisplay;
            // Art grid mode (ArtBrowse).
            private bool artworkGrid;
            // Grid columns and rows (ArtColumns, ArtRows).
            private int displayitemcount;
            private int gridRowCount;
            // Width and height ratios (WidthRatio, HeightRatio).
            private double scaleWidth = 1;
            private double scaleHeight = 1;
            // Art cell; its size is ArtSize.
            private Rectangle DisplayRect;
            private Size artCellSize { get { return DisplayRect.Size; } set { DisplayRect.Size = value; } }
            // Spacer under the art (ArtSpacerSize).
            private int noImageScaleWidth;
            // Art caption font (ArtFont).
            private Font GridSmallFont;
            #endregion

            #region Flags, timers and settings
            // Flags behind NewList, RotatePicture, PictureMode, SingleClickAlways, DisableKeyJump
            // and PaintHighlightOverride.
            private bool newList;
            private bool rotatePicture;
            private bool pictureMode;
            private bool singleClickAlways;
            private bool disableKeyJump;
            private bool paintHighlightOverride;
            // Keyboard highlight active (set by key and wheel navigation).
            private bool highlightActive;
            // A page jump snaps the selection to the page top.
            private bool pageJump;
            // Wrap at the list ends: armed, and enabled.
            private bool wrapArmed;
            private bool wrapEnabled;
            // Dragging; throw-detect window open; throw stopping; scroll direction (true = forward).
            private bool isDragging;
            private bool throwCheckOpen;
            private bool throwStopping;
            private bool scrollForward;
            // Timers: key search, quick search, edge repeat (600 ms each), throw check, highlight.
            private Timer keySearchTimer;
            private Timer quickSearchTimer;
            private Timer repeatTimer;
            private Timer throwCheckTimer;
            private Timer highlightTimer;
            // Back history, and a second list.
            private ArrayList backHistory;
            private ArrayList secondList;
            // Selection offset in view; pressed row relative to the top (-1 none, -2 above,
            // -3 below); RowSize.
            private int selectionOffset;
            private int pressedRow;
            private int rowHeight;
            // SelectBarTransparency, SelectBarFontColor, SelectHighlightText, Skin.
            private int selectBarTransparency;
            private Color selectBarFontColor;
            private string selectHighlightText;
            private string listSkin;
            private float[] stepsOfTen;
            // Typed key-search text; press Y; last Y.
            private string keySearchText;
            private int pressY;
            private int lastY;
            // Settings from throwscrolling.xml: QUICKSEARCH, ENABLED, CHECKINTERVAL, CLICKPAUSE,
            // THROWDETECT, MOUSEMOVECHANGE, SPEED1 to SPEED6, STOPSPEED.
            private bool quickSearchEnabled;
            private bool throwScrollEnabled;
            private int checkInterval;
            private int clickPause;
            private int throwDetect;
            private int mouseMoveChange;
            private int speed1;
            private int speed2;
            private int speed3;
            private int speed4;
            private int speed5;
            private int speed6;
            private int stopSpeed;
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
