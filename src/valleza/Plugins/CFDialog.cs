/*
 * Abstract base for dialog plugins. Its constructor clears both settings flags, and CF3_initDialog
 * logs the dialog ID before passing it to CFPlugin's CF3_initSection.
 */
namespace valleza.Plugins
{
    public abstract class CFDialog : CFPlugin
    {
        public abstract override void CF_localskinsetup();
        public abstract override void CF_pluginInit();

        public CFDialog()
        {
            this.CF_params.hasSettings = false;
            this.CF_params.hasBasicSettings = false;
        }

        protected void CF3_initDialog(string dialogID)
        {
            CFTools.writeLog("CFPLUGIN", "CF3_initDialog", "dialogID = " + dialogID);
            base.CF3_initSection(dialogID);
        }
    }
}
