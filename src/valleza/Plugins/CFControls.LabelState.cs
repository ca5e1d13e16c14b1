using System.Windows.Forms;

namespace valleza.Plugins
{
    public partial class CFControls
    {
        public partial class CFLabel
        {
            /// <summary>
            /// True while the scroller moves the text (doscroll).
            /// </summary>
            public bool isScrolling { get { return doscroll; } set { doscroll = value; } }
        }

        public partial struct skinButton
        {
            // Handlers of ButtonDown, ButtonClick and the slider tick.
            private MouseEventHandler downHandlers;
            private MouseEventHandler clickHandlers;
            private MouseEventHandler tickHandlers;
        }
    }
}
