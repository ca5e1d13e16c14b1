/*
 * Holds a text item for the item builder: a style id set on its base class and an optional fixed
 * text string.
 */
using System.Windows.Forms;
using valleza.Plugins;

namespace CFControlsExtender.ItemsBuilder
{
    public class TextItem : ItemBase
    {
        public TextItem()
        {
        }

        public TextItem(string styleId)
        {
            StyleId = styleId;
        }

        /// <summary>
        /// Chains to the style constructor, so StyleId is assigned before StaticText.
        /// </summary>
        public TextItem(string text, string styleId) : this(styleId)
        {
            StaticText = text;
        }

        private string _staticText;
        public string StaticText
        {
            get { return _staticText; }
            set { _staticText = value; }
        }
    }
}
