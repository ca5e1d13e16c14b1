/*
 * Forwards error traces to CFTools.writeError; TraceError sends an empty detail string, while the
 * two-argument Trace passes the caller's detail text along.
 */
namespace CFControlsExtender.Helpers
{
    using System.Windows.Forms;
    using valleza.Plugins;

    using CFTools = valleza.Plugins.CFTools;

    internal class InvokerHelper
    {
        public static void Trace(string s)
        {
        }

        public static void TraceError(string s)
        {
            Trace(s, "");
        }

        public static void Trace(string s, string exc)
        {
            CFTools.writeError(s, exc);
        }
    }
}
