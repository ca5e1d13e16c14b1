/*
 * Paints one page of the list view's items onto a given Graphics, either as text rows with icons
 * on the right or as an artwork grid of cover tiles with captions below. RenderPaint walks
 * _itmViewItems from offSet, stops when a page is full, and fills a gradient bar behind the item
 * at index SimpleLVI when the bar fields allow it. In grid mode each tile's art comes from a fixed
 * search over thumbnails, side-by-side images, folder covers, embedded tags, ffmpeg frame grabs
 * and skin icons, and the search may write .thmb or .jpg files next to the media. While
 * quickSearchLetter is set, a pass with updatedisplay true draws grayed tiles, then clears the
 * flag and invalidates; in ArtBrowse mode the next pass snapshots the window into
 * artworkbackground, draws that instead of the items, and writes the letter on top.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace valleza.Plugins
{
	public partial class CFControls
	{
        public partial class CFListView : CFListViewPanel
        {
            #region Paint Items
            /// <summary>
            /// Draws every visible item into dstGr. When onpaint is true, drawing starts at the
            /// control's top-left corner and rect is ignored; otherwise rect.X and rect.Y give the
            /// origin and its size is unused. Row width is always the control's width and row
            /// height is itemHeight. Any exception ends the paint at that point and is passed to
            /// CFTools.writeError, so a failing item leaves the rest of the page undrawn rather
            /// than crashing the caller.
            /// </summary>
            public void RenderPaint(Rectangle rect, Graphics dstGr, bool onpaint)
            {
                // Counts the items drawn so far on this page, in both modes. The loop compares it
                // against the page capacity before drawing each item.
                int pageItems = 0;
                try
                {
                    Size size = this.Size;

                    Rectangle destRect;
                    // destRect is the current text row. It moves down by itemHeight after each
                    // list row. Its X and Width change while a row is drawn and are put back
                    // before the next row.
                    if (onpaint) destRect = new Rectangle(0, 0, size.Width, itemHeight);
                    else destRect = new Rectangle(rect.X, rect.Y, size.Width, itemHeight);

                    // NoWrap keeps each caption and row on one line; text longer than its
                    // rectangle is clipped rather than wrapped onto a second line.
                    StringFormat strf = new StringFormat(StringFormatFlags.NoWrap);
                    string strItem = null;
                    int imageIndex = -1;
                    int[] imageIndexArray;

                    GraphicsPath path = new GraphicsPath();

                    Color c1 = selectmainbarcolor;
                    // The bar gradient runs between selectmainbarcolor and a much lighter shade of
                    // it, made by ControlPaint.LightLight.
                    Color c2 = ControlPaint.LightLight(selectmainbarcolor);
                    // Text alpha starts near opaque. It drops to 140 while a quick-search letter
                    // is shown, which dims the list behind the letter.
                    int alphavalue = 250;
                    // items is the same ArrayList as _itmViewItems, not a copy. Each entry is cast
                    // to CFListViewItem wherever it is read.
                    ArrayList items = _itmViewItems;
                    dstGr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                    // Centers text vertically in its rectangle, so a row's text sits in the middle
                    // of itemHeight.
                    strf.LineAlignment = StringAlignment.Center;

                    // With no items nothing is painted at all, not even the quick-search letter or
                    // the updatedisplay follow-up repaint.
                    if (items.Count > 0)
                    {
                        // offSet is the index of the first item on the page. Grid positions are
                        // counted from it, so the first visible item is always in cell (row 1,
                        // column 1).
                        int tStart = offSet;
                        // Draw View Background for artwork
                        if (quickSearchLetter != null && !updatedisplay && ArtBrowse && artworkbackground == null)
                        {
                            // The snapshot copies the window's current on-screen pixels into a new
                            // bitmap of the control's size. On the paint that follows an
                            // updatedisplay pass, those pixels are normally the grayed tiles that
                            // pass just drew. BitBlt with 0x00CC0020 (SRCCOPY) copies source
                            // pixels unchanged. A missing gdi32 entry point is swallowed, which
                            // leaves the bitmap blank. Both device contexts are released before
                            // their Graphics objects are disposed.
                            artworkbackground = new Bitmap(this.Bounds.Width, this.Bounds.Height);
                            Graphics mygraphicsSrc = this.CreateGraphics();

                            Graphics mygraphicsDest = Graphics.FromImage(artworkbackground);

                            if ((mygraphicsDest != null))
                            {
                                IntPtr srchdc = mygraphicsSrc.GetHdc();
                                IntPtr desthdc = mygraphicsDest.GetHdc();
                                try { Win32.BitBlt(desthdc, destRect.X, destRect.Y, this.Bounds.Width, this.Bounds.Height, srchdc, 0, 0, 0x00CC0020u); } catch (DllNotFoundException) { } catch (EntryPointNotFoundException) { }
                                mygraphicsSrc.ReleaseHdc(srchdc);
                                mygraphicsDest.ReleaseHdc(desthdc);
                                mygraphicsDest.Dispose();
                            }
                            mygraphicsSrc.Dispose();
                        }
                        if (quickSearchLetter != null && ArtBrowse && artworkbackground != null)
                        {
                            // The cached snapshot is drawn at the page origin. Because
                            // artworkbackground is now non-null, the item loop below runs zero
                            // times, so the snapshot replaces the whole item page until something
                            // else clears the field.
                            CFTools.ImageDisplay(dstGr, artworkbackground,
                                destRect.X,
                                destRect.Y,
                                this.Bounds.Width, this.Bounds.Height, 0, 0);
                        }
                        
                        // The loop also stops as soon as artworkbackground exists. Each pass
                        // handles one item at index i, and only items from offSet onward are
                        // visited.
                        for (int i = tStart; artworkbackground == null && i < items.Count; i++)
                        {
                            imageIndex = (((CFListViewItem)items[i]).ImageIndex);
                            imageIndexArray = (((CFListViewItem)items[i]).ImageIndexArray);
                            if (artworkGrid)
                            {
                                // A grid page holds displayitemcount tiles per row times
                                // gridRowCount rows. For example, 4 × 3 stops after 12 tiles.
                                if (pageItems >= displayitemcount * gridRowCount) break;
                            }
                            else
                            {
                                // In list mode the check runs before the item is counted, so rows
                                // with pageItems 0 through listDisplayCount are drawn,
                                // listDisplayCount + 1 rows in all.
                                if (pageItems > listDisplayCount) break;
                            }
                            // Once either grid display option is on, grid_mainBarDisplayed becomes
                            // true. It is a field and is not reset here, so the gradient bar and
                            // the highlight brush are then suppressed for this and every later
                            // item.
                            if (grid_showArtwork || grid_showMusicText) { grid_mainBarDisplayed = true; }
                            if (singleMainBar == null)
                            {
                                // With no singleMainBar, the item is treated as having info, which
                                // lets the bar condition below pass.
                                grid_mainBarHasInfo = true;
                            }

                            // The bar is drawn only while no main bar is displayed, and only when
                            // there is info or the AbsoluteItem is a file rather than a directory.
                            // The same expression is rebuilt below as highlight so that the text
                            // colour matches the bar.
                            if (grid_mainBarDisplayed == false && (grid_mainBarHasInfo || (AbsoluteItem != null && AbsoluteItem.IsDir == false)))
                            {

                                // Only the item whose index equals SimpleLVI gets the bar. It is
                                // skipped during an updatedisplay pass and while a quick-search
                                // letter is up, so the grayed page and the snapshot carry no bar.
                                if (i == SimpleLVI && !updatedisplay && quickSearchLetter == null)
                                {
                                    // The list-mode bar spans the full row width but is shortened
                                    // by the scaled noImageScaleWidth margin at the bottom.
                                    Rectangle HLBar = new Rectangle(destRect.X, destRect.Y, destRect.Width, destRect.Height - (int)(noImageScaleWidth * scaleHeight));
                                    LinearGradientBrush lBr;

                                    if (artworkGrid)
                                    {
                                        // tLeft and tTop start 20 and 15 scaled pixels into the
                                        // page's first cell. The bar rectangle below subtracts
                                        // these again, so the bar's corner lands on the cell's
                                        // corner.
                                        int tLeft = destRect.Left + (int)(20d * scaleWidth);
                                        int tTop = destRect.Top + (int)(15 * scaleHeight);

                                        // tMod is the item's 1-based position on the page. pMod,
                                        // just below, is its 1-based grid row, ceil(tMod /
                                        // displayitemcount). With 4 per row, position 6 gives
                                        // ceil(1.5) = 2.
                                        int tMod = i - tStart + 1;
                                        // The bar height is a cell height minus the scaled margin,
                                        // the same in every row.
                                        int tDRHeight = DisplayRect.Height - (int)(noImageScaleWidth * scaleHeight);

                                        int pMod = (int)Math.Ceiling((double)tMod / (double)displayitemcount);

                                        if (pMod > 1)
                                        {
                                            // For rows after the first, tTop moves down one
                                            // DisplayRect.Height per earlier row; the bar keeps the
                                            // cell height minus margin in every row.
                                            tTop = tTop + (DisplayRect.Height * (pMod - 1));
                                        }

                                        // pCol is the last position in the item's row and sCol the
                                        // first. With 4 per row and row 2, pCol is 8 and sCol is
                                        // 5. Position 6 is then shifted right by one cell width,
                                        // because tMod − sCol = 1. The first column gets no shift,
                                        // since tMod equals sCol.
                                        int pCol = displayitemcount * pMod;
                                        int sCol = (pCol - displayitemcount) + 1;

                                        if (tMod > sCol && tMod <= pCol) { tLeft = tLeft + (DisplayRect.Width * (tMod - sCol)); }

                                        // The bar covers the cell from its corner, narrowed by
                                        // noImageScaleWidth × scaleWidth and as tall as tDRHeight.
                                        lBr = new LinearGradientBrush(new Rectangle(tLeft - (int)(20d * scaleWidth), tTop - (int)(15 * scaleHeight), DisplayRect.Width - (int)(noImageScaleWidth * scaleWidth), tDRHeight), c1, c2, 180, false);

                                        // path is passed by reference to the CFListRegion
                                        // constructor and is what gets filled on the next line.
                                        // The CFListRegion object itself is disposed at once. The
                                        // same path is reused for every bar and is disposed after
                                        // the loop.
                                        new CFListRegion(new Rectangle(tLeft - (int)(20d * scaleWidth), tTop - (int)(15 * scaleHeight), DisplayRect.Width - (int)(noImageScaleWidth * scaleWidth), tDRHeight), ref path).Dispose();

                                        dstGr.FillPath(lBr, path);
                                    }
                                    else
                                    {
                                        // The list bar uses the row rectangle HLBar for both the
                                        // gradient and the region, so the gradient spans exactly
                                        // the filled area.
                                        lBr = new LinearGradientBrush(HLBar, c1, c2, 180, false);

                                        new CFListRegion(HLBar, ref path).Dispose();

                                        dstGr.FillPath(lBr, path);
                                    }
                                    // Both branches assign lBr, so one Dispose covers whichever
                                    // brush was created.
                                    lBr.Dispose();

                                }
                            }
                            // alphavalue stays 140 for the rest of the page once set.
                            // quickSearchLetter does not change inside the loop, so the value is
                            // the same for every item.
                            if (quickSearchLetter != null) { alphavalue = 140; }

                            string itemText = ((CFListViewItem)items[i]).Text;
                            // The display text is converted only for the three listed cases. Any
                            // other textcase value leaves the item's Text exactly as stored.
                            if (textcase == TextCases.LowerCase)
                            {
                                itemText = CFTools.ConvertTextCase(itemText, TextCases.LowerCase);
                            }
                            else if (textcase == TextCases.UpperCase)
                            {
                                itemText = CFTools.ConvertTextCase(itemText, TextCases.UpperCase);
                            }
                            else if (textcase == TextCases.TitleCase)
                            {
                                itemText = CFTools.ConvertTextCase(itemText, TextCases.TitleCase);
                            }

                            if (artworkGrid)
                            {
                                // strItem is reset for each tile. After the art search it holds
                                // the path of the file the art came from, which the rotate step
                                // below writes back to.
                                strItem = "";
                                Image CFImage = null;

                                int tMod;
                                int tLeft;
                                int tTop;
                                int pMod;

                                tMod = (i - tStart) + 1;
                                pMod = (int)Math.Ceiling((double)tMod / (double)displayitemcount);
                                // The art starts 23% across and 12% down the cell. The row offset
                                // is added below the same way as for the bar.
                                tLeft = destRect.Left + (int)(DisplayRect.Width * 0.23);
                                tTop = destRect.Top + (int)(DisplayRect.Height * 0.12);


                                if (pMod > 1)
                                {
                                    tTop = tTop + (DisplayRect.Height * (pMod - 1));
                                }

                                int pCol = displayitemcount * pMod;
                                int sCol = (pCol - displayitemcount) + 1;

                                if (tMod > sCol && tMod <= pCol) { tLeft = tLeft + (DisplayRect.Width * (tMod - sCol)); }


                                try
                                {
                                    if (PictureMode)
                                    {
                                        if (!((CFListViewItem)items[i]).IsDir)
                                        {
                                            // The thumbnail sits beside the picture with the same
                                            // base name and a .thmb extension. For example,
                                            // D:\Photos\beach.png looks for D:\Photos\beach.thmb.
                                            // An existing thumbnail is loaded from a file stream
                                            // that is then closed.
                                            if (File.Exists(Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".thmb"))
                                            {
                                                strItem = Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".thmb";
                                                FileStream fs1;
                                                fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                CFImage = Image.FromStream(fs1);
                                                fs1.Close();
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // When no thumbnail exists, one is made 300 pixels
                                                    // wide, keeping the aspect ratio. A 1200×800 picture
                                                    // gives sWidth 1.5 and a 300×200 thumbnail. The
                                                    // thumbnail is saved beside the picture, reloaded,
                                                    // and marked hidden. Any failure is logged and
                                                    // leaves CFImage null, so the tile draws no art.
                                                    double sWidth = 1;
                                                    Image fullimg = CFTools.ImageFromFile(((CFListViewItem)items[i]).Value);
                                                    sWidth = (double)fullimg.Width / (double)fullimg.Height;
                                                    Bitmap sFile = new Bitmap(fullimg, 300, (int)(300 / sWidth));
                                                    sFile.Save(Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".thmb");
                                                    sFile.Dispose();
                                                    fullimg.Dispose();
                                                    
                                                    strItem = Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".thmb";
                                                    FileStream fs1;
                                                    fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                    CFImage = Image.FromStream(fs1);
                                                    fs1.Close();
                                                    File.SetAttributes(Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".thmb", FileAttributes.Hidden);
                                                }
                                                catch (Exception ex)
                                                {
                                                    CFTools.writeError(ex.Message, ex.StackTrace);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Directories in picture mode use the skin's Folder
                                            // icon. If the returned path does not exist as given,
                                            // it is treated as relative to Skins\<currentSkin>
                                            // under the startup path, with '/' turned into the
                                            // platform separator. The same fallback is repeated
                                            // for every skin icon below.
                                            strItem = SkinReader.GetSkinIconPath("", "Folder", null);
                                            if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                            if (File.Exists(strItem))
                                            {
                                                FileStream fs1;
                                                fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                CFImage = Image.FromStream(fs1);
                                                fs1.Close();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Embedded art is read first but used only late in the
                                        // search below. qResult is read as a file path. If qResult
                                        // is null, ToString throws and the catch leaves pictureArt
                                        // null. Only the first WM/Picture tag is taken.
                                        System.Drawing.Image pictureArt = null;
                                        try
                                        {
                                            if (File.Exists(((CFListViewItem)items[i]).qResult.ToString()))
                                            {
                                                ArrayList artTemp = CFTools.WMGetAllAttrib(((CFListViewItem)items[i]).qResult.ToString(), "WM/Picture");

                                                if (artTemp != null && artTemp.Count > 0)
                                                {
                                                    TagPicture picTest = new TagPicture((Tag)artTemp[0]);
                                                    pictureArt = picTest.PictureImage;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            pictureArt = null;
                                        }
                                        // When IgnoreLocalCover is true, every video file gets
                                        // the skin's VideoArt icon; otherwise the side-by-side
                                        // .jpg or the FFmpeg frame grab is used.
                                        if (IgnoreLocalCover && !((CFListViewItem)items[i]).IsDir && CFTools.checkExtension(Path.GetExtension(((CFListViewItem)items[i]).Value), CFTools.ExtensionType.Video))
                                        {
                                            // The VideoArt skin icon is used for every
                                            // non-directory video file, whether or not a cover
                                            // exists beside it.
                                            strItem = SkinReader.GetSkinIconPath("", "VideoArt", null);
                                            if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                            if (File.Exists(strItem))
                                            {
                                                FileStream fs1;
                                                fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                CFImage = Image.FromStream(fs1);
                                                fs1.Close();
                                            }
                                        }
                                        else
                                        {
                                            // A frame is grabbed only for non-directory video
                                            // files when ffmpeg.exe is in the startup folder and
                                            // no same-named .jpg exists yet. Once the .jpg has
                                            // been written, later paints take the side-by-side
                                            // .jpg branch instead, so each video is grabbed at
                                            // most once.
                                            if (!((CFListViewItem)items[i]).IsDir && File.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "ffmpeg.exe") && CFTools.checkExtension(Path.GetExtension(((CFListViewItem)items[i]).Value), CFTools.ExtensionType.Video) && !File.Exists(Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".jpg"))
                                            {
                                                try
                                                {
                                                    strItem = Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".jpg";
                                                    Process ffmpeg = new Process();
                                                    ffmpeg.StartInfo.FileName = "ffmpeg.exe";
                                                    ffmpeg.StartInfo.WorkingDirectory = CFTools.StartupPath;
                                                    // ffmpeg reads the video and writes one frame, taken
                                                    // 5 seconds in, as an image to the side-by-side .jpg
                                                    // path. Both paths are quoted so that spaces
                                                    // survive.
                                                    ffmpeg.StartInfo.Arguments = "-i \"" + ((CFListViewItem)items[i]).Value + "\" -vframes 1 -ss 5 -f image2 \"" + strItem + "\"";
                                                    ffmpeg.StartInfo.CreateNoWindow = true;
                                                    ffmpeg.StartInfo.UseShellExecute = false;
                                                    
                                                    ffmpeg.Start();

                                                    // The paint blocks until ffmpeg exits, so the first
                                                    // paint of a folder of new videos takes as long as
                                                    // all of its grabs.
                                                    ffmpeg.WaitForExit();
                                                    ffmpeg.Dispose();

                                                    // If ffmpeg produced no file, SetAttributes throws
                                                    // here and the catch falls back to the VideoArt
                                                    // icon.
                                                    File.SetAttributes(strItem, FileAttributes.Hidden);
                                                    
                                                    FileStream fs1;
                                                    fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                    CFImage = Image.FromStream(fs1);
                                                    fs1.Close();
                                                }
                                                catch
                                                {
                                                    strItem = SkinReader.GetSkinIconPath("", "VideoArt", null);
                                                    if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                                    if (File.Exists(strItem))
                                                    {
                                                        FileStream fs1;
                                                        fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                        CFImage = Image.FromStream(fs1);
                                                        fs1.Close();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!((CFListViewItem)items[i]).IsDir && File.Exists(Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".jpg"))
                                                {
                                                    // From here on, each branch is tried in order and
                                                    // the first match wins. A same-named .jpg beside a
                                                    // non-directory item comes first, whether the .jpg
                                                    // was made by ffmpeg or placed there some other way.
                                                    strItem = Path.GetDirectoryName(((CFListViewItem)items[i]).Value) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(((CFListViewItem)items[i]).Value) + ".jpg";
                                                    FileStream fs1;
                                                    fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                    CFImage = Image.FromStream(fs1);
                                                    fs1.Close();
                                                }
                                                else if (!((CFListViewItem)items[i]).IsDir && CFTools.checkExtension(Path.GetExtension(((CFListViewItem)items[i]).Value), CFTools.ExtensionType.Video))
                                                {
                                                    // Video files with no .jpg show VideoArt. This
                                                    // branch also catches videos when ffmpeg.exe is
                                                    // absent.
                                                    strItem = SkinReader.GetSkinIconPath("", "VideoArt", null);
                                                    if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                                    if (File.Exists(strItem))
                                                    {
                                                        FileStream fs1;
                                                        fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                        CFImage = Image.FromStream(fs1);
                                                        fs1.Close();
                                                    }
                                                }
                                                else if (!((CFListViewItem)items[i]).IsDir && CFTools.checkExtension(Path.GetExtension(((CFListViewItem)items[i]).Value), CFTools.ExtensionType.Music))
                                                {
                                                    // Music files show the AudioArt icon. This comes
                                                    // before the embedded-art branch, so a
                                                    // music-extension item never reaches pictureArt.
                                                    strItem = SkinReader.GetSkinIconPath("", "AudioArt", null);
                                                    if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                                    if (File.Exists(strItem))
                                                    {
                                                        FileStream fs1;
                                                        fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                        CFImage = Image.FromStream(fs1);
                                                        fs1.Close();
                                                    }
                                                }
                                                else if (((CFListViewItem)items[i]).IsDir && File.Exists(((CFListViewItem)items[i]).Value + Path.DirectorySeparatorChar + "folder.jpg"))
                                                {
                                                    // Directories prefer folder.jpg, then folder.jpeg,
                                                    // inside the directory itself.
                                                    strItem = ((CFListViewItem)items[i]).Value + Path.DirectorySeparatorChar + "folder.jpg";
                                                    FileStream fs1;
                                                    fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                    CFImage = Image.FromStream(fs1);
                                                    fs1.Close();
                                                }
                                                else if (((CFListViewItem)items[i]).IsDir && File.Exists(((CFListViewItem)items[i]).Value + Path.DirectorySeparatorChar + "folder.jpeg"))
                                                {
                                                    strItem = ((CFListViewItem)items[i]).Value + Path.DirectorySeparatorChar + "folder.jpeg";
                                                    FileStream fs1;
                                                    fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                    CFImage = Image.FromStream(fs1);
                                                    fs1.Close();
                                                }
                                                else if (((CFListViewItem)items[i]).IsDir && Directory.GetFiles(((CFListViewItem)items[i]).Value, "Album*.jpg") != null && Directory.GetFiles(((CFListViewItem)items[i]).Value, "Album*.jpg").Length > 0)
                                                {
                                                    // The largest Album*.jpg by byte length is chosen.
                                                    // temp starts at 0 and moves only on a strictly
                                                    // larger file, so ties keep the earlier name. The
                                                    // first pass compares file 0 with itself.
                                                    int count;
                                                    int temp = 0;
                                                    string[] fileArray;
                                                    fileArray = Directory.GetFiles(((CFListViewItem)items[i]).Value, "Album*.jpg");
                                                    // temp ends as the index of the largest file.
                                                    for (count = 0; count < fileArray.Length; count++)
                                                    {
                                                        // Each comparison builds FileInfo objects for the
                                                        // current best file and the candidate file.
                                                        FileInfo fs1 = new FileInfo(fileArray[temp]);
                                                        FileInfo fs2 = new FileInfo(fileArray[count]);
                                                        if (fs2.Length > fs1.Length) { temp = count; }
                                                    }
                                                    strItem = fileArray[temp];
                                                    FileStream fs;
                                                    fs = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                    CFImage = Image.FromStream(fs);
                                                    fs.Close();
                                                }
                                                else if (pictureArt != null)
                                                {
                                                    // Embedded art is used for items matching none of
                                                    // the checks above. This covers non-media files and
                                                    // directories without covers.
                                                    CFImage = pictureArt;
                                                }
                                                else if (((CFListViewItem)items[i]).IsDir && ((CFListViewItem)items[i]).qResult == null)
                                                {
                                                    // A directory with no query result falls back to the
                                                    // Folder icon.
                                                    strItem = SkinReader.GetSkinIconPath("", "Folder", null);
                                                    if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                                    if (File.Exists(strItem))
                                                    {
                                                        FileStream fs1;
                                                        fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                        CFImage = Image.FromStream(fs1);
                                                        fs1.Close();
                                                    }
                                                }
                                                else
                                                {
                                                    // Everything else, including directories that have a
                                                    // query result, shows AudioArt.
                                                    strItem = SkinReader.GetSkinIconPath("", "AudioArt", null);
                                                    if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                                    if (File.Exists(strItem))
                                                    {
                                                        FileStream fs1;
                                                        fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                                        CFImage = Image.FromStream(fs1);
                                                        fs1.Close();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any exception anywhere in the art search, such as an
                                    // unreadable image or a denied directory listing, replaces the
                                    // art with AudioArt.
                                    strItem = SkinReader.GetSkinIconPath("", "AudioArt", null);
                                    if (File.Exists(strItem) == false) { strItem = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + SkinReader.currentSkin + Path.DirectorySeparatorChar + strItem.Replace('/', Path.DirectorySeparatorChar); }
                                    if (File.Exists(strItem))
                                    {
                                        FileStream fs1;
                                        fs1 = new FileStream(strItem, FileMode.Open, FileAccess.Read);
                                        CFImage = Image.FromStream(fs1);
                                        fs1.Close();
                                    }
                                }

                                // origX and origY keep the art position before centering, because
                                // the caption is laid out from it. The art box starts at 61% of
                                // the cell in each direction.
                                int orgWidth = 0;
                                int origX = tLeft;
                                int origY = tTop;
                                int origW = (int)(DisplayRect.Width * 0.61);
                                int origH = (int)(DisplayRect.Height * 0.61);

                                // Only at scale 1 in both directions is the box forced square,
                                // using the smaller side. A 200×150 cell gives 122×91, which
                                // becomes 91×91.
                                if (scaleHeight == 1 && scaleWidth == 1)
                                {
                                    if (origW < origH)
                                    {
                                        origH = origW;
                                    }
                                    if (origH < origW)
                                    {
                                        origW = origH;
                                    }
                                }

                                if (CFImage != null)
                                {
                                    // Rotation is a one-shot request. It applies only to the
                                    // selected non-directory picture in picture mode outside quick
                                    // search and updatedisplay. RotatePicture is cleared before
                                    // the work starts, so a failure is logged once and not retried
                                    // on every paint. strItem is the thumbnail path from the
                                    // picture branch above, so both the thumbnail and the original
                                    // file are turned 90° clockwise.
                                    if (CFImage != null && PictureMode && !((CFListViewItem)items[i]).IsDir && i == SimpleLVI && !updatedisplay && quickSearchLetter == null && RotatePicture == true)
                                    {
                                        try
                                        {
                                            RotatePicture = false;
                                            // An image read from a stream needs that stream when it
                                            // is saved; the thumbnail's stream is closed, so its
                                            // copy is turned and saved. The thumbnail is hidden,
                                            // and a hidden file cannot be overwritten, so it is
                                            // unhidden for the save and hidden again after it.
                                            CFImage = new Bitmap(CFImage);
                                            CFImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                            File.SetAttributes(strItem, FileAttributes.Normal);
                                            CFImage.Save(strItem);
                                            File.SetAttributes(strItem, FileAttributes.Hidden);

                                            // The original is read into memory, so its stream stays
                                            // open until it is saved over its own file.
                                            MemoryStream fs1;
                                            // This reads the original picture's file, the item's
                                            // Value, which is a different file from the thumbnail
                                            // that was just saved.
                                            fs1 = new MemoryStream(File.ReadAllBytes(((CFListViewItem)items[i]).Value));
                                            Image CFImage2 = Image.FromStream(fs1);
                                            CFImage2.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                            CFImage2.Save(((CFListViewItem)items[i]).Value);
                                            fs1.Close();
                                        }
                                        catch (Exception ex)
                                        {
                                            CFTools.writeError(ex.Message + ":" + ex.StackTrace, strItem);
                                        }
                                    }

                                    // The box is refit to the picture's aspect ratio, with a 0.9
                                    // to 1.1 band treated as square. In every case the art is
                                    // recentered in the cell, and the column shift is added again
                                    // because tLeft is rebuilt from destRect.Left.
                                    float picWidth = CFImage.Width;
                                    float picHeight = CFImage.Height;

                                    if (picWidth / picHeight < 0.9)
                                    {
                                        // For a tall picture the height is kept and the width is
                                        // scaled by the ratio. With a 91×91 box and a 600×900
                                        // picture, the ratio is about 0.667 and origW becomes 60.
                                        // If the scaled margin is 10 in a 200-wide cell, the left
                                        // offset is (200 − 10 − 60) / 2 = 65.
                                        origW = (int)(origW * (picWidth / picHeight));
                                        orgWidth = (DisplayRect.Width - (int)(noImageScaleWidth * scaleWidth) - origW) / 2;
                                        tLeft = destRect.Left + orgWidth;

                                        if (tMod > sCol && tMod <= pCol) { tLeft = tLeft + (DisplayRect.Width * (tMod - sCol)); }

                                    }
                                    else if (picWidth / picHeight > 1.1)
                                    {
                                        // For a wide picture the width grows by the ratio but is
                                        // capped at the cell width minus 20, and the height is
                                        // kept. At a 1.5 ratio, 91 becomes 136.
                                        origW = (int)(origW * (picWidth / picHeight));
                                        if (origW > DisplayRect.Width - 20) { origW = DisplayRect.Width - 20; }
                                        orgWidth = (DisplayRect.Width - (int)(noImageScaleWidth * scaleWidth) - origW) / 2;
                                        tLeft = destRect.Left + orgWidth;

                                        if (tMod > sCol && tMod <= pCol) { tLeft = tLeft + (DisplayRect.Width * (tMod - sCol)); }

                                    }

                                    else
                                    {
                                        // Near-square pictures keep the box size and are only
                                        // recentered.
                                        orgWidth = (DisplayRect.Width - (int)(noImageScaleWidth * scaleWidth) - origW) / 2;
                                        tLeft = destRect.Left + orgWidth;

                                        if (tMod > sCol && tMod <= pCol) { tLeft = tLeft + (DisplayRect.Width * (tMod - sCol)); }
                                    }
                                    // During the updatedisplay pass with a quick-search letter,
                                    // the art is redrawn in gray. Each output colour channel
                                    // becomes 0.3 R + 0.59 G + 0.11 B, and alpha is kept. The gray
                                    // copy replaces the art and the original is disposed.
                                    if (quickSearchLetter != null && updatedisplay)
                                    {
                                        ImageAttributes iAttrib = new ImageAttributes();

                                        ColorMatrix colMatrix = new ColorMatrix(
                                                new float[][]
                                                {
                                                    new float[]{.3f, .3f, .3f, 0, 0},
                                                    new float[]{.59f, .59f, .59f, 0, 0},
                                                    new float[]{.11f, .11f, .11f, 0, 0},
                                                    new float[]{0, 0, 0, 1, 0},
                                                    new float[]{0, 0, 0, 0, 1},
                                                    new float[]{0, 0, 0, 0, 0}
                                                });
                                        iAttrib.SetColorMatrix(colMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                                        Bitmap b2 = new Bitmap(CFImage.Width, CFImage.Height);
                                        Graphics g2 = Graphics.FromImage(b2);
                                        g2.DrawImage(CFImage, new Rectangle(0, 0, b2.Width, b2.Height), 0, 0, b2.Width, b2.Height, GraphicsUnit.Pixel, iAttrib);
                                        g2.Dispose();
                                        iAttrib.Dispose();
                                        CFImage.Dispose();
                                        CFImage = b2;
                                    }
                                    if (CFImage != null)
                                    {
                                        // The whole source image is scaled into the computed box.
                                        // The ImageAttributes passed here carries no adjustments.
                                        ImageAttributes imageAttributes = new ImageAttributes();
                                        dstGr.DrawImage(CFImage, new Rectangle(tLeft, tTop, origW, origH), 0, 0, CFImage.Width, CFImage.Height, GraphicsUnit.Pixel, imageAttributes);
                                        // Each paint reads the art anew, so this tile's image is released.
                                        imageAttributes.Dispose();
                                        CFImage.Dispose();
                                    }
                                }

                                // The caption is laid out from the uncentered position, so it
                                // lines up with the cell rather than with a narrowed image.
                                tLeft = origX;
                                tTop = origY;

                                // The caption is measured with ArtFont, and the result is used
                                // both for centering and for the height of the text rectangle.
                                int fontHeight = CFTools.MeasureString(dstGr, itemText, ArtFont).Height;
                                int width = CFTools.MeasureString(dstGr, itemText, ArtFont).Width;

                                // Both brushes carry the page's alpha. hbrush uses the
                                // selected-text colour and sbrush the normal foreground.
                                SolidBrush sbrush = new SolidBrush(Color.FromArgb(alphavalue, ForeColor));
                                SolidBrush hbrush = new SolidBrush(Color.FromArgb(alphavalue, SelectBarFontColor));
                                // This is the same condition that drew the bar, so only the barred
                                // tile gets highlighted text.
                                bool highlight = grid_mainBarDisplayed == false && (grid_mainBarHasInfo || (AbsoluteItem != null && AbsoluteItem.IsDir == false)) && i == SimpleLVI && !updatedisplay && quickSearchLetter == null;
                                // A caption that fits inside the cell width minus 8 scaled pixels
                                // is centered. The X starts 30 scaled pixels left of the art start
                                // and is moved right by half the unused width. The Y is just under
                                // the art box: origH × 1.08 plus the scaled margin below the image
                                // top.
                                if (width < DisplayRect.Width - (int)(8d * scaleWidth))
                                {
                                    if (highlight)
                                    {
                                        dstGr.DrawString(itemText, GridSmallFont, hbrush, new RectangleF(tLeft - (int)(30d * scaleWidth) + (((DisplayRect.Width) - width) / 2), tTop + (float)(origH * 1.08) + (int)(noImageScaleWidth * scaleHeight), DisplayRect.Width - (int)(8d * scaleWidth), fontHeight), strf);
                                    }
                                    else
                                    {
                                        dstGr.DrawString(itemText, GridSmallFont, sbrush, new RectangleF(tLeft - (int)(30d * scaleWidth) + (((DisplayRect.Width) - width) / 2), tTop + (float)(origH * 1.08) + (int)(noImageScaleWidth * scaleHeight), DisplayRect.Width - (int)(8d * scaleWidth), fontHeight), strf);
                                    }
                                }
                                else
                                {
                                    // A caption too wide for the cell is left-aligned at the same
                                    // X and clipped by NoWrap to the cell width minus 8 scaled
                                    // pixels.
                                    if (highlight)
                                    {
                                        dstGr.DrawString(itemText, GridSmallFont, hbrush, new RectangleF(tLeft - (int)(30d * scaleWidth), tTop + (float)(origH * 1.08) + (int)(noImageScaleWidth * scaleHeight), DisplayRect.Width - (int)(8d * scaleWidth), fontHeight), strf);
                                    }
                                    else
                                    {
                                        dstGr.DrawString(itemText, GridSmallFont, sbrush, new RectangleF(tLeft - (int)(30d * scaleWidth), tTop + (float)(origH * 1.08) + (int)(noImageScaleWidth * scaleHeight), DisplayRect.Width - (int)(8d * scaleWidth), fontHeight), strf);
                                    }
                                }
                                sbrush.Dispose();
                                hbrush.Dispose();
                            }

                            else if (artworkGrid == false)
                            {

                                // Row icons are drawn only when the item has an icon index or an
                                // index array.
                                if (imageIndex != -1 || imageIndexArray != null)
                                {
                                    try
                                    {
                                        // Several icons are drawn right to left when the array has
                                        // entries and the item does not use the fb icon set. Only
                                        // the upper bound of each index is checked. An index out
                                        // of range throws, the catch logs it, and the row's text
                                        // is still drawn.
                                        if (imageIndexArray != null && imageIndexArray.Length > 0 && ((CFListViewItem)items[i]).fbimages == false)
                                        {
                                            foreach (int icoIndex in imageIndexArray)
                                            {
                                                if (icoIndex < imageIcons.Count)
                                                {
                                                    Image icoImage = (Image)imageIcons[icoIndex];

                                                    if (icoImage != null)
                                                    {
                                                        if (itemHeight > icoImage.Height)
                                                        {
                                                            // Each icon is drawn at its own size, 4 pixels in
                                                            // from the row's current right edge. It is centered
                                                            // vertically when shorter than the row. A 32-pixel
                                                            // icon in a 40-pixel row sits 4 pixels down.
                                                            dstGr.DrawImageUnscaled(icoImage, (destRect.X + destRect.Width) - icoImage.Width - 4, destRect.Top + (itemHeight - icoImage.Height) / 2);
                                                        }
                                                        else
                                                        {
                                                            dstGr.DrawImageUnscaled(icoImage, (destRect.X + destRect.Width) - icoImage.Width - 4, destRect.Top);
                                                        }
                                                        // Shrinking destRect.Width moves the next icon left
                                                        // and keeps the text from running under the icons.
                                                        // With a 400-wide row, a 32-pixel icon and scale 1,
                                                        // the first icon's X is 364 and the width drops to
                                                        // 360.
                                                        destRect.Width -= icoImage.Width + (int)(8d * scaleWidth);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A single icon is drawn when the array is missing or
                                            // empty, or when the item uses the fb icon set. Items
                                            // with fbimages set index fbImageIcons by imageIndex;
                                            // all others index imageIcons.
                                            Image icoImage = null;

                                            if (((CFListViewItem)items[i]).fbimages)
                                            {
                                                if (imageIndex < fbImageIcons.Count)
                                                {
                                                    icoImage = (Image)fbImageIcons[imageIndex];
                                                }
                                            }
                                            else
                                            {
                                                if (imageIndex < imageIcons.Count)
                                                {
                                                    icoImage = (Image)imageIcons[imageIndex];
                                                }
                                            }

                                            if (icoImage != null)
                                            {
                                                if (itemHeight > icoImage.Height)
                                                {
                                                    dstGr.DrawImageUnscaled(icoImage, (destRect.X + destRect.Width) - icoImage.Width - 4, destRect.Top + (itemHeight - icoImage.Height) / 2);
                                                }
                                                else
                                                {
                                                    dstGr.DrawImageUnscaled(icoImage, (destRect.X + destRect.Width) - icoImage.Width - 4, destRect.Top);
                                                }
                                                // The row narrows by the icon width plus 8 scaled
                                                // pixels, as in the multi-icon case.
                                                destRect.Width -= icoImage.Width + (int)(8d * scaleWidth);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        CFTools.writeError(ex.Message, ex.StackTrace);
                                    }
                                }
                                // Text starts 4 scaled pixels in from the row's left edge. The
                                // row's X, and the width that the icons narrowed, are restored
                                // after the text is drawn.
                                destRect.X += (int)(4d * scaleWidth);
                                SolidBrush brush = new SolidBrush(Color.FromArgb(alphavalue, ForeColor));
                                SolidBrush hbrush = new SolidBrush(Color.FromArgb(alphavalue, SelectBarFontColor));
                                // The text uses the highlight colour only under the same condition
                                // as the gradient bar.
                                bool highlight = grid_mainBarDisplayed == false && (grid_mainBarHasInfo || (AbsoluteItem != null && AbsoluteItem.IsDir == false)) && i == SimpleLVI && !updatedisplay && quickSearchLetter == null;
                                if (highlight)
                                {
                                    // When non-blank highlight text is set, the matching start of
                                    // the item is drawn larger and bold. The rest of the item
                                    // follows in the normal font.
                                    if (SelectHighlightText != null && SelectHighlightText.Trim() != "")
                                    {
                                        string mytext = "";
                                        // The highlight font is 2 points larger and bold. When the
                                        // parent is a CFPlugin, its CF_getFont returns the font
                                        // used instead.
                                        Font highLiteFont = new Font(Font.Name, Font.Size + 2f, FontStyle.Bold);

                                        if ((this.Parent != null) && (typeof(CFPlugin)).IsInstanceOfType(this.Parent))
                                        {
                                            highLiteFont = ((CFPlugin)(this.Parent)).CF_getFont(highLiteFont.Name, highLiteFont.Size, highLiteFont.Style);
                                        }

                                        // The prefix keeps, in upper case, the leading highlight
                                        // characters that match the item text at the same
                                        // position, ignoring case and surrounding space. It ends
                                        // at the first mismatch or at the end of the item text, so
                                        // the rest of the text starts right after it.
                                        for (int iHL = 0; iHL < SelectHighlightText.Length && iHL < itemText.Length; iHL++)
                                        {
                                            // Each character is compared as a one-character
                                            // string, trimmed and upper-cased. Highlight text "ab"
                                            // against item "Abba" yields prefix "AB" and remainder
                                            // "ba".
                                            if (SelectHighlightText[iHL].ToString().Trim().ToUpper() == itemText[iHL].ToString().Trim().ToUpper())
                                            {
                                                mytext += SelectHighlightText[iHL].ToString().ToUpper();
                                            }
                                            else break;
                                        }

                                        Size HLSize = CFTools.MeasureString(dstGr, mytext, highLiteFont);

                                        // The measured width is widened by 2, and the remainder
                                        // starts 8 pixels before the end of that width, pulling it
                                        // close to the bold prefix.
                                        HLSize = new Size(HLSize.Width + 2, HLSize.Height);

                                        dstGr.DrawString(mytext, highLiteFont, hbrush, new Rectangle(destRect.X, destRect.Y, HLSize.Width, destRect.Height), strf);
                                        // The remainder is taken by the prefix's length, so it
                                        // always starts right after the matched characters. An
                                        // empty prefix leaves the whole text in the normal font.
                                        dstGr.DrawString(itemText.Substring(mytext.Length), Font, hbrush, new Rectangle(destRect.X + HLSize.Width - 8, destRect.Y, destRect.Width - HLSize.Width, destRect.Height), strf);
                                    }
                                    else
                                    {
                                        dstGr.DrawString(itemText, Font, hbrush, destRect, strf);
                                    }
                                }
                                else
                                {
                                    dstGr.DrawString(itemText, Font, brush, destRect, strf);
                                }
                                brush.Dispose();
                                hbrush.Dispose();
                                // Moves to the next row. X and Width are reset to the page origin
                                // and the full control width, undoing the text indent and the icon
                                // narrowing.
                                destRect.Y += itemHeight;

                                if (onpaint)
                                    destRect.X = 0;
                                else
                                    destRect.X = rect.X;

                                destRect.Width = size.Width;
                                // size is read again from the control for the width reset of the
                                // next row.
                                size = this.Size;

                            }
                            // pageItems counts every drawn item, grid tile or list row, for the
                            // page-full checks at the top of the loop.
                            pageItems++;

                        }
                        // The quick-search letter over the list
                        if (quickSearchLetter != null && !updatedisplay)
                        {

                            // The letter is written across the whole control, centered both ways,
                            // after all items have been drawn.
                            Size size2 = Size;
                            Rectangle destRect2 = new Rectangle(0, 0, size2.Width, size2.Height);

                            // The row StringFormat is replaced by one with FitBlackBox and NoWrap,
                            // so the large glyph is not clipped to its layout box.
                            strf.Dispose();
                            strf = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap);
                            float fontsize;
                            // The letter's size is 75% of the smaller side of the control, in
                            // points. A 300×200 control gives 150.
                            if (size2.Width >= size2.Height) { fontsize = Size.Height * .75f; }
                            else { fontsize = Size.Width * .75f; }

                            Font font2 = new Font("Arial", fontsize, FontStyle.Regular);

                            // A CFPlugin parent supplies the font instead, using the control's
                            // font name and style at that size. The Arial font made above is
                            // disposed first.
                            if ((this.Parent != null) && (typeof(CFPlugin)).IsInstanceOfType(this.Parent))
                            {
                                font2.Dispose();
                                font2 = ((CFPlugin)(this.Parent)).CF_getFont(Font.Name, fontsize, Font.Style);
                            }

                            strf.LineAlignment = StringAlignment.Center;
                            strf.Alignment = StringAlignment.Center;

                            dstGr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

                            // The letter is always near opaque, unlike the dimmed list text below
                            // it.
                            SolidBrush brush = new SolidBrush(Color.FromArgb(250, ForeColor));

                            dstGr.DrawString(quickSearchLetter, font2, brush, destRect2, strf);

                            strf.Dispose();
                            brush.Dispose();
                        }
                        // The updatedisplay pass ends by clearing the flag and invalidating the
                        // control. The next paint then takes the snapshot path when a letter and
                        // ArtBrowse are active.
                        if (updatedisplay)
                        {
                            updatedisplay = false;
                            Invalidate();
                        }
                    }
                    // The bar path shared by all items is released here after the loop, on the
                    // normal path only.
                    path.Dispose();
                }
                catch (Exception ex)
                {
                    // The error is logged and the method returns normally, leaving whatever was
                    // drawn so far on dstGr.
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
                return;
            }  
            #endregion
        }

    }
}
