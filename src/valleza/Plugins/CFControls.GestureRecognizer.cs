/*
 * Recognizes single-stroke letters by template matching. Strokes collected with AddPoint are
 * scaled into their own bounding box, resampled to 25 points spaced evenly along the path, and
 * compared point by point with templates prepared the same way. Setup allocates every buffer, so
 * it must run before LoadTemplates and AddPoint; LetterRecognizer's Initialize does both with its
 * 26 letter templates. Match leaves the resampled stroke in _inputX/_inputY and the per-template
 * sums in _distances, and Quadrant, Direction and HasRisingStrokes read that shared state, so they
 * only make sense after Match.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Web;
using Keyboard = System.Windows.Input.Keyboard;
using Key = System.Windows.Input.Key;
using ModifierKeys = System.Windows.Input.ModifierKeys;

namespace valleza.Plugins
{
	public partial class CFControls
	{
		public partial class CFGestureArea : System.IDisposable
		{
			private abstract partial class TemplateRecognizer
			{
				/// <summary>
				/// The sample count is fixed at 25 whatever the caller passes. _normX, _normY and
				/// _pathLength are sized by maxPoints, so every stroke or template row passed to
				/// Normalize must have at most maxPoints points.
				/// </summary>
				protected void Setup(int templateCount, int maxPoints)
				{
					_templateCount = templateCount;
					_sampleCount = 25;
					_templateX = new float[templateCount, _sampleCount];
					_templateY = new float[templateCount, _sampleCount];
					_templateNames = new string[templateCount];

					_maxPoints = maxPoints;
					_pointCount = 0;

					_pointsX = new int[maxPoints];
					_pointsY = new int[maxPoints];

					_inputX = new float[_sampleCount];
					_inputY = new float[_sampleCount];
					_normX = new float[maxPoints];
					_normY = new float[maxPoints];
					_pathLength = new float[maxPoints];
					_distances = new float[templateCount];
				}

				public void AddPoint(System.Drawing.Point point, bool reset)
				{
					// The first point of a new stroke must pass reset true, or it is appended to
					// the previous stroke.
					if (reset) _pointCount = 0;
					// A stroke longer than maxPoints keeps its start; each further point replaces
					// the last one, so the stroke still ends where the pen is.
					int at = System.Math.Min(_pointCount, _maxPoints - 1);
					_pointsX[at] = point.X;
					_pointsY[at] = point.Y;
					_pointCount = at + 1;
				}

				protected void Normalize(int[] xs, int[] ys, int count, float[] outX, float[] outY)
				{
					// Seeding the box from index 0 means count must be at least 1.
					int minX = xs[0], minY = ys[0], maxX = xs[0], maxY = ys[0];
					for (int p = 0; p < count; p++)
					{
						if (xs[p] < minX) minX = xs[p];
						if (ys[p] < minY) minY = ys[p];
						if (xs[p] > maxX) maxX = xs[p];
						if (ys[p] > maxY) maxY = ys[p];
					}
					// The shape tests divide the int box sides, so a 70 by 10 box gives 7 and
					// counts as horizontal, while 69 by 10 gives 6 and does not; a thin stroke is
					// flattened to a line rather than stretched to fill 0..1 on its short axis.
					string shape = "";
					// A stroke of zero size is a point: both axes collapse to zero below.
					if ((maxX - minX) + (maxY - minY) == 0) { shape = "point"; }
					else if (maxY == minY || (maxX - minX) / (maxY - minY) > 6) { shape = "horizontal"; }
					else if (maxX == minX || (maxY - minY) / (maxX - minX) > 6) { shape = "vertical"; }
					else { shape = "fat"; }

					// Each axis is scaled to 0..1 on its own, so aspect ratio is lost. Results go
					// to the shared _normX/_normY, not to outX/outY, which only receive the
					// resampled points.
					for (int r = 0; r < count; r++)
					{
						// A point collapses both axes; vertical and horizontal strokes collapse one.
						if (shape.Equals("vertical") || shape.Equals("point")) { _normX[r] = 0f; }
						else { _normX[r] = (0f + xs[r] - minX) / (0f + maxX - minX); }
						if (shape.Equals("horizontal") || shape.Equals("point")) { _normY[r] = 0f; }
						else { _normY[r] = (0f + ys[r] - minY) / (0f + maxY - minY); }
					}
					// Cumulative length along the normalized path; _pathLength[count - 1] is the
					// total used for the sample targets.
					_pathLength[0] = 0f;
					for (int t = 1; t < count; t++)
					{
						_pathLength[t] = _pathLength[t - 1] + (float)System.Math.Sqrt(
							(_normX[t] - _normX[t - 1]) * (_normX[t] - _normX[t - 1])
							+ (_normY[t] - _normY[t - 1]) * (_normY[t] - _normY[t - 1])
						);
					}

					// Resamples to _sampleCount points spaced evenly along the path; with 25 points,
					// sample v sits at v/24 of the total length.
					for (int v = 0; v < _sampleCount; v++)
					{
						int index = 1;
						// For the last sample the target equals this total, so the scan below
						// stops no later than count - 1.
						float totalLength = _pathLength[count - 1];
						float fraction = (float)v / (float)(_sampleCount - 1);
						float target = totalLength * fraction;
						index = 1;
						for (; _pathLength[index] < target; index++) { }
						if (index > (count - 1)) { index = (count - 1); }
						float weight;
						// Weight is the share taken from point index - 1: with lengths 0.2 and 0.6
						// at index - 1 and index and a target of 0.5, weight is 0.25, giving 0.25
						// of the earlier point plus 0.75 of the later. Repeated points give equal
						// lengths and weight 0, and a point stroke yields 0,0 for every sample.
						if (_pathLength[index] == _pathLength[index - 1]) { weight = 0f; }
						else { weight = (target - _pathLength[index]) / (_pathLength[index - 1] - _pathLength[index]); }
						outX[v] = weight * _normX[index - 1] + (1f - weight) * _normX[index];
						outY[v] = weight * _normY[index - 1] + (1f - weight) * _normY[index];
					}
				}

				public void LoadTemplates(int[][] xs, int[][] ys, string[] names, int count)
				{
					// On a length mismatch no template is loaded, and earlier template data stays.
					// count must not exceed the templateCount given to Setup.
					if (xs.Length != count || ys.Length != count || names.Length != count) return;

					float[] sampleX = new float[_sampleCount];
					float[] sampleY = new float[_sampleCount];

					for (int i = 0; i < count; i++)
					{
						for (int l = 0; l < _sampleCount; l++) { sampleX[l] = _templateX[i, l]; sampleY[l] = _templateY[i, l]; }
						// The X row's length is used as the point count, so the Y row must be at
						// least as long.
						Normalize(xs[i], ys[i], xs[i].Length, sampleX, sampleY);
						for (int m = 0; m < _sampleCount; m++) { _templateX[i, m] = sampleX[m]; _templateY[i, m] = sampleY[m]; }
						_templateNames[i] = names[i];
					}
				}

				public string Match()
				{
					// Overwrites _inputX, _inputY and _distances, which the quadrant and direction
					// checks read afterwards.
					Normalize(_pointsX, _pointsY, _pointCount, _inputX, _inputY);
					for (int i = 0; i < _templateCount; i++) { _distances[i] = Distance(_inputX, _inputY, i); }
					// On a tie the lowest index wins, so the earlier template in the table is
					// returned.
					int best = IndexOfMin(_distances);
					return _templateNames[best];
				}

				public int IndexOfMin(float[] values)
				{
					float min = values[0];
					int index = 0;
					for (int i = 1; i < values.Length; i++)
					{
						if (values[i] < min) { min = values[i]; index = i; }
					}
					return index;
				}

				public int IndexOfClosestOther(float[] values, int exclude)
				{
					// Starting at 15 ignores any template farther than that; if nothing qualifies
					// the method returns 0 even when 0 is the excluded index.
					float min = 15f;
					int index = 0;
					for (int i = 0; i < values.Length; i++)
					{
						if (values[i] < min && i != exclude) { min = values[i]; index = i; }
					}
					return index;
				}

				/// <summary>
				/// Each of the 25 terms is at most the square root of 2 on the unit square, so
				/// totals run from 0 to about 35.4. The limit of 15 used in IndexOfClosestOther and
				/// FindClosestPair is on this scale.
				/// </summary>
				public float Distance(float[] xs, float[] ys, int template)
				{
					float sum = 0f;
					for (int i = 0; i < _sampleCount; i++)
					{
						sum = (float)(sum + System.Math.Sqrt(
							(_templateX[template, i] - xs[i]) * (_templateX[template, i] - xs[i])
							+ (_templateY[template, i] - ys[i]) * (_templateY[template, i] - ys[i])
						));
					}
					return sum;
				}

				public string Quadrant(int index)
				{
					// "wow" is the result for an index outside the samples.
					if (index < 0 || index >= _sampleCount) return "wow";
					// y grows downward, so y below 0.5 means top. A sample exactly at 0.5 on
					// either axis fails all three tests and reads as bottomright, while a point
					// stroke, being all zeros, reads as topleft.
					if (_inputX[index] < 0.5 && _inputY[index] < 0.5) return "topleft";
					if (_inputX[index] > 0.5 && _inputY[index] < 0.5) return "topright";
					if (_inputX[index] < 0.5 && _inputY[index] > 0.5) return "bottomleft";
					return "bottomright";
				}

				public string Direction(int index)
				{
					// Sample 0 has no predecessor, so it is rejected along with out-of-range
					// indexes.
					if (index <= 0 || index >= _sampleCount) return "wow";
					float dx = _inputX[index] - _inputX[index - 1];
					float dy = _inputY[index] - _inputY[index - 1];
					string horizontal = "", vertical = "";
					if (dx >= 0f) { horizontal = "right"; } else { horizontal = "left"; }
					if (dy >= 0f) { vertical = "bottom"; } else { vertical = "top"; }
					// The axis that moved more is named first. On a tie vertical comes first, so
					// no movement at all, like a straight drop, reads as "bottomright".
					if (System.Math.Abs(dx) > System.Math.Abs(dy)) { return horizontal + vertical; }
					return vertical + horizontal;
				}

				/// <summary>
				/// Replays each template as a stroke, scaled by 100 to ints, and matches it against
				/// all templates. This overwrites the current stroke, _inputX/_inputY and
				/// _distances. If no pair is under 15, it reports template 0 against itself with
				/// 15.
				/// </summary>
				public string FindClosestPair()
				{
					float min = 15f;
					int first = 0, second = 0;

					for (int t = 0; t < _templateCount; t++)
					{

						for (int i = 0; i < _sampleCount; i++) { AddPoint(new System.Drawing.Point(((int)(_templateX[t, i] * 100f)), ((int)(_templateY[t, i] * 100f))), i == 0 ? true : false); }

						Match();
						int other = IndexOfClosestOther(_distances, t);
						// With nothing under the limit, other is 0, which for template 0 is itself.
						if (other != t && _distances[other] < min) { min = _distances[other]; first = t; second = other; }
					}
					return (first + "(" + _templateNames[first] + ") - " + second + "(" + _templateNames[second] + ") = " + min);
				}
			}
			private partial class LetterRecognizer : CFGestureArea.TemplateRecognizer
			{
				// One single-stroke template a letter, corner points on a 0..100 square (y grows
				// downward); each starts and ends in the corners that its letter's checks in
				// RecognizeLetter demand.
				static string[] Letters = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M",
					"N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

				/// <summary>
				/// Each row pairs with the TemplateY row and the Letters entry of the same index,
				/// and every X row here has as many entries as its Y row.
				/// </summary>
				static int[][] TemplateX = {
					new int[] { 0, 50, 100 },
					new int[] { 0, 0, 0, 80, 80, 0, 90, 90, 10 },
					new int[] { 100, 50, 0, 0, 50, 100 },
					new int[] { 0, 0, 70, 100, 70, 0 },
					new int[] { 100, 20, 0, 40, 0, 20, 100 },
					new int[] { 100, 0, 0 },
					new int[] { 100, 50, 0, 0, 50, 100, 100, 60 },
					new int[] { 0, 0, 0, 100, 100 },
					new int[] { 50, 50 },
					new int[] { 100, 100, 60, 0 },
					new int[] { 100, 0, 100 },
					new int[] { 0, 0, 100 },
					new int[] { 0, 0, 50, 100, 100 },
					new int[] { 0, 0, 100, 100 },
					new int[] { 50, 15, 0, 15, 50, 85, 100, 85, 45 },
					new int[] { 0, 0, 100, 100, 0 },
					new int[] { 70, 40, 0, 10, 50, 90, 90, 100 },
					new int[] { 0, 0, 90, 90, 10, 100 },
					new int[] { 100, 50, 0, 50, 100, 50, 0 },
					new int[] { 0, 100, 100 },
					new int[] { 0, 0, 20, 80, 100, 100 },
					new int[] { 0, 50, 100 },
					new int[] { 0, 25, 50, 75, 100 },
					new int[] { 0, 100, 100, 0 },
					new int[] { 0, 50, 100, 50, 50 },
					new int[] { 0, 100, 0, 100 } };

				static int[][] TemplateY = {
					new int[] { 100, 0, 100 },
					new int[] { 0, 100, 0, 10, 40, 50, 60, 90, 100 },
					new int[] { 10, 0, 30, 70, 100, 90 },
					new int[] { 100, 0, 10, 50, 90, 100 },
					new int[] { 0, 0, 25, 50, 75, 100, 100 },
					new int[] { 0, 0, 100 },
					new int[] { 10, 0, 30, 70, 100, 80, 50, 50 },
					new int[] { 0, 100, 50, 50, 100 },
					new int[] { 0, 100 },
					new int[] { 0, 80, 100, 80 },
					new int[] { 0, 50, 100 },
					new int[] { 0, 100, 100 },
					new int[] { 100, 0, 60, 0, 100 },
					new int[] { 100, 0, 100, 0 },
					new int[] { 0, 15, 50, 85, 100, 85, 50, 15, 0 },
					new int[] { 100, 0, 20, 40, 50 },
					new int[] { 15, 0, 30, 80, 100, 80, 40, 100 },
					new int[] { 100, 0, 10, 40, 50, 100 },
					new int[] { 10, 0, 20, 50, 80, 100, 90 },
					new int[] { 0, 0, 100 },
					new int[] { 0, 80, 100, 100, 80, 0 },
					new int[] { 0, 100, 0 },
					new int[] { 0, 100, 40, 100, 0 },
					new int[] { 0, 100, 0, 100 },
					new int[] { 0, 60, 0, 60, 100 },
					new int[] { 0, 0, 100, 100 } };

				public override void Initialize()
				{
					int count = TemplateX.Length;
					// 26 templates and room for 1000 stroke points; longer strokes keep their
					// start and replace their last point.
					Setup(count, 1000);
					LoadTemplates(TemplateX, TemplateY, Letters, count);
				}

				public override string RecognizeLetter()
				{
					// A single tap yields no letter.
					if (_pointCount == 1) return "";
					string letter = Match();
					if (letter.Equals("C"))
					{
						// Direction(3) compares samples 2 and 3, about an eighth of the way along
						// the stroke. A C whose stroke heads mostly right or up-right there
						// becomes E.
						if (Direction(3).Equals("topright") || Direction(3).Equals("righttop") || Direction(3).Equals("rightbottom")) letter = "E";
					}
					// B becomes H first; since that H ends bottomright, the next line does not
					// flip it back.
					if (letter.Equals("B") && Quadrant(_sampleCount - 1).Equals("bottomright")) letter = "H";
					if (letter.Equals("H") && Quadrant(_sampleCount - 1).Equals("bottomleft")) letter = "B";

					if (letter.Equals("U"))
					{
						// A U whose stroke begins mainly upward becomes N.
						if (Direction(1).Equals("topright") || Direction(1).Equals("topleft")) letter = "N";
					}

					// A G that ends in the top 30% of its box becomes O.
					if (letter.Equals("G") && _inputY[_sampleCount - 1] < 0.3) letter = "O";

					if (letter.Equals("\\") && Quadrant(0).Equals("topright")) letter = "Q";
					if (letter.Equals("\\") || letter.Equals("T"))
					{
						if (Direction(1).Equals("topleft") || Direction(1).Equals("lefttop") || Direction(1).Equals("leftbottom") || Direction(1).Equals("topright")) letter = "Q";
					}

					if (letter.Equals("Q"))
					{
						// A Q whose stroke begins heading down and left becomes K.
						if (Direction(1).Equals("leftbottom") || Direction(1).Equals("bottomleft")) letter = "K";
					}

					// An L with more than one steep rising segment in its later part and a final
					// segment reading bottomright becomes H.
					if (letter.Equals("L") && HasRisingStrokes()) letter = "H";

					if (letter.Equals("J"))
					{
						// A J whose stroke begins heading left or up becomes S.
						if (Direction(1).Equals("leftbottom") || Direction(1).Equals("topleft") || Direction(1).Equals("lefttop")) letter = "S";
					}

					// Final gate: each check requires the first sample, the last sample or both to
					// lie in a given quadrant of the stroke's own box, and yields no letter
					// otherwise. For example, A must start bottom-left and end bottom-right. G, I,
					// O, P, V and X have no check and pass as matched.
					if (letter.Equals("A")) { if (!Quadrant(0).Equals("bottomleft") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("B")) { if (!Quadrant(0).Equals("topleft") || !Quadrant(_sampleCount - 1).Equals("bottomleft")) return ""; }
					if (letter.Equals("C")) { if (!Quadrant(0).Equals("topright") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("D")) { if (!Quadrant(0).Equals("bottomleft") || !Quadrant(_sampleCount - 1).Equals("bottomleft")) return ""; }
					if (letter.Equals("E")) { if (!Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("F")) { if (!Quadrant(0).Equals("topright") || !Quadrant(_sampleCount - 1).Equals("bottomleft")) return ""; }
					if (letter.Equals("H")) { if (!Quadrant(0).Equals("topleft") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("J")) { if (!Quadrant(0).Equals("topright") || !Quadrant(_sampleCount - 1).Equals("bottomleft")) return ""; }
					if (letter.Equals("K")) { if (!Quadrant(0).Equals("topright") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("L")) { if (!Quadrant(0).Equals("topleft") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("M")) { if (!Quadrant(0).Equals("bottomleft") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("N")) { if (!Quadrant(0).Equals("bottomleft") || !Quadrant(_sampleCount - 1).Equals("topright")) return ""; }
					if (letter.Equals("Q")) { if (!Quadrant(0).Equals("topright") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("R")) { if (!Quadrant(0).Equals("bottomleft") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("S")) { if (!Quadrant(0).Equals("topright") || !Quadrant(_sampleCount - 1).Equals("bottomleft")) return ""; }
					if (letter.Equals("T")) { if (!Quadrant(0).Equals("topleft") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }
					if (letter.Equals("U")) { if (!Quadrant(0).Equals("topleft") || !Quadrant(_sampleCount - 1).Equals("topright")) return ""; }
					if (letter.Equals("W")) { if (!Quadrant(0).Equals("topleft") || !Quadrant(_sampleCount - 1).Equals("topright")) return ""; }
					if (letter.Equals("Y")) { if (!Quadrant(0).Equals("topleft")) return ""; }
					if (letter.Equals("Z")) { if (!Quadrant(0).Equals("topleft") || !Quadrant(_sampleCount - 1).Equals("bottomright")) return ""; }

					return letter;
				}

				public bool HasRisingStrokes()
				{
					int count = 0;
					// With 25 samples the scan covers the segments ending at samples 8 to 24. The
					// ratio exceeds 0.4 for segments going up and right more steeply than 0.4, or
					// down and left. A straight upward segment has dx 0 and gives +Infinity, which
					// counts: in the H template the climb back up the left side does, and the
					// final drop on the right reads bottomright.
					for (int i = _sampleCount / 3; i < _sampleCount; i++)
					{
						if ((-_inputY[i] + _inputY[i - 1]) / (_inputX[i] - _inputX[i - 1]) > 0.4)
						{
							count++;
						}
					}

					// More than one qualifying segment is needed, and the stroke must end heading
					// mainly downward or rightward.
					if (count > 1 && Direction(_sampleCount - 1).Equals("bottomright")) return true;
					return false;
				}
			}
		}
	}
}
