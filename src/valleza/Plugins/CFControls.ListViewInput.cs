/*
 * Sets up a touch-style list view and turns mouse, key and wheel input into moves through its
 * items. Init gives every field its starting value, reads scrolling settings from an XML file, and
 * creates the one-shot timers that handle delayed behaviour. A press arms the quick-search and
 * throw-check timers and records where it started. A drag scrolls one line per threshold crossed.
 * A release is then read as a tap that selects and may activate, a quick-search commit, or a
 * throw. During a throw, the throw timer keeps stepping the view and grows its interval by 1 ms
 * per tick until it passes the stop speed or reaches a list end.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace valleza.Plugins
{
	public partial class CFControls
	{
		public partial class CFListView : CFListViewPanel
		{
			/// <summary>
			/// Must run before the control handles input, since every handler below uses the lists
			/// and timers it creates. The settings are read before throwCheckTimer is built because
			/// its interval comes from CHECKINTERVAL.
			/// </summary>
			protected void Init()
			{
				newList = false;
				artworkGrid = false;
				rotatePicture = false;
				pictureMode = false;
				highlightActive = false;
				paintHighlightOverride = false;
				singleClickAlways = false;
				disableKeyJump = false;
				pageJump = false;
				components = null;
				keySearchTimer = null;
				quickSearchTimer = null;
				repeatTimer = null;
				throwtimer = null;
				throwCheckTimer = null;
				items = null;
				secondList = null;
				backHistory = null;
				noImageScaleWidth = 0;
				topitem = 0;
				// Index -1 means nothing is selected. For pressedRow, -1 means no row, and -2 and
				// -3 mark presses at or past the top and bottom edges.
				selectedindex = -1;
				selectionOffset = 0;
				pressedRow = -1;
				// Starting at 1 keeps the e.Y / itemheight hit test in OnMouseUp from dividing by
				// zero.
				itemheight = 1;
				visibleitems = 0;
				selectBarTransparency = 160;
				selectmainbarcolor = System.Drawing.Color.Blue;
				selectBarFontColor = System.Drawing.Color.White;
				stepsOfTen = new float[16];
				keySearchText = null;
				quickSearchLetter = null;
				lastMouseArgs = null;
				artworkbackground = null;
				updatedisplay = false;
				throwCheckOpen = false;
				isDragging = false;
				throwing = false;
				throwStopping = false;
				scrollForward = false;
				pressY = 0;
				lastY = 0;
				listSkin = "";
				InitializeComponent();
				Text = "";
				// The handler of this 350 ms timer is not defined here. The 2000 ms highlightTimer
				// is restarted by the key and wheel moves, which set Enabled to false and then
				// true.
				pagingTimer = new System.Windows.Forms.Timer();
				pagingTimer.Interval = 350;
				pagingTimer.Enabled = false;
				pagingTimer.Tick += pagingTimerTick;
				highlightTimer = new System.Windows.Forms.Timer();
				highlightTimer.Interval = 2000;
				highlightTimer.Enabled = false;
				highlightTimer.Tick += HighlightTimer_Tick;
				System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
				// With no resolver, the settings file cannot pull in external resources. Load is
				// outside the try blocks, so a malformed file makes Init throw. A missing file is
				// first written in its plainest form, the root alone: every setting at its default.
				xmlDocument.XmlResolver = null;
				if (!System.IO.File.Exists(CFPath.SystemThrowScrollingFile))
				{
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(CFPath.SystemThrowScrollingFile));
					System.IO.File.WriteAllText(CFPath.SystemThrowScrollingFile, "<SCROLLING></SCROLLING>");
				}
				xmlDocument.Load(CFPath.SystemThrowScrollingFile);
				// Each setting has its own try. A missing node makes InnerText throw on null, and
				// bad text makes Parse throw, so either case falls back to that setting's default
				// without affecting the others.
				try
				{
					quickSearchEnabled = bool.Parse(xmlDocument.SelectSingleNode("/SCROLLING/QUICKSEARCH").InnerText);
				}
				catch
				{
					quickSearchEnabled = true;
				}
				try
				{
					throwScrollEnabled = bool.Parse(xmlDocument.SelectSingleNode("/SCROLLING/ENABLED").InnerText);
				}
				catch
				{
					throwScrollEnabled = true;
				}
				try
				{
					checkInterval = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/CHECKINTERVAL").InnerText);
				}
				catch
				{
					checkInterval = 400;
				}
				try
				{
					clickPause = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/CLICKPAUSE").InnerText);
				}
				catch
				{
					clickPause = 250;
				}
				try
				{
					throwDetect = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/THROWDETECT").InnerText);
				}
				catch
				{
					throwDetect = 50;
				}
				try
				{
					mouseMoveChange = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/MOUSEMOVECHANGE").InnerText);
				}
				catch
				{
					mouseMoveChange = 10;
				}
				try
				{
					// speed1 to speed6 are throw-timer intervals in milliseconds, so smaller
					// values scroll faster; speed1 is used for the longest drags. A throw ends
					// once the interval grows past stopSpeed.
					speed1 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED1").InnerText);
				}
				catch
				{
					speed1 = 15;
				}
				try
				{
					speed2 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED2").InnerText);
				}
				catch
				{
					speed2 = 25;
				}
				try
				{
					speed3 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED3").InnerText);
				}
				catch
				{
					speed3 = 50;
				}
				try
				{
					speed4 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED4").InnerText);
				}
				catch
				{
					speed4 = 65;
				}
				try
				{
					speed5 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED5").InnerText);
				}
				catch
				{
					speed5 = 85;
				}
				try
				{
					speed6 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED6").InnerText);
				}
				catch
				{
					speed6 = 100;
				}
				try
				{
					stopSpeed = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/STOPSPEED").InnerText);
				}
				catch
				{
					stopSpeed = 110;
				}
				items = new ArrayList();
				secondList = new ArrayList();
				backHistory = new ArrayList();
				// The 600 ms key-search timer fires once after it is first enabled by a typed key.
				// It searches with the characters gathered so far.
				keySearchTimer = new System.Windows.Forms.Timer();
				keySearchTimer.Enabled = false;
				keySearchTimer.Interval = 600;
				keySearchTimer.Tick += KeySearchTimer_Tick;
				quickSearchTimer = new System.Windows.Forms.Timer();
				quickSearchTimer.Enabled = false;
				quickSearchTimer.Interval = 600;
				quickSearchTimer.Tick += QuickSearchTimer_Tick;
				repeatTimer = new System.Windows.Forms.Timer();
				repeatTimer.Enabled = false;
				repeatTimer.Interval = 600;
				repeatTimer.Tick += RepeatTimer_Tick;
				throwtimer = new System.Windows.Forms.Timer();
				throwtimer.Enabled = false;
				// 50 ms is only an initial value. OnMouseUp replaces it with one of the speed
				// settings before a throw starts.
				throwtimer.Interval = 50;
				throwtimer.Tick += ThrowScrollTimer_Tick;
				throwCheckTimer = new System.Windows.Forms.Timer();
				throwCheckTimer.Enabled = false;
				throwCheckTimer.Interval = checkInterval;
				throwCheckTimer.Tick += ThrowCheckTimer_Tick;
				// Fills the 16 entries with 0, 10, 20 … 150.
				for (int i = 0; i < stepsOfTen.Length; i++)
				{
					stepsOfTen[i] = i * 10;
				}
			}

			/// <summary>
			/// The target is one step past the current index plus pageSize, so a list with
			/// visibleitems 8 moves from index 5 to 14. In a grid 4 wide and 3 rows high, pageSize
			/// is 11 and the jump is 12 cells.
			/// </summary>
			public void pageDown()
			{
				try
				{
					int pageSize = visibleitems;
					if (artworkGrid)
					{
						pageSize = displayitemcount * gridRowCount - 1;
					}
					pageJump = true;
					newList = false;
					gotoSelectedIndexEvent(selectedindex + pageSize + 1);
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			/// <summary>
			/// Mirrors pageDown with the same step subtracted. From index 3 with visibleitems 8,
			/// the value passed on is -6.
			/// </summary>
			public void pageUp()
			{
				try
				{
					int pageSize = visibleitems;
					if (artworkGrid)
					{
						pageSize = displayitemcount * gridRowCount - 1;
					}
					pageJump = true;
					newList = false;
					gotoSelectedIndexEvent(selectedindex - pageSize - 1);
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			private void InitializeComponent()
			{
				components = new Container();
			}

			/// <summary>
			/// Returns false for an empty list or an index at or past the end. A negative index
			/// makes the ArrayList indexer throw; that is logged and also returns false.
			/// </summary>
			public bool IsChecked(int pi_iNdx)
			{
				try
				{
					if (items.Count > 0 && pi_iNdx < items.Count)
					{
						return ((CFListViewItem)items[pi_iNdx]).Checked;
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				return false;
			}

			/// <summary>
			/// Closes the throw window CHECKINTERVAL ms after a press. A finger released later than
			/// that only counts as a drag, not a throw, and the timer disables itself so it fires
			/// once.
			/// </summary>
			private void ThrowCheckTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					throwCheckOpen = false;
					throwCheckTimer.Enabled = false;
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			/// <summary>
			/// Has three states: moving while throwing, one pause tick after stopping is flagged,
			/// and switching off when no throw is active.
			/// </summary>
			private void ThrowScrollTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					if (!throwStopping)
					{
						if (throwing)
						{
							// A backward throw targets the line just above the top. A forward
							// throw targets the line just past the bottom of the visible lines.
							if (!scrollForward)
							{
								gotoSelectedIndexEvent(TopLine - 1);
							}
							else if (scrollForward)
							{
								gotoSelectedIndexEvent(TopLine + MaxLines + 1);
							}
							newList = false;
							// With speed3 at 50 and stopSpeed at 110, the interval climbs from 50
							// to 110, about 60 more steps, before stopping. Reaching index 0 or
							// the last index ends the throw at once.
							if (throwtimer.Interval + 1 > stopSpeed || SelectedIndex == 0 || SelectedIndex == Items.Count - 1)
							{
								throwStopping = true;
								// The throw is not cleared here. The next tick, after clickPause
								// ms, resets throwing and turns the timer off.
								throwtimer.Interval = clickPause;
							}
							else
							{
								throwtimer.Interval++;
							}
						}
						else
						{
							throwtimer.Enabled = false;
						}
					}
					else
					{
						throwStopping = false;
						throwing = false;
						throwtimer.Enabled = false;
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			/// <summary>
			/// Fires 600 ms after a press held still with quick search enabled. It always disables
			/// itself at the end, even while the stylus is down.
			/// </summary>
			private void QuickSearchTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					if (!((CFPlugin)Parent).CF_getGraffitiStylusDown())
					{
						// A press that has moved no more than THROWDETECT pixels, with no throw
						// running, no longer counts as a drag.
						if (Math.Abs(pressY - lastY) <= throwDetect && !throwing)
						{
							isDragging = false;
						}
						if (lastMouseArgs != null && !isDragging)
						{
							if (ArtBrowse)
							{
								updatedisplay = true;
							}
							// The height is split into 36 bands, and the band index goes to
							// SearchEntry. With Height 720 each band is 20 px, so Y 105 gives band
							// 5.
							SearchEntry(lastMouseArgs.Y / (Height / 36));
							Invalidate();
							CFTools.writeLog("CFCONTROLS", "m_oTmrQuickSearch_Tick", "_buildbkimage = " + updatedisplay);
						}
					}
					quickSearchTimer.Enabled = false;
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			/// <summary>
			/// Replays a release and then a fresh press with the stored mouse arguments. If that
			/// press still lands at or beyond an edge, OnMouseDown enables this timer again, so the
			/// move repeats every 600 ms while held.
			/// </summary>
			private void RepeatTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					repeatTimer.Enabled = false;
					if (lastMouseArgs != null)
					{
						OnMouseUp(lastMouseArgs);
						OnMouseDown(lastMouseArgs);
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			/// <summary>
			/// Disables itself before searching so it fires once. It clears the typed text
			/// afterwards so the next key starts a new search.
			/// </summary>
			private void KeySearchTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					keySearchTimer.Enabled = false;
					okToSearch();
					keySearchText = null;
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			protected override void OnDoubleClick(EventArgs e)
			{
				try
				{
					paintHighlightOverride = false;
					// pressedRow 0 or above means the last press hit a real row rather than an
					// edge.
					if (pressedRow >= 0 && Enabled)
					{
						CheckItem(selectedindex);
					}
					base.OnDoubleClick(e);
					if (SingleClick != null)
					{
						highlightActive = false;
					}
					quickSearchTimer.Enabled = false;
					throwtimer.Enabled = false;
					quickSearchLetter = null;
					isDragging = false;
					throwing = false;
					// Edge presses (-2, -3) activate nothing. DoubleClick takes precedence, and
					// SingleClick fires only for an item that is not a directory.
					if (DoubleClick != null && pressedRow != -2 && pressedRow != -3)
					{
						DoubleClick(this, new EventArgs());
					}
					else if (SingleClick != null && pressedRow != -2 && pressedRow != -3 && AbsoluteItem != null && !AbsoluteItem.IsDir)
					{
						SingleClick(this, new EventArgs());
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				// Releases the cached artwork background. The catch still clears the field if
				// Dispose throws.
				try
				{
					if (artworkbackground != null)
					{
						artworkbackground.Dispose();
						artworkbackground = null;
					}
				}
				catch
				{
					artworkbackground = null;
				}
				Invalidate();
			}

			/// <summary>
			/// Up and Down are handled here and return true, so the base class never sees them.
			/// Every other key goes to the base.
			/// </summary>
			protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
			{
				try
				{
					paintHighlightOverride = false;
					if (keyData == System.Windows.Forms.Keys.Up)
					{
						if (SingleClick != null)
						{
							highlightActive = true;
							highlightTimer.Enabled = false;
							highlightTimer.Enabled = true;
						}
						gotoSelectedIndexEvent(selectedindex - 1);
						newList = false;
						return true;
					}
					if (keyData == System.Windows.Forms.Keys.Down)
					{
						if (SingleClick != null)
						{
							highlightActive = true;
							highlightTimer.Enabled = false;
							highlightTimer.Enabled = true;
						}
						gotoSelectedIndexEvent(selectedindex + 1);
						newList = false;
						return true;
					}
					return base.ProcessCmdKey(ref msg, keyData);
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				return false;
			}

			/// <summary>
			/// Only forwards the event to ListKeyUp; base.OnKeyUp is not called.
			/// </summary>
			protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
			{
				if (ListKeyUp != null)
				{
					ListKeyUp(this, e);
				}
			}

			protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
			{
				try
				{
					CFTools.writeLog("CFListView KeyDown", e.KeyCode.ToString());
					switch (e.KeyCode)
					{
					case System.Windows.Forms.Keys.Tab:
						// When the parent's owner has this exact type name, focus goes to the
						// owner; otherwise it goes to the parent. Both paths set ignoreNextTab,
						// undo the second button set, and then send a Down key.
						if (((CFPlugin)Parent).Owner != null && ((CFPlugin)Parent).Owner.GetType().ToString().ToLower() == "valleza.cfmain")
						{
							((CFPlugin)((CFPlugin)Parent).Owner).ignoreNextTab = true;
							if (((CFPlugin)((CFPlugin)Parent).Owner).secondButtonSet)
							{
								((CFPlugin)((CFPlugin)Parent).Owner).secondButtonSet = false;
								((CFPlugin)((CFPlugin)Parent).Owner).CF_updateButtonIndexes(true);
								((CFPlugin)((CFPlugin)Parent).Owner).buttonLocation = ((CFPlugin)((CFPlugin)Parent).Owner).savedButtonLocation;
							}
							((CFPlugin)Parent).Owner.Focus();
							// SendKeys queues the key to whichever control now has focus, which is
							// the one just focused.
							SendKeys.Send("{DOWN}");
						}
						else if ((CFPlugin)Parent != null)
						{
							// Only this path disables the list before handing focus to the parent.
							Enabled = false;
							((CFPlugin)Parent).ignoreNextTab = true;
							if (((CFPlugin)Parent).secondButtonSet)
							{
								((CFPlugin)Parent).secondButtonSet = false;
								((CFPlugin)Parent).CF_updateButtonIndexes(true);
								((CFPlugin)Parent).buttonLocation = ((CFPlugin)Parent).savedButtonLocation;
							}
							((CFPlugin)Parent).Focus();
							SendKeys.Send("{DOWN}");
						}
						break;
					case System.Windows.Forms.Keys.Prior:
						pageUp();
						break;
					case System.Windows.Forms.Keys.Next:
						pageDown();
						break;
					case System.Windows.Forms.Keys.Space:
						// A ListKeyDown handler takes over Space completely. Without one, Space
						// acts like Return.
						if (ListKeyDown == null)
						{
							if (SingleClick != null)
							{
								// The current item is recorded in backHistory before SingleClick
								// runs.
								backHistory.Add(AbsoluteItem);
								SingleClick(this, new EventArgs());
							}
							else if (DoubleClick != null)
							{
								DoubleClick(this, new EventArgs());
								newList = false;
							}
						}
						else
						{
							ListKeyDown(this, e);
						}
						break;
					case System.Windows.Forms.Keys.Return:
						if (SingleClick != null)
						{
							backHistory.Add(AbsoluteItem);
							SingleClick(this, new EventArgs());
						}
						else if (DoubleClick != null)
						{
							DoubleClick(this, new EventArgs());
							newList = false;
						}
						break;
					case System.Windows.Forms.Keys.End:
						// On an empty list this passes -1.
						gotoSelectedIndexEvent(items.Count - 1);
						newList = false;
						break;
					case System.Windows.Forms.Keys.Home:
						gotoSelectedIndexEvent(0);
						newList = false;
						break;
					default:
						// The Keys codes for A–Z and 0–9 equal their uppercase ASCII characters,
						// so the cast yields the typed symbol. Characters build up in
						// keySearchText until keySearchTimer fires, and ListKeyDown still receives
						// the key.
						if (!disableKeyJump && char.IsLetterOrDigit((char)e.KeyData) && e.KeyValue != byte.MaxValue)
						{
							keySearchTimer.Enabled = true;
							keySearchText += ((char)e.KeyCode).ToString();
							e.Handled = true;
						}
						if (ListKeyDown != null)
						{
							ListKeyDown(this, e);
						}
						break;
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				// Runs after the switch even when the switch threw.
				base.OnKeyDown(e);
			}

			/// <summary>
			/// Presses with an empty list or a disabled control still run the resets above and
			/// reach the base, but record nothing.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				try
				{
					NewList = false;
					highlightActive = true;
					paintHighlightOverride = false;
					isDragging = false;
					throwtimer.Enabled = false;
					if (items.Count > 0 && Enabled)
					{
						lastMouseArgs = e;
						if (e.Button == MouseButtons.Left)
						{
							// A press at or above the top sets -2, and one at or below the bottom
							// sets -3. Those start the repeat timer instead of quick search and
							// throw detection.
							if (e.Y <= 0)
							{
								pressedRow = -2;
								Invalidate();
							}
							if (e.Y >= Height)
							{
								pressedRow = -3;
								Invalidate();
							}
							if (pressedRow == -2 || pressedRow == -3)
							{
								repeatTimer.Enabled = true;
							}
							else
							{
								CFTools.writeLog("CFCONTROLS", "OnMouseDown", "_quicksearch = " + quickSearchEnabled);
								if (Parent != null && typeof(CFPlugin).IsInstanceOfType(Parent))
								{
									((CFPlugin)Parent).CF_systemCommand(CF_Actions.CLICKSOUND);
								}
								if (quickSearchEnabled)
								{
									quickSearchTimer.Enabled = true;
								}
								// pressY and lastY start at the same point, and their later
								// difference decides between tap and drag. throwCheckOpen stays
								// true until throwCheckTimer fires.
								if (throwScrollEnabled)
								{
									throwCheckTimer.Enabled = true;
									pressY = e.Y;
									lastY = e.Y;
									isDragging = true;
									throwCheckOpen = true;
								}
							}
						}
						quickSearchLetter = null;
						try
						{
							if (artworkbackground != null)
							{
								artworkbackground.Dispose();
								artworkbackground = null;
							}
						}
						catch
						{
							artworkbackground = null;
						}
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				base.OnMouseDown(e);
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				try
				{
					// This return skips base.OnMouseMove as well.
					if (((CFPlugin)Parent).CF_displayHooks.rearScreen && CFPlugin.disableRearScreen)
					{
						return;
					}
					if (items.Count > 0 && Enabled)
					{
						if (isDragging)
						{
							lastY = e.Y;
							int threshold = mouseMoveChange;
							// A positive delta means the finger moved up, so the view advances.
							// When the threshold is passed, the anchor lastMouseArgs is moved to the
							// current point, so each further step of MOUSEMOVECHANGE pixels
							// scrolls one more line. With threshold 10, an 11 px move scrolls
							// once.
							int delta = lastMouseArgs.Y - e.Y;
							if (delta < threshold * -1)
							{
								scrollForward = false;
								lastMouseArgs = e;
								gotoSelectedIndexEvent(TopLine - 1);
							}
							else if (delta > threshold)
							{
								scrollForward = true;
								lastMouseArgs = e;
								gotoSelectedIndexEvent(TopLine + MaxLines + 1);
							}
							newList = false;
						}
						else if (quickSearchLetter != null)
						{
							string previousSearch = quickSearchLetter;
							SearchEntry(e.Y / (Height / 36));
							if (quickSearchLetter != null && quickSearchLetter != previousSearch)
							{
								Invalidate();
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				base.OnMouseMove(e);
			}

			/// <summary>
			/// An early return for a disabled rear screen skips the base call and the isDragging
			/// reset.
			/// </summary>
			protected override void OnMouseUp(MouseEventArgs e)
			{
				try
				{
					if (((CFPlugin)Parent).CF_displayHooks.rearScreen && CFPlugin.disableRearScreen)
					{
						return;
					}
					quickSearchTimer.Enabled = false;
					throwtimer.Enabled = false;
					repeatTimer.Enabled = false;
					paintHighlightOverride = false;
					// A press that moved no more than THROWDETECT pixels is treated as a tap, not
					// a drag. This has to run before the tap and throw branches below, which both
					// test isDragging.
					if (Math.Abs(pressY - lastY) <= throwDetect)
					{
						isDragging = false;
					}
					if (!((CFPlugin)Parent).CF_getGraffitiStylusDown())
					{
						if (!throwing && !isDragging && items.Count > 0 && Enabled)
						{
							// The first tap on a new list only selects the current item, or item 0
							// if none is selected. It then raises GotFocus, but SingleClick is not
							// fired.
							if (newList)
							{
								if (selectedindex != -1)
								{
									pressedRow = selectedindex;
									gotoSelectedIndexEvent(selectedindex);
									newList = false;
								}
								else
								{
									pressedRow = 0;
									gotoSelectedIndexEvent(0);
									newList = false;
								}
								InvokeGotFocus(this, e);
							}
							else if (quickSearchLetter == null)
							{
								if (e.Y >= 0 && e.Y <= Height)
								{
									if (artworkGrid)
									{
										// Grid hit test: the column comes from X divided by the
										// cell width, plus the row (Y over the row height) times
										// displayitemcount. In a 4-wide grid, a press in the second row
										// and third column gives 2 + 4 * 1 = 6.
										pressedRow = e.X / artCellSize.Width + displayitemcount * (e.Y / (Height / gridRowCount));
									}
									else
									{
										pressedRow = e.Y / itemheight;
									}
									// pressedRow is relative to the visible top, so the absolute
									// index adds topitem.
									gotoSelectedIndexEvent(topitem + pressedRow);
								}
								else
								{
									pressedRow = -1;
								}
								// A tap fires SingleClick when singleClickAlways is set or the
								// tapped item is a directory.
								if ((SingleClick != null && singleClickAlways) || (SingleClick != null && AbsoluteItem.IsDir))
								{
									if (pressedRow != -2 && pressedRow != -3)
									{
										Invalidate();
										// DoEvents lets the invalidated highlight paint before the
										// handler runs.
										System.Windows.Forms.Application.DoEvents();
										if (SingleClick != null)
										{
											highlightActive = false;
										}
										backHistory.Add(AbsoluteItem);
										SingleClick(this, new EventArgs());
									}
								}
								Focus();
							}
							else if (quickSearchLetter != null)
							{
								// Releasing during quick search commits the letter as search text
								// and searches at once instead of waiting for keySearchTimer.
								keySearchText = quickSearchLetter;
								quickSearchLetter = null;
								try
								{
									if (artworkbackground != null)
									{
										artworkbackground.Dispose();
										artworkbackground = null;
									}
								}
								catch
								{
									artworkbackground = null;
								}
								Invalidate();
								okToSearch();
							}
						}
						else if (isDragging && throwCheckOpen && items.Count > 0 && Enabled)
						{
							// Longer drags get shorter intervals. With Height 400 and RowSize 40,
							// quarter is 100: a distance over 360 uses speed1, over 300 speed2,
							// over 200 speed3, over 100 speed4, and over 0 speed5.
							throwing = true;
							int distance = Math.Abs(pressY - lastY);
							int quarter = base.Bounds.Height / 4;
							if (distance > base.Bounds.Height - RowSize)
							{
								throwtimer.Interval = speed1;
							}
							else if (distance > base.Bounds.Height - quarter)
							{
								throwtimer.Interval = speed2;
							}
							else if (distance > base.Bounds.Height - quarter * 2)
							{
								throwtimer.Interval = speed3;
							}
							else if (distance > base.Bounds.Height - quarter * 3)
							{
								throwtimer.Interval = speed4;
							}
							else if (distance > base.Bounds.Height - quarter * 4)
							{
								throwtimer.Interval = speed5;
							}
							else
							{
								throwtimer.Interval = speed6;
							}
							throwtimer.Enabled = true;
						}
						else
						{
							// A release that is neither a tap nor an open throw clears the throw
							// state.
							throwCheckOpen = false;
							throwing = false;
						}
					}
					isDragging = false;
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				base.OnMouseUp(e);
			}

			/// <summary>
			/// Each standard wheel notch is 120 units, so a Delta of 240 moves the selection up 2
			/// and -120 moves it down 1. Deltas smaller than one notch give 0, and the base handler
			/// is not called.
			/// </summary>
			protected override void OnMouseWheel(MouseEventArgs e)
			{
				try
				{
					if (!((CFPlugin)Parent).CF_getGraffitiStylusDown())
					{
						int steps = e.Delta / 120;
						if (items.Count > 0 && Enabled)
						{
							if (SingleClick != null)
							{
								highlightActive = true;
								highlightTimer.Enabled = false;
								highlightTimer.Enabled = true;
							}
							gotoSelectedIndexEvent(selectedindex + -steps);
							newList = false;
						}
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
			{
				RenderPaint(pe.ClipRectangle, pe.Graphics, true);
			}

			protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
			{
				RenderBackground(pe.ClipRectangle, pe.Graphics);
			}

			/// <summary>
			/// Draws the parent's BackgroundImage behind this control. The destination is shifted
			/// by the Graphics transform's offset, and the source is the control's position in the
			/// parent plus the clip rectangle's offset.
			/// </summary>
			public new void RenderBackground(System.Drawing.Rectangle rect, System.Drawing.Graphics dstGr)
			{
				try
				{
					if (((CFPlugin)Parent).BackgroundImage != null)
					{
						float offsetX = dstGr.Transform.OffsetX;
						float offsetY = dstGr.Transform.OffsetY;
						CFTools.ImageDisplay(dstGr, ((CFPlugin)Parent).BackgroundImage, (int)(rect.X + offsetX), (int)(rect.Y + offsetY), rect.Width, rect.Height, Bounds.X + rect.X, Bounds.Y + rect.Y);
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError("1" + ex.Message, ex.StackTrace);
				}
			}
		}
	}
}
