using System.Drawing;
using System.Windows.Forms;

namespace valleza.Plugins
{
    /// <summary>
    /// The Form every CFPlugin derives from. The loaders in CFPlugin.6.cs reach some CFPlugin helpers
    /// through base.: those are given here under the names they use, each passing on to the CFPlugin
    /// member that does the work.
    /// </summary>
    public abstract class CFForm : Form
    {
        private CFPlugin Plugin { get { return (CFPlugin)(object)this; } }

        protected Font CF_getFont(string name, float size, FontStyle style)
        {
            return Plugin.CF_getFont(name, size, style);
        }

        protected void CF_setSlider(string which, int svalue)
        {
            Plugin.CF_setSlider(which, svalue);
        }

        /// <summary>Per-control preload (LoadControlPreLoad).</summary>
        internal void eXL2sGliK(CFIXml definition)
        {
            Plugin.LoadControlPreLoad(definition);
        }

        /// <summary>Section name for attribute lookups (getSection).</summary>
        internal string eDFSbySdBg()
        {
            return Plugin.getSection();
        }

        /// <summary>Merges the inline style into the state (HandleSharedState).</summary>
        internal void e8LUHXRMv(CF.CF_SKIN_STATE state, string style)
        {
            Plugin.HandleSharedState(state, style);
        }
    }
}
