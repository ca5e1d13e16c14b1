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
			protected void Init()
			{
				ex9VqVZej = false;
				eYG4RsDpq = false;
				emskX8tL9 = false;
				eXndkocAu = false;
				eSWIdul0w = false;
				eIReQ8amc = false;
				emWbvPrxm = false;
				ePMAQR41K = false;
				epjPa2Cxy = false;
				e5DB5yUh3 = null;
				eXXETBlhs = null;
				eooZgftre = null;
				eMkyGkuoE = null;
				eQXjVT9SK = null;
				ehtRRXKbO = null;
				ekoQdXkYT = null;
				eQfFvIeq7 = null;
				e1QqpNYLS = null;
				eE8cYaO9y = 0;
				es69ja27u = 0;
				e3YwJXYGr = -1;
				etD7KFlsr = 0;
				eITgJNKs3 = -1;
				eC9l7UOms = 1;
				eBu0b0veK = 0;
				e6KTcMLX3 = 160;
				eZRKOPpCy = System.Drawing.Color.Blue;
				eCVSPPQ7x = System.Drawing.Color.White;
				ewoMgGADs = new float[16];
				ePfaBCjR2 = null;
				ePssrITpU = null;
				eMmfAxxli = null;
				ehxUU163g = null;
				eFt3NqFQr = false;
				ejFOYDvuE = false;
				e0CGtMyb5 = false;
				ej9zZpjJm = false;
				es2Y2DPwmg = false;
				esYYYZajof = false;
				eFKYNprUmP = 0;
				esxYhlhOx8 = 0;
				eV4YWE1PRL = "";
				InitializeComponent();
				Text = "";
				eCDYHrHdNy = new System.Windows.Forms.Timer();
				eCDYHrHdNy.Interval = 350;
				eCDYHrHdNy.Enabled = false;
				eCDYHrHdNy.Tick += pagingTimerTick;
				eSLYLcvU7F = new System.Windows.Forms.Timer();
				eSLYLcvU7F.Interval = 2000;
				eSLYLcvU7F.Enabled = false;
				eSLYLcvU7F.Tick += esyNI3rX2;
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
				// Each setting falls back to its default on its own when the node is missing or
				// does not parse, so one bad entry does not reset the others.
				try
				{
					eteYxU1F86 = bool.Parse(xmlDocument.SelectSingleNode("/SCROLLING/QUICKSEARCH").InnerText);
				}
				catch
				{
					eteYxU1F86 = true;
				}
				try
				{
					e2FY8jCuEY = bool.Parse(xmlDocument.SelectSingleNode("/SCROLLING/ENABLED").InnerText);
				}
				catch
				{
					e2FY8jCuEY = true;
				}
				try
				{
					ehLY6oJcar = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/CHECKINTERVAL").InnerText);
				}
				catch
				{
					ehLY6oJcar = 400;
				}
				try
				{
					eFLYmCwrw4 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/CLICKPAUSE").InnerText);
				}
				catch
				{
					eFLYmCwrw4 = 250;
				}
				try
				{
					ewBYi1QZKt = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/THROWDETECT").InnerText);
				}
				catch
				{
					ewBYi1QZKt = 50;
				}
				try
				{
					ecHYnhc6Lp = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/MOUSEMOVECHANGE").InnerText);
				}
				catch
				{
					ecHYnhc6Lp = 10;
				}
				try
				{
					eWUYtH11fy = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED1").InnerText);
				}
				catch
				{
					eWUYtH11fy = 15;
				}
				try
				{
					exYYVLrxnp = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED2").InnerText);
				}
				catch
				{
					exYYVLrxnp = 25;
				}
				try
				{
					eLwY4iRCst = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED3").InnerText);
				}
				catch
				{
					eLwY4iRCst = 50;
				}
				try
				{
					eNiYkbpxma = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED4").InnerText);
				}
				catch
				{
					eNiYkbpxma = 65;
				}
				try
				{
					eAnYdZG7Ay = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED5").InnerText);
				}
				catch
				{
					eAnYdZG7Ay = 85;
				}
				try
				{
					eJ6YIQBv0R = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/SPEED6").InnerText);
				}
				catch
				{
					eJ6YIQBv0R = 100;
				}
				try
				{
					ee3Ye4S4N7 = int.Parse(xmlDocument.SelectSingleNode("/SCROLLING/STOPSPEED").InnerText);
				}
				catch
				{
					ee3Ye4S4N7 = 110;
				}
				ekoQdXkYT = new ArrayList();
				eQfFvIeq7 = new ArrayList();
				e1QqpNYLS = new ArrayList();
				eXXETBlhs = new System.Windows.Forms.Timer();
				eXXETBlhs.Enabled = false;
				eXXETBlhs.Interval = 600;
				eXXETBlhs.Tick += KeySearchTimer_Tick;
				eooZgftre = new System.Windows.Forms.Timer();
				eooZgftre.Enabled = false;
				eooZgftre.Interval = 600;
				eooZgftre.Tick += QuickSearchTimer_Tick;
				eMkyGkuoE = new System.Windows.Forms.Timer();
				eMkyGkuoE.Enabled = false;
				eMkyGkuoE.Interval = 600;
				eMkyGkuoE.Tick += RepeatTimer_Tick;
				eQXjVT9SK = new System.Windows.Forms.Timer();
				eQXjVT9SK.Enabled = false;
				eQXjVT9SK.Interval = 50;
				eQXjVT9SK.Tick += ThrowScrollTimer_Tick;
				ehtRRXKbO = new System.Windows.Forms.Timer();
				ehtRRXKbO.Enabled = false;
				// CHECKINTERVAL must be read before this line, because the interval is copied
				// here.
				ehtRRXKbO.Interval = ehLY6oJcar;
				ehtRRXKbO.Tick += ThrowCheckTimer_Tick;
				for (int i = 0; i < ewoMgGADs.Length; i++)
				{
					// Fills the array with 0, 10, 20 and so on up to 150.
					ewoMgGADs[i] = i * 10;
				}
			}

			public void pageDown()
			{
				try
				{
					int pageSize = eBu0b0veK;
					if (eYG4RsDpq)
					{
						// In grid mode a page is a full grid. The minus 1 here and the plus 1 in
						// the call cancel out, so 4 columns by 3 rows moves 12 items.
						pageSize = eLHpWSYp5 * e5xCh0w01 - 1;
					}
					epjPa2Cxy = true;
					ex9VqVZej = false;
					gotoSelectedIndexEvent(e3YwJXYGr + pageSize + 1);
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			public void pageUp()
			{
				try
				{
					int pageSize = eBu0b0veK;
					if (eYG4RsDpq)
					{
						pageSize = eLHpWSYp5 * e5xCh0w01 - 1;
					}
					epjPa2Cxy = true;
					ex9VqVZej = false;
					gotoSelectedIndexEvent(e3YwJXYGr - pageSize - 1);
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			private void InitializeComponent()
			{
				e5DB5yUh3 = new Container();
			}

			public bool IsChecked(int pi_iNdx)
			{
				try
				{
					ArrayList items = ekoQdXkYT;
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

			private void ThrowCheckTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					ejFOYDvuE = false;
					ehtRRXKbO.Enabled = false;
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			private void ThrowScrollTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					if (!es2Y2DPwmg)
					{
						if (ej9zZpjJm)
						{
							if (!esYYYZajof)
							{
								gotoSelectedIndexEvent(TopLine - 1);
							}
							else if (esYYYZajof)
							{
								gotoSelectedIndexEvent(TopLine + MaxLines + 1);
							}
							ex9VqVZej = false;
							// Each tick adds 1 ms to the interval, so the throw slows down. It
							// stops once the interval would pass STOPSPEED or the selection
							// reaches the first or last item. A throw started at 50 ms with
							// STOPSPEED 110 runs about 60 ticks.
							if (eQXjVT9SK.Interval + 1 > ee3Ye4S4N7 || SelectedIndex == 0 || SelectedIndex == Items.Count - 1)
							{
								// The stop is done in two steps. This tick sets the flag and waits
								// CLICKPAUSE, and the next tick clears the throw state, so a tap
								// that lands right after a throw is not read as a click on a
								// still-moving list.
								es2Y2DPwmg = true;
								eQXjVT9SK.Interval = eFLYmCwrw4;
							}
							else
							{
								eQXjVT9SK.Interval++;
							}
						}
						else
						{
							eQXjVT9SK.Enabled = false;
						}
					}
					else
					{
						es2Y2DPwmg = false;
						ej9zZpjJm = false;
						eQXjVT9SK.Enabled = false;
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			private void QuickSearchTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					if (!((CFPlugin)(object)Parent).CF_getGraffitiStylusDown())
					{
						if (Math.Abs(eFKYNprUmP - esxYhlhOx8) <= ewBYi1QZKt && !ej9zZpjJm)
						{
							e0CGtMyb5 = false;
						}
						if (eMmfAxxli != null && !e0CGtMyb5)
						{
							if (ArtBrowse)
							{
								eFt3NqFQr = true;
							}
							// The height is split into 36 bands for the quick-search index. The
							// division is integer, so with Height 360 a press at Y 95 gives band
							// 9.
							SearchEntry(eMmfAxxli.Y / (Height / 36));
							Invalidate();
							CFTools.writeLog("CFCONTROLS", "m_oTmrQuickSearch_Tick", "_buildbkimage = " + eFt3NqFQr);
						}
					}
					// The timer is single-shot: it is switched off whether or not the stylus was
					// down.
					eooZgftre.Enabled = false;
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			private void RepeatTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					eMkyGkuoE.Enabled = false;
					if (eMmfAxxli != null)
					{
						// The release and press are replayed on the stored point, so holding past
						// the edge keeps repeating every 600 ms. OnMouseDown turns this timer back
						// on while the index stays at -2 or -3.
						OnMouseUp(eMmfAxxli);
						OnMouseDown(eMmfAxxli);
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
			}

			private void KeySearchTimer_Tick(object sender, EventArgs e)
			{
				try
				{
					eXXETBlhs.Enabled = false;
					okToSearch();
					ePfaBCjR2 = null;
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
					eIReQ8amc = false;
					if (eITgJNKs3 >= 0 && Enabled)
					{
						CheckItem(e3YwJXYGr);
					}
					base.OnDoubleClick(e);
					if (eRJY5LPmUp != null)
					{
						eSWIdul0w = false;
					}
					eooZgftre.Enabled = false;
					eQXjVT9SK.Enabled = false;
					ePssrITpU = null;
					e0CGtMyb5 = false;
					ej9zZpjJm = false;
					if (egiYDk61CQ != null && eITgJNKs3 != -2 && eITgJNKs3 != -3)
					{
						egiYDk61CQ(this, new EventArgs());
					}
					else if (eRJY5LPmUp != null && eITgJNKs3 != -2 && eITgJNKs3 != -3 && AbsoluteItem != null && !AbsoluteItem.IsDir)
					{
						eRJY5LPmUp(this, new EventArgs());
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				try
				{
					if (ehxUU163g != null)
					{
						ehxUU163g.Dispose();
						ehxUU163g = null;
					}
				}
				catch
				{
					ehxUU163g = null;
				}
				Invalidate();
			}

			protected override bool ProcessCmdKey(ref Message msg, System.Windows.Forms.Keys keyData)
			{
				try
				{
					eIReQ8amc = false;
					if (keyData == System.Windows.Forms.Keys.Up)
					{
						if (eRJY5LPmUp != null)
						{
							eSWIdul0w = true;
							eSLYLcvU7F.Enabled = false;
							// Switching the timer off and on restarts its 2000 ms countdown from
							// this key press.
							eSLYLcvU7F.Enabled = true;
						}
						gotoSelectedIndexEvent(e3YwJXYGr - 1);
						ex9VqVZej = false;
						return true;
					}
					if (keyData == System.Windows.Forms.Keys.Down)
					{
						if (eRJY5LPmUp != null)
						{
							eSWIdul0w = true;
							eSLYLcvU7F.Enabled = false;
							eSLYLcvU7F.Enabled = true;
						}
						gotoSelectedIndexEvent(e3YwJXYGr + 1);
						ex9VqVZej = false;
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

			protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
			{
				if (eaGYrEhXyX != null)
				{
					eaGYrEhXyX(this, e);
				}
			}

			protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
			{
				try
				{
					CFTools.writeLog("CFListView KeyDown", ((object)e.KeyCode).ToString());
					switch (e.KeyCode)
					{
					case System.Windows.Forms.Keys.Tab:
						if (((CFPlugin)(object)Parent).Owner != null && ((CFPlugin)(object)Parent).Owner.GetType().ToString().ToLower() == "valleza.cfmain")
						{
							((CFPlugin)(object)((CFPlugin)(object)Parent).Owner).eU5bgWaGJX = true;
							if (((CFPlugin)(object)((CFPlugin)(object)Parent).Owner).eNSbbOUeXD)
							{
								((CFPlugin)(object)((CFPlugin)(object)Parent).Owner).eNSbbOUeXD = false;
								((CFPlugin)(object)((CFPlugin)(object)Parent).Owner).eOJSLJrVQ(true);
								((CFPlugin)(object)((CFPlugin)(object)Parent).Owner).buttonLocation = ((CFPlugin)(object)((CFPlugin)(object)Parent).Owner).eTfbw5uyGP;
							}
							((CFPlugin)(object)Parent).Owner.Focus();
							// Focus has moved to the owner, so the synthesized Down key arrives
							// there and moves its own selection.
							SendKeys.Send("{DOWN}");
						}
						else if ((CFPlugin)(object)Parent != null)
						{
							Enabled = false;
							((CFPlugin)(object)Parent).eU5bgWaGJX = true;
							if (((CFPlugin)(object)Parent).eNSbbOUeXD)
							{
								((CFPlugin)(object)Parent).eNSbbOUeXD = false;
								((CFPlugin)(object)Parent).eOJSLJrVQ(true);
								((CFPlugin)(object)Parent).buttonLocation = ((CFPlugin)(object)Parent).eTfbw5uyGP;
							}
							((CFPlugin)(object)Parent).Focus();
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
						if (ebeYXxgR1V == null)
						{
							if (eRJY5LPmUp != null)
							{
								e1QqpNYLS.Add(AbsoluteItem);
								eRJY5LPmUp(this, new EventArgs());
							}
							else if (egiYDk61CQ != null)
							{
								egiYDk61CQ(this, new EventArgs());
								ex9VqVZej = false;
							}
						}
						else
						{
							ebeYXxgR1V(this, e);
						}
						break;
					case System.Windows.Forms.Keys.Return:
						if (eRJY5LPmUp != null)
						{
							e1QqpNYLS.Add(AbsoluteItem);
							eRJY5LPmUp(this, new EventArgs());
						}
						else if (egiYDk61CQ != null)
						{
							egiYDk61CQ(this, new EventArgs());
							ex9VqVZej = false;
						}
						break;
					case System.Windows.Forms.Keys.End:
						gotoSelectedIndexEvent(ekoQdXkYT.Count - 1);
						ex9VqVZej = false;
						break;
					case System.Windows.Forms.Keys.Home:
						gotoSelectedIndexEvent(0);
						ex9VqVZej = false;
						break;
					default:
						// A letter or digit is appended to the key search text. KeySearchTimer
						// fires 600 ms after this is enabled and then runs the search and clears
						// the text.
						if (!ePMAQR41K && char.IsLetterOrDigit((char)(int)e.KeyData) && e.KeyValue != byte.MaxValue)
						{
							eXXETBlhs.Enabled = true;
							ePfaBCjR2 += ((char)e.KeyCode).ToString();
							e.Handled = true;
						}
						if (ebeYXxgR1V != null)
						{
							ebeYXxgR1V(this, e);
						}
						break;
					}
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				base.OnKeyDown(e);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				try
				{
					NewList = false;
					eSWIdul0w = true;
					eIReQ8amc = false;
					e0CGtMyb5 = false;
					eQXjVT9SK.Enabled = false;
					if (ekoQdXkYT.Count > 0 && Enabled)
					{
						eMmfAxxli = e;
						if (e.Button == MouseButtons.Left)
						{
							if (e.Y <= 0)
							{
								// -2 and -3 mark presses above and below the control. They start
								// RepeatTimer and are excluded from activation in the double-click
								// and mouse-up paths.
								eITgJNKs3 = -2;
								Invalidate();
							}
							if (e.Y >= Height)
							{
								eITgJNKs3 = -3;
								Invalidate();
							}
							if (eITgJNKs3 == -2 || eITgJNKs3 == -3)
							{
								eMkyGkuoE.Enabled = true;
							}
							else
							{
								CFTools.writeLog("CFCONTROLS", "OnMouseDown", "_quicksearch = " + eteYxU1F86);
								if (Parent != null && typeof(CFPlugin).IsInstanceOfType(Parent))
								{
									((CFPlugin)(object)Parent).CF_systemCommand(CF_Actions.CLICKSOUND);
								}
								if (eteYxU1F86)
								{
									eooZgftre.Enabled = true;
								}
								if (e2FY8jCuEY)
								{
									ehtRRXKbO.Enabled = true;
									eFKYNprUmP = e.Y;
									esxYhlhOx8 = e.Y;
									e0CGtMyb5 = true;
									ejFOYDvuE = true;
								}
							}
						}
						ePssrITpU = null;
						try
						{
							if (ehxUU163g != null)
							{
								ehxUU163g.Dispose();
								ehxUU163g = null;
							}
						}
						catch
						{
							ehxUU163g = null;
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
					if (((CFPlugin)(object)Parent).CF_displayHooks.rearScreen && CFPlugin.disableRearScreen)
					{
						return;
					}
					if (ekoQdXkYT.Count > 0 && Enabled)
					{
						if (e0CGtMyb5)
						{
							esxYhlhOx8 = e.Y;
							int threshold = ecHYnhc6Lp;
							// A positive delta means the finger moved up, so the view advances.
							// When the threshold is passed, the anchor eMmfAxxli is moved to the
							// current point, so each further step of MOUSEMOVECHANGE pixels
							// scrolls one more line. With threshold 10, an 11 px move scrolls
							// once.
							int delta = eMmfAxxli.Y - e.Y;
							if (delta < threshold * -1)
							{
								esYYYZajof = false;
								eMmfAxxli = e;
								gotoSelectedIndexEvent(TopLine - 1);
							}
							else if (delta > threshold)
							{
								esYYYZajof = true;
								eMmfAxxli = e;
								gotoSelectedIndexEvent(TopLine + MaxLines + 1);
							}
							ex9VqVZej = false;
						}
						else if (ePssrITpU != null)
						{
							string previousSearch = ePssrITpU;
							SearchEntry(e.Y / (Height / 36));
							if (ePssrITpU != null && ePssrITpU != previousSearch)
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

			protected override void OnMouseUp(MouseEventArgs e)
			{
				try
				{
					if (((CFPlugin)(object)Parent).CF_displayHooks.rearScreen && CFPlugin.disableRearScreen)
					{
						// On a disabled rear screen this returns before the base call, so MouseUp
						// handlers never see the release.
						return;
					}
					eooZgftre.Enabled = false;
					eQXjVT9SK.Enabled = false;
					eMkyGkuoE.Enabled = false;
					eIReQ8amc = false;
					// A press that moved no more than THROWDETECT pixels is treated as a tap, not
					// a drag. This has to run before the tap and throw branches below, which both
					// test e0CGtMyb5.
					if (Math.Abs(eFKYNprUmP - esxYhlhOx8) <= ewBYi1QZKt)
					{
						e0CGtMyb5 = false;
					}
					if (!((CFPlugin)(object)Parent).CF_getGraffitiStylusDown())
					{
						if (!ej9zZpjJm && !e0CGtMyb5 && ekoQdXkYT.Count > 0 && Enabled)
						{
							if (ex9VqVZej)
							{
								if (e3YwJXYGr != -1)
								{
									eITgJNKs3 = e3YwJXYGr;
									gotoSelectedIndexEvent(e3YwJXYGr);
									ex9VqVZej = false;
								}
								else
								{
									eITgJNKs3 = 0;
									gotoSelectedIndexEvent(0);
									ex9VqVZej = false;
								}
								InvokeGotFocus(this, e);
							}
							else if (ePssrITpU == null)
							{
								if (e.Y >= 0 && e.Y <= Height)
								{
									if (eYG4RsDpq)
									{
										// Grid hit test: the column comes from X divided by the
										// cell width, plus the row (Y over the row height) times
										// eLHpWSYp5. In a 4-wide grid, a press in the second row
										// and third column gives 2 + 4 * 1 = 6.
										eITgJNKs3 = e.X / eleD5HBj6.Width + eLHpWSYp5 * (e.Y / (Height / e5xCh0w01));
									}
									else
									{
										eITgJNKs3 = e.Y / eC9l7UOms;
									}
									// eITgJNKs3 is relative to the visible top, so the absolute
									// index adds es69ja27u.
									gotoSelectedIndexEvent(es69ja27u + eITgJNKs3);
								}
								else
								{
									eITgJNKs3 = -1;
								}
								if ((eRJY5LPmUp != null && emWbvPrxm) || (eRJY5LPmUp != null && AbsoluteItem.IsDir))
								{
									if (eITgJNKs3 != -2 && eITgJNKs3 != -3)
									{
										Invalidate();
										// The repaint runs before the event is raised, so the new
										// highlight shows before the handler does slow work.
										// DoEvents also lets other queued input run inside this
										// handler.
										System.Windows.Forms.Application.DoEvents();
										if (eRJY5LPmUp != null)
										{
											eSWIdul0w = false;
										}
										e1QqpNYLS.Add(AbsoluteItem);
										eRJY5LPmUp(this, new EventArgs());
									}
								}
								Focus();
							}
							else if (ePssrITpU != null)
							{
								ePfaBCjR2 = ePssrITpU;
								ePssrITpU = null;
								try
								{
									if (ehxUU163g != null)
									{
										ehxUU163g.Dispose();
										ehxUU163g = null;
									}
								}
								catch
								{
									ehxUU163g = null;
								}
								Invalidate();
								okToSearch();
							}
						}
						else if (e0CGtMyb5 && ejFOYDvuE && ekoQdXkYT.Count > 0 && Enabled)
						{
							ej9zZpjJm = true;
							int distance = Math.Abs(eFKYNprUmP - esxYhlhOx8);
							// The drag distance is bucketed against the control height, and a
							// longer drag picks a shorter timer interval, which means a faster
							// scroll. With Height 400 and RowSize 40, quarter is 100: over 360 px
							// gives SPEED1, over 300 gives SPEED2, over 200 gives SPEED3, over 100
							// gives SPEED4, and over 0 gives SPEED5.
							int quarter = base.Bounds.Height / 4;
							if (distance > base.Bounds.Height - RowSize)
							{
								eQXjVT9SK.Interval = eWUYtH11fy;
							}
							else if (distance > base.Bounds.Height - quarter)
							{
								eQXjVT9SK.Interval = exYYVLrxnp;
							}
							else if (distance > base.Bounds.Height - quarter * 2)
							{
								eQXjVT9SK.Interval = eLwY4iRCst;
							}
							else if (distance > base.Bounds.Height - quarter * 3)
							{
								eQXjVT9SK.Interval = eNiYkbpxma;
							}
							else if (distance > base.Bounds.Height - quarter * 4)
							{
								eQXjVT9SK.Interval = eAnYdZG7Ay;
							}
							else
							{
								eQXjVT9SK.Interval = eJ6YIQBv0R;
							}
							eQXjVT9SK.Enabled = true;
						}
						else
						{
							ejFOYDvuE = false;
							ej9zZpjJm = false;
						}
					}
					e0CGtMyb5 = false;
				}
				catch (System.Exception ex)
				{
					CFTools.writeError(ex.Message, ex.StackTrace);
				}
				base.OnMouseUp(e);
			}

			protected override void OnMouseWheel(MouseEventArgs e)
			{
				try
				{
					if (!((CFPlugin)(object)Parent).CF_getGraffitiStylusDown())
					{
						// One wheel notch is 120. The sign is reversed because a positive delta
						// (wheel turned away) should move the selection up. A Delta of 240 moves
						// up 2 items, and deltas under 120 move nothing.
						int steps = e.Delta / 120;
						if (ekoQdXkYT.Count > 0 && Enabled)
						{
							if (eRJY5LPmUp != null)
							{
								eSWIdul0w = true;
								eSLYLcvU7F.Enabled = false;
								eSLYLcvU7F.Enabled = true;
							}
							gotoSelectedIndexEvent(e3YwJXYGr + -steps);
							ex9VqVZej = false;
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

			public new void RenderBackground(System.Drawing.Rectangle rect, System.Drawing.Graphics dstGr)
			{
				try
				{
					if (((CFPlugin)(object)Parent).BackgroundImage != null)
					{
						// The graphics may be translated, for example into a buffer. Adding the
						// transform offset keeps the draw target aligned, and the source is taken
						// at the control's position within the parent's image so the background
						// matches the parent.
						float offsetX = dstGr.Transform.OffsetX;
						float offsetY = dstGr.Transform.OffsetY;
						CFTools.ImageDisplay(dstGr, ((CFPlugin)(object)Parent).BackgroundImage, (int)((float)rect.X + offsetX), (int)((float)rect.Y + offsetY), rect.Width, rect.Height, Bounds.X + rect.X, Bounds.Y + rect.Y);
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
