using System;
using System.Drawing;
using System.Windows.Forms;

namespace valleza.Plugins
{
    public partial class CFControls
    {
        public partial class CFGestureArea
        {
            // The user's global switch for all gesture areas (CF_setGraffitiStatus/Global).
            private static bool globalState = true;

            /// <summary>
            /// Creates a gesture area over the given screen rectangle for the plugin: its idle
            /// timer, its letter recogniser, the overlay form that shows the stroke and the
            /// application-wide message filter. The area joins the global list, enabled unless
            /// gestures are switched off.
            /// </summary>
            public CFGestureArea(CFPlugin parent, Rectangle screenBounds)
            {
                _parent = parent;
                area = screenBounds;
                // The pen has to move this many pixels before a press counts as a stroke.
                distance = 10;
                tGesture = new Timer();
                tGesture.Tick += new EventHandler(tGesture_Tick);
                recognizer = new LetterRecognizer();
                recognizer.Initialize();
                formGesture = new GestureForm();
                formGesture.Bounds = area;
                loadGestureProfile();
                addGesture(this);
                Enabled = ConfigEnabled && globalState;
            }

            /// <summary>
            /// Applies the user's global on/off to every gesture area.
            /// </summary>
            public static void processNewState(bool enabled)
            {
                globalState = enabled;
                GesturesEnabled = enabled;
            }

            /// <summary>
            /// The user's global on/off.
            /// </summary>
            public static bool getGlobalState()
            {
                return globalState;
            }

            /// <summary>
            /// True when the user has switched gestures off.
            /// </summary>
            public static bool Disabled()
            {
                return !globalState;
            }

            /// <summary>
            /// Enables or disables every gesture area for now, leaving the user's switch as it is.
            /// </summary>
            public static void enableGestureArea(bool enable)
            {
                GesturesEnabled = enable;
            }

            private abstract partial class Recognizer
            {
                public abstract void AddPoints(Point point, bool reset);
            }

            /// <summary>
            /// The recogniser: the abstract contract of Recognizer, implemented by this class
            /// (AddPoints is AddPoint, Recognize is RecognizeLetter).
            /// </summary>
            private abstract partial class TemplateRecognizer : Recognizer
            {
                // Number of templates.
                protected int _templateCount;
                // Points each stroke and template is resampled to.
                protected int _sampleCount;
                // Template x and y, [template, point].
                protected float[,] _templateX;
                protected float[,] _templateY;
                // Template names (letters).
                protected string[] _templateNames;
                // Capacity of the raw point buffer.
                protected int _maxPoints;
                // Number of raw points (the write position).
                protected int _pointCount;
                // Raw x and y.
                protected int[] _pointsX;
                protected int[] _pointsY;
                // The input resampled and normalised, x and y.
                protected float[] _inputX;
                protected float[] _inputY;
                // Scratch normalised x and y.
                protected float[] _normX;
                protected float[] _normY;
                // Cumulative path length.
                protected float[] _pathLength;
                // Distance of the input to each template.
                protected float[] _distances;

                public override void AddPoints(Point point, bool reset)
                {
                    AddPoint(point, reset);
                }

                public abstract string RecognizeLetter();

                public override string Recognize()
                {
                    return RecognizeLetter();
                }
            }
        }
    }
}
