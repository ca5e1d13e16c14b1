/*
 * Extends the list view with layout sizing, selection movement with optional wrap-around,
 * first-letter search and a back-history stack, and adds two more controls: a click-to-visual
 * panel and an app-wide mouse gesture area. For the list, recalcDisplay derives row and grid
 * counts from the size; gotoSelectedIndexEvent sets selectedindex and then calls calcTopLine to
 * move topitem, so the two always change in that order. wrapArmed and pageJump are shared flags
 * that carry state between these calls. The gesture area hooks the application message loop,
 * follows a stroke through press, move and release, and hands the recognizer's result to its
 * parent plugin as a CML command.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using valleza.Plugins;

namespace valleza.Plugins
{
    public partial class CFControls
    {
        public partial class CFListView : CFListViewPanel
        {
            /// <summary>
            /// Event data for EndofList; it carries the out-of-range index that navigation asked
            /// for, not the current selection.
            /// </summary>
            public class EndofListArgs : EventArgs
            {
                private int _selectedindex;
                public EndofListArgs(int selectedindex)
                {
                    this._selectedindex = selectedindex;
                }

                public int SelectedIndex
                {
                    get { return _selectedindex; }
                }
            }

            /// <summary>
            /// Direction to page up or down
            /// </summary>
            public enum PagingDirection { UP, DOWN }

            // Functions
            #region OnResize
            protected override void OnResize(EventArgs e)
            {
                // The base handler runs first, then the row and grid counts are derived again from
                // the new size.
                base.OnResize(e);
                recalcDisplay();
            }

            /// <summary>
            /// Fills itemheight, visibleitems, displayitemcount and gridRowCount, then moves the
            /// window to match. visibleitems ends up as the offset of the last usable row, not as a
            /// row count: with Height 200 and rowHeight 40, 200/40 is 5 and the remainder 0 is less
            /// than 38, so it becomes 4 and calcTopLine shows rows topitem..topitem+4. With Height
            /// 239 the remainder 39 is not less than 38, so it stays 5.
            /// </summary>
            private void recalcDisplay()
            {
                try
                {
                    // Get Height
                    int nLHeight = this.Height;


                    // Calculate lines
                    itemheight = rowHeight;
                    // A zero row height leaves visibleitems at its previous value rather than
                    // dividing by zero.
                    if (itemheight > 0)
                    {
                        // Calculate All Visible items
                        visibleitems = nLHeight / itemheight;
                    }

                    // Grid columns and rows round to the nearest whole cell, so a cell more than
                    // half visible counts. For example, Width 500 with cell width 120 gives 4.17,
                    // so 4 columns; with width 110 it gives 4.55, so 5.
                    if (artCellSize.Width > 0 && artCellSize.Height > 0)
                    {
                        displayitemcount = (int)Math.Round((double)this.Width / (double)artCellSize.Width);
                        gridRowCount = (int)Math.Round((double)this.Height / (double)artCellSize.Height);
                    }

                    // Subtract to prevent last line from being cut off
                    if (itemheight > 0 && visibleitems > 1 && nLHeight % itemheight < itemheight - 2)
                        visibleitems--;

                    // Calculate scroller
                    calcTopLine();
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed; fields computed before the failure keep
                    // their new values.
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            #endregion

            #region Ok to Search?
            /// <summary>
            /// Jumps to the first item whose leading letter sorts at or after keySearchText, or to
            /// the last item, and returns true when a jump happens. Only the first 14 characters
            /// are examined. Items starting with "UNKNOWN ARTIST" are skipped, every "THE " in that
            /// prefix is removed, and the comparison ignores case.
            /// </summary>
            private bool okToSearch()
            {
                try
                {
                    paintHighlightOverride = false;
                    if (SingleClick != null)
                    {
                        highlightActive = true;
                        // Switching the timer off and on again restarts its interval, so the
                        // highlight lasts a full period from this search.
                        highlightTimer.Enabled = false;
                        highlightTimer.Enabled = true;
                    }

                    if (items.Count > 0 && this.Enabled)
                    {
                        for (int x = 0; x < items.Count; x++)
                        {
                            string sSearchEntry = ((CFListViewItem)items[x]).Text;
                            // "UNKNOWN ARTIST" is exactly 14 characters, so after this cut the
                            // check below matches any text that begins with it.
                            if (sSearchEntry.Length > 14) sSearchEntry = sSearchEntry.Substring(0, 14);

                            if (sSearchEntry.ToUpper() != "UNKNOWN ARTIST")
                            {
                                // A text that is empty after removing "THE " makes Substring
                                // throw; the catch below logs it and the method returns false.
                                string cmpStr = sSearchEntry.ToUpper().Replace("THE ", "").Substring(0, 1);
                                int compareVal = string.Compare(keySearchText, cmpStr, true);
                                // Stops at the first item that the key does not sort after. On the
                                // last item it stops anyway, even when the key sorts after it.
                                if (compareVal <= 0 || (compareVal > 0 && x == items.Count - 1))
                                {
                                    CFTools.writeLog("CFCONTROLS", "SearchEntry", "3.");
                                    // Key before the item's letter selects the previous item. For
                                    // example, with key "C" and letters A, B, D, the scan stops at
                                    // D (index 2) and selects index 1. An equal letter selects the
                                    // item itself, and a key after every letter selects the last
                                    // item.
                                    if (compareVal < 0)
                                    {
                                        if (x - 1 >= 0)
                                            gotoSelectedIndexEvent(x - 1);
                                        else
                                            gotoSelectedIndexEvent(0);
                                    }
                                    else if (compareVal > 0)
                                        gotoSelectedIndexEvent(items.Count - 1);
                                    else if (compareVal == 0)
                                        gotoSelectedIndexEvent(x);
                                    // A successful jump marks the list as no longer new; the
                                    // NewList property exposes this flag.
                                    newList = false;
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
                // Also reached for an empty or disabled list and after a logged exception.
                return false;
            }
            #endregion

            #region SearchEntry
            /// <summary>
            /// Maps 0–9 to the characters '0'–'9' (48 is '0' in ASCII) and 10–35 to 'A'–'Z' (55 +
            /// 10 = 65, 'A'). Any other value leaves quickSearchLetter unchanged.
            /// </summary>
            private void SearchEntry(int nEntry)
            {
                try
                {
                    if (nEntry >= 0 && nEntry < 10)
                        quickSearchLetter = new string(Convert.ToChar(48 + nEntry), 1);
                    if (nEntry >= 10 && nEntry < 36)
                        quickSearchLetter = new string(Convert.ToChar(55 + nEntry), 1);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            #endregion

            #region CalcTopLine
            /// <summary>
            /// Moves topitem so that selectedindex lies within topitem..topitem+nLines, then sets
            /// selectionOffset. While dragging or throwing, the window shifts by one item;
            /// otherwise it snaps to the page that holds the selection, with pages of nLines+1
            /// items.
            /// </summary>
            private void calcTopLine()
            {
                try
                {
                    int nLines = visibleitems;
                    // In grid mode the last visible offset is cells minus one. For example, 4
                    // columns by 3 rows gives 11, the same meaning visibleitems has in list mode.
                    if (artworkGrid)
                        nLines = displayitemcount * gridRowCount - 1;

                    // If below the bottom
                    if (selectedindex > topitem + nLines)
                    {
                        if (!artworkGrid)
                        {
                            // During drag or throw the window follows one item per call instead of
                            // jumping a page.
                            if (isDragging || throwing)
                            {
                                if (topitem + 1 < Items.Count)
                                {
                                    topitem = topitem + 1;
                                    if (topitem < 0) topitem = 0;
                                    else if (topitem > Items.Count - 1) topitem = Items.Count - 1;

                                    selectionOffset = nLines;
                                }
                            }
                            else
                            {
                                // Start of the page holding the selection. For example, with
                                // nLines 4 (pages of 5) and SelectedIndex 12, ceil(13/5) is 3,
                                // minus 1 is 2, and 2 × 5 is 10.
                                int pageTop = (nLines + 1) * ((int)Math.Ceiling(((double)(SelectedIndex + 1)) / ((double)(nLines + 1))) - 1);
                                topitem = pageTop;

                                // When a page jump was requested and no wrap is pending, the
                                // selection moves to the page's first item. This goes through
                                // gotoSelectedIndexEvent, which calls calcTopLine again, clears
                                // pageJump and raises SelectedIndexChanged.
                                if (pageJump && !wrapArmed)
                                    SelectedIndex = pageTop;

                                if (topitem < 0) topitem = 0;
                                // Putting selectionOffset inside 0..nLines lets the final step
                                // below recompute it from selectedindex.
                                selectionOffset = nLines;
                            }
                        }
                        else
                        {
                            int pageTop = (nLines + 1) * ((int)Math.Ceiling(((double)(SelectedIndex + 1)) / ((double)(nLines + 1))) - 1);
                            topitem = pageTop;

                            if (pageJump && !wrapArmed)
                                SelectedIndex = pageTop;

                            if (topitem < 0) topitem = 0;
                            selectionOffset = nLines;
                        }
                    }

                    // If above the top
                    if (selectedindex < topitem && selectedindex != -1)
                    {
                        if (!artworkGrid)
                        {
                            if (isDragging || throwing)
                            {
                                // The window moves up only while it is not already at the first
                                // item.
                                if (topitem - 1 >= 0)
                                {
                                    topitem = topitem - 1;
                                    if (topitem < 0) topitem = 0;
                                    else if (topitem > Items.Count - 1) topitem = Items.Count - 1;

                                    selectionOffset = 0;
                                }
                            }
                            else
                            {
                                // The same page formula going upward. For example, with nLines 4,
                                // selectedindex 3 and topitem 10, ceil(4/5) is 1, so topitem
                                // becomes 0.
                                int pageTop = (nLines + 1) * ((int)Math.Ceiling(((double)(SelectedIndex + 1)) / ((double)(nLines + 1))) - 1);
                                topitem = pageTop;

                                if (pageJump && !wrapArmed)
                                    SelectedIndex = pageTop;

                                selectionOffset = 0;
                            }
                        }
                        else
                        {
                            int pageTop = (nLines + 1) * ((int)Math.Ceiling(((double)(SelectedIndex + 1)) / ((double)(nLines + 1))) - 1);
                            topitem = pageTop;

                            if (pageJump && !wrapArmed)
                                SelectedIndex = pageTop;

                            selectionOffset = 0;
                        }
                    }

                    // Offset of the selection within the visible lines
                    if (selectionOffset >= 0 && selectionOffset <= nLines)
                        selectionOffset = selectedindex - topitem;

                    // pageJump applies to one window update only.
                    pageJump = false;
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            #endregion

            #region gotoSelectedIndexEvent
            /// <summary>
            /// The one place that changes selectedindex. An empty list disarms wrapping and
            /// returns. With an EndofList handler attached, an out-of-range index is only reported.
            /// An in-range index is selected. Without a handler, an out-of-range index clamps to
            /// the nearer end, or wraps to the far end if wrapArmed is already set. For example,
            /// with 20 items, visibleitems 5 and wrapEnabled, reaching 19 arms wrap, and then
            /// asking for 20 selects 0.
            /// </summary>
            private void gotoSelectedIndexEvent(int nValue)
            {
                try
                {
                    if (items.Count <= 0)
                    {
                        wrapArmed = false;
                        return;
                    }

                    if (EndofList != null)
                    {
                        // Out-of-range requests raise EndofList and return early, so the
                        // selection, the window, the repaint and SelectedIndexChanged are all left
                        // untouched.
                        if (nValue < 0 || nValue >= items.Count)
                        {
                            EndofList(this, new EndofListArgs(nValue));
                            // Wrapping is armed only when the list is longer than the visible rows
                            // and wrapEnabled is set.
                            if (items.Count > visibleitems && wrapEnabled)
                            {
                                wrapArmed = true;
                            }
                            return;
                        }
                    }

                    if (nValue >= 0 && nValue < items.Count)
                    {
                        selectedindex = nValue;
                        // Any in-range move disarms wrap first, and it is rearmed only on the
                        // first or last item.
                        wrapArmed = false;

                        if ((selectedindex == 0 || selectedindex == items.Count - 1) && (items.Count > visibleitems && wrapEnabled))
                        {
                            wrapArmed = true;
                        }
                    }
                    else if (nValue < selectedindex)
                    {
                        if (!wrapArmed)
                        {
                            // First overrun past the start clamps to 0, arming wrap when allowed;
                            // an overrun while armed goes to the last item.
                            selectedindex = 0;
                            if (items.Count > visibleitems && wrapEnabled)
                            {
                                wrapArmed = true;
                            }
                        }
                        else
                        {
                            selectedindex = items.Count - 1;
                        }
                    }
                    else
                    {
                        if (!wrapArmed)
                        {
                            // Same as the start case, mirrored for the end of the list.
                            selectedindex = items.Count - 1;
                            if (items.Count > visibleitems && wrapEnabled)
                            {
                                wrapArmed = true;
                            }
                        }
                        else
                        {
                            selectedindex = 0;
                        }
                    }

                    // The window is updated before the repaint and the event, so handlers already
                    // see the new TopLine.
                    calcTopLine();

                    this.Invalidate();

                    if (SelectedIndexChanged != null)
                        SelectedIndexChanged(this, new EventArgs());


                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            #endregion

            #region backCount
            /// <summary>
            /// Number of previous levels that can be gone back to
            /// </summary>
            public int backCount()
            {
                try
                {
                    // backHistory works as a stack: goForward and addPrevious push onto it, and
                    // goBack pops the newest entry.
                    return backHistory.Count;
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
                return 0;
            }
            #endregion

            #region goBack
            /// <summary>
            /// Goes back a directory level
            /// </summary>
            public void goBack()
            {
                try
                {
                    // Backing out clears the highlight state that okToSearch turns on in
                    // SingleClick mode.
                    paintHighlightOverride = false;
                    if (SingleClick != null)
                        highlightActive = false;

                    // Only the history entry is removed; nothing here reloads items or moves the
                    // selection.
                    if (backHistory.Count > 0)
                        backHistory.RemoveAt(backHistory.Count - 1);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            #endregion

            #region goForward
            public void goForward()
            {
                try
                {
                    // Pushes the highlighted row as returned by AbsoluteItem, not the
                    // directory-aware SelectedItem.
                    if (backHistory != null) backHistory.Add(AbsoluteItem);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            #endregion

            #region clearBack
            public void clearBack()
            {
                try
                {
                    backHistory.Clear();
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            #endregion

            #region addPrevious
            public void addPrevious(CFListViewItem pitem)
            {
                try
                {
                    // Pushes the caller's item as is, with no check on whether it is a directory.
                    if (backHistory != null) backHistory.Add(pitem);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            #endregion


            // Access Methods
            public int ArtSpacerSize
            {
                // Reads and writes noImageScaleWidth directly, with no recalculation or repaint.
                get { return noImageScaleWidth; }
                set { noImageScaleWidth = value; }
            }

            /// <summary>
            /// This property hides the base Font rather than overriding it, so only assignments
            /// made through a CFListView reference recalculate rows and repaint.
            /// </summary>
            public new Font Font
            {
                get
                {
                    return base.Font;
                }
                set
                {
                    base.Font = value;
                    recalcDisplay();
                    this.Invalidate();
                }
            }

            public Font ArtFont
            {
                get
                {
                    return GridSmallFont;
                }
                set
                {
                    GridSmallFont = value;
                }
            }

            public int ItemHeight
            {
                get
                {
                    return itemheight;
                }
            }

            /// <summary>
            /// Returns the live list. Adding or removing through it does not call calcTopLine or
            /// Invalidate, so callers must move the selection or repaint themselves.
            /// </summary>
            public ArrayList Items
            {
                get
                {
                    return items;
                }
            }

            public Color SelectBarColor
            {
                get
                {
                    return selectmainbarcolor;
                }
                // Repaints at once, while SelectBarFontColor below only stores its value.
                set { selectmainbarcolor = value; this.Invalidate(); }
            }

            public string SelectHighlightText
            {
                get
                {
                    return selectHighlightText;
                }
                set
                {
                    selectHighlightText = value;
                }
            }

            public Color SelectBarFontColor
            {
                get
                {
                    return selectBarFontColor;
                }
                set { selectBarFontColor = value; }
            }

            public int SelectBarTransparency
            {
                get
                {
                    return selectBarTransparency;
                }
                set
                {
                    // Values outside 0..255 are ignored and the old value is kept.
                    if (value < 0 || value > 255) return;
                    selectBarTransparency = value;
                    this.Invalidate();
                }
            }

            public int SelectedIndex
            {
                get
                {
                    return selectedindex;
                }
                set
                {
                    // Out-of-range values are dropped here, so this setter never raises EndofList
                    // or takes the clamp and wrap paths.
                    if (value >= 0 && value < items.Count)
                    {
                        gotoSelectedIndexEvent(value);
                    }
                }
            }

            public CFListViewItem SelectedItem
            {
                get
                {
                    // In SingleClick mode, when the newest history entry is a directory, that
                    // entry is returned instead of the highlighted row.
                    if (SingleClick != null && backHistory.Count > 0)
                    {
                        if (((CFListViewItem)backHistory[backHistory.Count - 1]).IsDir) return (CFListViewItem)backHistory[backHistory.Count - 1];
                    }

                    // Returns null when nothing is selected or when the index is past the end of a
                    // list that has shrunk.
                    if (selectedindex == -1 || selectedindex >= items.Count || items.Count == 0) return null;
                    else return (CFListViewItem)items[selectedindex];
                }
            }

            public CFListViewItem AbsoluteItem
            {
                get
                {
                    // Always the highlighted row, whatever the SingleClick and history state.
                    if (selectedindex == -1 || selectedindex >= items.Count || items.Count == 0) return null;
                    else return (CFListViewItem)items[selectedindex];
                }
            }

            public bool NewList
            {
                get
                {
                    return newList;
                }
                set
                {
                    newList = value;
                }
            }

            public bool SingleClickAlways
            {
                get
                {
                    return singleClickAlways;
                }
                set
                {
                    singleClickAlways = value;
                }
            }

            public bool DisableKeyJump
            {
                get
                {
                    return disableKeyJump;
                }
                set
                {
                    disableKeyJump = value;
                }
            }

            public bool ArtBrowse
            {
                get
                {
                    return artworkGrid;
                }
                set
                {
                    // Only stores the flag; calcTopLine and MaxLines use grid counts from the next
                    // call on.
                    artworkGrid = value;
                }
            }
            public bool RotatePicture
            {
                get
                {
                    return rotatePicture;
                }
                set
                {
                    rotatePicture = value;
                }
            }

            public bool PictureMode
            {
                get
                {
                    return pictureMode;
                }
                set
                {
                    pictureMode = value;
                }
            }

            public bool HighlightTimerEnabled
            {
                get
                {
                    // Reports false when no highlight timer exists.
                    if (highlightTimer != null)
                        return highlightTimer.Enabled;
                    else return false;
                }
            }

            public bool PaintHighlightOverride
            {
                get { return paintHighlightOverride; }
                set { paintHighlightOverride = value; }
            }

            public Size ArtSize
            {
                // A new cell size immediately recomputes the grid columns and rows.
                set { artCellSize = value; recalcDisplay(); }
                get { return artCellSize; }
            }

            public int ArtColumns
            {
                // Rounded column count from recalcDisplay; it stays at its old value while the
                // cell size has a zero side.
                get { return displayitemcount; }
            }

            public int ArtRows
            {
                get { return gridRowCount; }
            }

            public int MaxLines
            {
                get
                {
                    // Uses the same formula as calcTopLine, so the number of visible items is
                    // MaxLines + 1.
                    int nLines = visibleitems;
                    if (artworkGrid)
                        nLines = displayitemcount * gridRowCount - 1;
                    return nLines;
                }
            }

            public int TopLine
            {
                get
                {
                    return topitem;
                }
            }

            public int RowSize
            {
                get { return rowHeight; }
                // A new row height immediately recomputes the visible rows and the window.
                set { rowHeight = value; recalcDisplay(); }
            }

            public string Skin
            {
                get { return listSkin; }
                set { listSkin = value; }
            }

            public double WidthRatio
            {
                get { return scaleWidth; }
                // Stored only; nothing shown here reads it.
                set { scaleWidth = value; }
            }

            public double HeightRatio
            {
                get { return scaleHeight; }
                set { scaleHeight = value; }
            }
        } //<---- END CFListView CLASS

        /// <summary>
        /// A panel whose child picture counts clicks and, one system double-click interval after a
        /// click, sends a VISUAL command when it sits on the main screen.
        /// </summary>
        public class CFVis : System.Windows.Forms.Panel
        {
            /// <summary>
            /// Static, so clicks from every CFVis instance add to the same counters; nothing here
            /// resets them.
            /// </summary>
            public static int clickcount = 0;
            public static int clickcountrear = 0;

            public ICFMain MainForm
            {
                // Backed by the static CFPlugin.s_mainForm, so setting it through any instance
                // changes it for every user of that field.
                get { return CFPlugin.s_mainForm; }
                set { CFPlugin.s_mainForm = value; }
            }

            public int rearscreen;
            public PictureBox picVis = new PictureBox();
            public Timer clickTimer = new Timer();

            /// <summary>
            /// Creates the panel with its picture, which takes the clicks, and the click timer;
            /// the panel starts on the main screen (rearscreen -1).
            /// </summary>
            public CFVis()
            {
                rearscreen = -1;
                // The delay matches the system double-click time, so a second click falls within
                // the wait before the command is sent.
                clickTimer.Interval = SystemInformation.DoubleClickTime;
                clickTimer.Enabled = false;
                clickTimer.Tick += new EventHandler(clickTimer_Tick);
                picVis.Click += new EventHandler(picVis_Click);
                // Only the picture's Click is wired, so clicks on bare panel area outside it do
                // nothing here.
                this.Controls.Add(picVis);
            }

            private void picVis_Click(object sender, System.EventArgs e)
            {
                try
                {
                    clickcount++;
                    clickTimer.Enabled = true;
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            private void clickTimer_Tick(System.Object sender, System.EventArgs e)
            {
                try
                {
                    clickTimer.Enabled = false;
                    // This branch runs only when rearscreen is -1, so the screen argument passed
                    // below is the empty string.
                    if (rearscreen == -1)
                    {
                        MainForm.CF_Main_systemCommands(CF_Actions.VISUAL, (rearscreen >= 0 ? "REARSCREEN" + rearscreen : ""), "", "", "");
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            public void ResetVis()
            {
                try
                {
                    // Hides the panel and shows it again straight away.
                    this.Visible = false;
                    this.Visible = true;
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            private void clickTimerrear_Tick(System.Object sender, System.EventArgs e)
            {
                try
                {
                    clickTimer.Enabled = false;
                    // Asks the main form to switch the visual for this panel's screen, but only
                    // while the parent container is visible.
                    if (this.Parent.Visible)
                        MainForm.CF_Main_changeVis(this.rearscreen);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }

        public partial class CFGestureArea : IDisposable
        {
            private GestureForm formGesture;
            /// <summary>
            /// Static flag shared by all gesture areas; nothing in this class reads it.
            /// </summary>
            public static bool ConfigEnabled = true;

            /// <summary>
            /// Registry of all gesture areas; GesturesEnabled reads and sets through it, and
            /// Dispose(true) removes entries.
            /// </summary>
            private static List<CFGestureArea> _gestures = new List<CFGestureArea>();
            private bool _enabled;
            private CFPlugin _parent;

            private CFGestureArea.GestureMessageFilter messagefilter;
            private CFGestureArea.Recognizer recognizer;
            private System.Drawing.Brush drawingBrush;
            private Point currentPoint;

            private int downX;
            private int downY;
            private bool down;
            private bool painting;
            private int threshold;
            private int distance;
            private string profileName;
            private string recoresult;
            private bool completed;
            private bool stylusdowned;
            private bool displayOnly;
            private Timer tGesture;
            private Point startPoint;
            private Rectangle area;
            private IntPtr hWnd;

            public string Name;
            public string CMLAction;

            public bool Enabled
            {
                get { return _enabled; }
                set
                {
                    // Hooks or unhooks the message filter only when the value actually changes.
                    // Disabling also drops any stroke in progress.
                    if (_enabled != value)
                    {
                        _enabled = value;
                        if (_enabled)
                            AttachMessageFilter();
                        else
                        {
                            down = false;
                            painting = false;
                            DetachMessageFilter();
                        }
                    }
                }
            }

            /// <summary>
            /// Determines if any gesture areas are enabled, or enables or disables all gesture areas.
            /// </summary>
            internal static bool GesturesEnabled
            {
                get
                {
                    for (int i = 0; i < _gestures.Count; i++)
                    {
                        if (_gestures[i].Enabled)
                            return true;
                    }
                    return false;
                }
                set
                {
                    for (int i = 0; i < _gestures.Count; i++)
                    {
                        // Each area is switched through its own Enabled setter, so its message
                        // filter is attached or detached too.
                        _gestures[i].Enabled = value;
                    }
                }
            }

            /// <summary>
            /// Returns if now Stylus is in use on the gesture area
            /// </summary>
            public bool StylusDown
            {
                // Becomes true only once a press has moved past the distance threshold, not at the
                // moment of the press.
                get { return down; }
            }
            public bool VisibleOnly
            {
                get { return displayOnly; }
                set { displayOnly = value; }
            }
            #region Gesture Area Disposal
            ~CFGestureArea()
            {
                // Finalization passes false, so none of the cleanup runs from the finalizer; list
                // removal and filter detaching happen only through Dispose().
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Removed from the shared list first, so GesturesEnabled no longer counts this
                    // area.
                    removeGesture(this);
                    if (formGesture != null)
                        formGesture.Dispose();
                    if (tGesture != null)
                    {
                        tGesture.Dispose();
                        tGesture = null;
                    }
                    if (messagefilter != null)
                    {
                        // Detaching stops the application from routing mouse messages into this
                        // disposed object.
                        DetachMessageFilter();
                        messagefilter = null;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Adds the gesture area to the global list.
            /// </summary>
            private static void addGesture(CFGestureArea gesture)
            {
                _gestures.Add(gesture);
            }

            /// <summary>
            /// Remove a gesture area from the global list.
            /// </summary>
            private static void removeGesture(CFGestureArea gesture)
            {
                _gestures.Remove(gesture);
            }

            /// <summary>
            /// Records a press inside area as a possible stroke start: screen position in downX and
            /// downY, area-relative position in currentPoint. Cursor.Position is in screen
            /// coordinates, so area must be in the same space. It returns false so the press still
            /// reaches the control beneath.
            /// </summary>
            internal bool gestureDown(Point point)
            {
                bool returnVal = false;
                CFTools.writeLog("GESTUREPAD", "gestureDown", "Point.x = " + point.X + ", Point.y = " + point.Y, CFTools.DebugLevel.FIVE);
                if (_parent == null) return returnVal;
                if (displayOnly && !_parent.Visible) return returnVal;
                if (!area.Contains(point)) return returnVal;
                try
                {
                    // Every press inside the area clears both stroke flags from any earlier
                    // stroke.
                    down = false;
                    stylusdowned = false;
                    // While a press is already being tracked, further presses do not reset the
                    // start point.
                    if (Enabled && painting == false)
                    {
                        Point convertedPoint = point;
                        if (area.Contains(convertedPoint))
                        {
                            Point areaPoint = new Point(convertedPoint.X - area.X, convertedPoint.Y - area.Y);
                            downX = convertedPoint.X;
                            downY = convertedPoint.Y;
                            painting = true;
                            currentPoint = areaPoint;
                        }
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }

                return returnVal;
            }

            private void ShowForm()
            {
                formGesture.ShowGestureForm();
            }
            private void HideForm()
            {
                formGesture.Hide();
            }
            /// <summary>
            /// Starts a stroke once the pointer moves more than distance pixels on either axis from
            /// the press. For example, with distance 10, a press at (100,100) and a move to
            /// (105,112), the Y change of 12 exceeds 10. From then on it returns true, so move
            /// messages are consumed rather than delivered to controls.
            /// </summary>
            internal bool gestureMove(Point point)
            {
                bool returnVal = false;

                if (_parent == null) return returnVal;
                if (displayOnly && !_parent.Visible) return returnVal;
                if (!Enabled) return returnVal;
                if (!painting || stylusdowned) return returnVal;

                try
                {
                    Point currPos = point;
                    Point offset = currPos;
                    if (!down)
                    {
                        if (Math.Abs(downX - offset.X) > distance || Math.Abs(downY - offset.Y) > distance)
                        {
                            if (!startButtonContains(offset))
                            {
                                ShowForm();
                                down = true;
                                // Shared flag on CFControls that other code can read to learn that
                                // a gesture stroke took place.
                                CFControls.graffitiStylusWasDown = true;
                                // An 800 ms timer ends the stroke if the pointer stops moving;
                                // each recorded point restarts it.
                                tGesture.Interval = 800;
                                tGesture.Enabled = true;
                                // The first point given to the recognizer is the press position,
                                // with true marking the start of the stroke.
                                recognizer.AddPoints(currentPoint, true);
                            }
                            else
                                stylusdowned = true;
                        }
                    }

                    if (down)
                    {
                        returnVal = true;

                        // Points outside the area are neither drawn nor recorded, but the message
                        // is still consumed.
                        if (area.Contains(currPos))
                        {
                            Point areaPoint = new Point(currPos.X - area.X, currPos.Y - area.Y);
                            formGesture.DrawGestureSegment(currentPoint, areaPoint);
                            currentPoint = areaPoint;
                            recognizer.AddPoints(areaPoint, false);
                            // Switching the timer off and on restarts the 800 ms countdown from
                            // this point.
                            tGesture.Enabled = false;
                            tGesture.Interval = 800;
                            tGesture.Enabled = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }

                return returnVal;
            }

            /// <summary>
            /// Ends tracking on release. When a stroke was under way, it marks it completed and
            /// sets a 5 ms timer, so recognition runs in the timer tick rather than inside the
            /// message filter. It returns false so the release still reaches the control beneath.
            /// </summary>
            internal bool gestureUp()
            {
                bool returnVal = false;
                CFTools.writeLog("GESTUREPAD", "gestureUp", "PrevPoint.x = " + currentPoint.X + ", PrevPoint.y = " + currentPoint.Y, CFTools.DebugLevel.FIVE);
                if (_parent == null) return returnVal;
                if (displayOnly && !_parent.Visible) return returnVal;

                try
                {
                    painting = false;

                    if (down)
                    {
                        down = false;

                        completed = true;
                        tGesture.Interval = 5;
                        tGesture.Enabled = true;
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }

                return returnVal;
            }



            private bool startButtonContains(Point pt)
            {
                return false;
            }

            private void tGesture_Tick(Object sender, System.EventArgs e)
            {
                // Stopped first so each arming fires at most once.
                tGesture.Enabled = false;

                try
                {
                    if (down)
                    {
                        // An idle timeout that hits while the stroke is still active finishes it
                        // here. gestureUp sets completed, so recognition runs in this same tick,
                        // and the re-armed 5 ms tick then finds nothing to do.
                        gestureUp();
                    }
                    if (completed)
                    {
                        completed = false;
                        HideForm();
                        // The recognizer's string goes to the parent plugin as the only argument
                        // of CMLAction, together with the parent's display number.
                        recoresult = recognizer.Recognize();
                        if (_parent != null)
                            _parent.CF_pluginCMLCommand(CMLAction, new string[] { recoresult }, CF_ButtonState.Click, _parent.CF_displayHooks.displayNumber);
                    }
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            // private functions
            private void loadGestureProfile()
            {
                // The filter is created here but only takes effect once AttachMessageFilter
                // registers it.
                messagefilter = new CFGestureArea.GestureMessageFilter(this);
            }
            /// <summary>
            /// Detaches the PreFilterMessage handler
            /// </summary>
            private void DetachMessageFilter()
            {
                if (messagefilter != null)
                {
                    // Remove the filter
                    Application.RemoveMessageFilter(messagefilter);
                }
            }
            /// <summary>
            /// Attaches the PreFilterMessage handler
            /// </summary>
            private void AttachMessageFilter()
            {
                // Removing before adding keeps the filter registered once; a second registration
                // would pass each message to the gesture handlers twice.
                if (messagefilter != null)
                {
                    // Remove the filter so that it is only added once
                    Application.RemoveMessageFilter(messagefilter);
                }
                // Add the filter
                Application.AddMessageFilter(messagefilter);
            }

            #region Nested type: GestureMessageFilter

            /// <summary>
            /// Handles incoming window messages directly from the message queue
            /// </summary>
            private class GestureMessageFilter : IMessageFilter
            {
                private CFGestureArea _parent;

                /// <summary>
                /// Create a new instance of the GestureMessageFilter class
                /// </summary>
                public GestureMessageFilter(CFGestureArea parent)
                {
                    _parent = parent;
                }

                /// <summary>
                /// The position comes from Cursor.Position (screen coordinates), not from the
                /// message itself. Returning true stops the application from sending the message on
                /// to its target control.
                /// </summary>
                public bool PreFilterMessage(ref Message m)
                {
                    switch (m.Msg)
                    {
                        case 513:// WM_LBUTTONDOWN
                            return _parent.gestureDown(Cursor.Position);
                        case 514:// WM_LBUTTONUP
                            return _parent.gestureUp();
                        case 512:// WM_MOUSEMOVE
                            return _parent.gestureMove(Cursor.Position);
                        default:
                            break;
                    }

                    return false;
                }
            }

            #endregion
            private abstract partial class Recognizer
            {
                protected int _matrixImageBitmapWidthHeight;
                protected int _recognizerThreshold;
                protected float[,] _matrix;
                protected float[,] _averagematrix;
                protected string[] _matrixNames;
                protected int _totalAmountOfGesturesInMatrix;
                protected int _totalAmountOfGesturesToPutInMatrix;
                protected int[] _totalAmountOfGestureName;
                protected int[] _totalAmountOfGestureNameCheck;
                protected float[] _maxXRange;
                protected float[] _minXRange;
                protected float[] _maxYRange;
                protected float[] _minYRange;
                protected float[] _maxpostouchRange;
                protected float[] _minpostouchRange;
                /// <summary>
                /// Subclasses supply Initialize and Recognize; tGesture_Tick passes Recognize's
                /// result on as the CML argument.
                /// </summary>
                public abstract void Initialize();
                public abstract string Recognize();
            }
        }
    }
}
