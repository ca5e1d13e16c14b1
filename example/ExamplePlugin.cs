using System.Windows.Forms;

namespace valleza.Plugins.Example
{
    /// <summary>
    /// The example plugin: its skin (Plugins/Example/Skins/Clean/skin.xml) has a section MAIN with
    /// buttons, labels, a slider and a picture, and a section PAGE2 that the Next button changes to
    /// (a command the base class handles) and whose Back button changes back (one this class handles).
    /// </summary>
    public class ExamplePlugin : CFPlugin
    {
        private int count;

        public override void CF_pluginInit()
        {
            CF3_initPlugin("Example", true);
            InitMain();
        }

        private void InitMain()
        {
            CF3_initSection("MAIN");
            // The Count button is described in the skin, left out of the section's load there, and
            // created here with a click handler.
            CF3_createButton("COUNT", CountClick);
            CF_setButtonEnableFlag("COUNT", true);
        }

        public override bool CF_pluginCMLCommand(string command, string[] strparams, CF_ButtonState state, int zone)
        {
            if (state == CF_ButtonState.Click && command.ToUpper() == "EXAMPLE.HELLO")
            {
                SetStatus("Hello from the example plugin");
                return true;
            }
            if (state == CF_ButtonState.Click && command.ToUpper() == "EXAMPLE.MAIN")
            {
                InitMain();
                return true;
            }
            return base.CF_pluginCMLCommand(command, strparams, state, zone);
        }

        private void CountClick(object sender, MouseEventArgs e)
        {
            count++;
            SetStatus("Count: " + count);
        }

        private void SetStatus(string text)
        {
            int id = CF_getLabelID("STATUS");
            if (id < 0)
                return;
            labelArray[id].Text = text;
            Invalidate(labelArray[id].Bounds);
        }
    }
}
