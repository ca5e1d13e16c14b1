using System.Drawing;
using System.Windows.Forms;

namespace valleza.Plugins
{
    /// <summary>
    /// The Form every CFPlugin derives from. CFPlugin's control loaders call CF_getFont and
    /// CF_setSlider through base.: each passes on to the CFPlugin member of the same name.
    /// </summary>
    public abstract class CFForm : Form
    {
        private CFPlugin Plugin { get { return (CFPlugin)this; } }

        protected Font CF_getFont(string name, float size, FontStyle style)
        {
            return Plugin.CF_getFont(name, size, style);
        }

        protected void CF_setSlider(string which, int svalue)
        {
            Plugin.CF_setSlider(which, svalue);
        }
    }
}
