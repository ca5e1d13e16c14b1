using System.Windows.Forms;

namespace valleza.Plugins
{
    /// <summary>
    /// Base class for all application type plugins
    /// </summary>
    public abstract class CFApplication : CFPlugin
    {
        /// <summary>
        /// Constructor for the application plugin
        /// </summary>
        public CFApplication() : base() { }


        /// <summary>
        /// Initialize the data for the plugin include username, skin, width, height, and position
        /// </summary>
        protected void CFApp_Init(string userName, string skinName, int width, int height, int rwidth, int rheight, int xpos, int ypos, string language)
        {
            // Only the user name and language are used here; skin, sizes and position are accepted
            // but not stored by this method.
            CFTools.CurrentUser = userName;
            // Runs after the user is set, so plugin text is in the chosen language before any form
            // is built.
            LanguageReader.ReadLang(language);
        }
    }
}
