using System.Windows.Forms;

namespace valleza.Plugins
{
    public partial class CFControls
    {
        public partial class CFLabel
        {
            // The handler lists onDown / onClick (storage), under the names fireDown,
            // fireClick, LabelClick and makesound use.
            private MouseEventHandler e1th5E8sr { get { return onDown; } set { onDown = value; } }
            private MouseEventHandler ekVOOqo7d { get { return onClick; } set { onClick = value; } }

            /// <summary>
            /// True while the scroller moves the text (doscroll).
            /// </summary>
            public bool isScrolling { get { return doscroll; } set { doscroll = value; } }
        }

        public partial struct skinButton
        {
            // Handlers of ButtonDown, ButtonClick and the slider tick.
            private MouseEventHandler esyNI3rX2;
            private MouseEventHandler eUdhBCYXY;
            private MouseEventHandler eEJYMbwm8;
        }
    }
}
