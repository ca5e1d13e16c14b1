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
                recognizer = new eCysu20ZfAgJ0K2G5d();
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
            /// (AddPoints is AddPoint, Recognize is ekAcjUXB48).
            /// </summary>
            private abstract partial class eWXkEMpw2xtQT7dMor : Recognizer
            {
                // Number of templates.
                protected int e1r6QZxtc;
                // Points each stroke and template is resampled to.
                protected int e2RmSwU00;
                // Template x and y, [template, point].
                protected float[,] eliinDKdm;
                protected float[,] e4Vnmhneu;
                // Template names (letters).
                protected string[] ebMtZRlSJ;
                // Capacity of the raw point buffer.
                protected int ex9VqVZej;
                // Number of raw points (the write position).
                protected int eYG4RsDpq;
                // Raw x and y.
                protected int[] emskX8tL9;
                protected int[] eXndkocAu;
                // The input resampled and normalised, x and y.
                protected float[] eSWIdul0w;
                protected float[] eIReQ8amc;
                // Scratch normalised x and y.
                protected float[] emWbvPrxm;
                protected float[] ePMAQR41K;
                // Cumulative path length.
                protected float[] eleD5HBj6;
                // Distance of the input to each template.
                protected float[] ef25E3b2t;

                public override void AddPoints(Point point, bool reset)
                {
                    AddPoint(point, reset);
                }

                public abstract string ekAcjUXB48();

                public override string Recognize()
                {
                    return ekAcjUXB48();
                }
            }
        }
    }
}
